/*
 * Base for SMTP commands: reads reply lines until one lacks the continuation dash, then checks the
 * first line. A code below 400 is accepted and its text kept; anything else throws
 * ProtocolException.
 */
using System;
using Alvono.Net;

namespace Alvono.Mail.Smtp.Commands
{
	abstract class SmtpCommand : Command
	{
		//	Constants...
		private const int ResponseCodeLength = 3;
		private const int NegativeResponseCode = 400;

		//	Fields...
		protected string	answer;
		private string		message;

		public SmtpCommand(SmtpProtocol protocol, string text) : base(protocol, text)
		{
		}

		public override bool IsWaiting 
		{
			// A line like 250-SIZE continues the reply and 250 OK ends it; a line of three
			// characters or fewer also ends it.
			get	{return Response.Length == 0 || (Response[Response.Length - 1].Length > ResponseCodeLength && Response[Response.Length - 1][ResponseCodeLength] == '-');}
		}

		public override void OnExecuted()
		{
			if (Response.Length == 0)
				throw new ProtocolException("No response received.", Protocol);

			CheckAnswer(Response[0]);
		}


		protected virtual bool CheckAnswer(string line)
		{
			if (answer == null)
			{
				int code;

				// A line shorter than three characters, or with a code that is not numeric, throws
				// ProtocolException carrying the line.
				try
				{
					code = int.Parse(line.Substring(0, ResponseCodeLength));
				}
				catch
				{
					throw new ProtocolException(line, Protocol);
				}

				if (code < NegativeResponseCode)
				{
					answer	= line;
					// The text after the code and its separator, trimmed: 334 abc gives abc, and a
					// bare 250 gives an empty string.
					message	= (line.Length > ResponseCodeLength + 1) ? line.Substring(ResponseCodeLength + 1).Trim() : string.Empty;
				}
				else
					throw new ProtocolException(line, Protocol);

				return true;
			}

			return false;
		}

		public string Answer	{get {return answer;}}
		public string Message	{get {return message;}}
	}
}
