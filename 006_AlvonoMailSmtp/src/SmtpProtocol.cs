/*
 * Drives an SMTP session over TextProtocol, with each step executed as one command. Open greets
 * with EHLO and, when a login is set, runs the chosen authentication chain. Send relays one
 * message to one recipient, and Close sends QUIT.
 */
using System;
using System.IO;
using Alvono.Net;
using Alvono.Security;
using Alvono.Mail.Smtp.Commands;

namespace Alvono.Mail.Smtp
{
	public class SmtpProtocol : TextProtocol
	{
		public const int DefaultPort		= 25;
		public const int DefaultSecurePort	= 465;

		private const string ProtocolName		= "smtp";
		private const string SslProtocolName	= "smtps";

		private const string UriTemplate		= "{0}://{1}:{2}";

		ISmtpSettings settings;

		public override string Name
		{
			get {return UseSsl ? SslProtocolName : ProtocolName;}
		}

		public SmtpProtocol(ISmtpSettings settings, TimeSpan commandDelay) : base(settings.Host, settings.Port, settings.UseSsl, commandDelay)
		{
			this.settings	= settings;
		}

		public override string ToString()
		{
			return (settings == null) ? base.ToString () : string.Format(UriTemplate, Name, settings.Host, settings.Port);
		}

		public override void Open()
		{
			base.Open ();

			Execute(new Command(this, string.Empty));
			Ehlo ehlo	= new Ehlo(this);
			Execute(ehlo);

			if (settings.Login != string.Empty)
			{
				IAuthenticationCommand	authCommand	= ehlo.AuthenticationCommand;

				if (authCommand == null)
					throw new ProtocolException("SMTP server did not offer supported authentication mechanism", this);

				// SetCredentials runs before Execute because it sets the text that is sent. The
				// next step is requested after Execute because CRAM-MD5 builds it from the
				// challenge decoded from that reply.
				while (authCommand != null)
				{
					authCommand.SetCredentials(settings);
					Execute(authCommand);

					authCommand	= authCommand.GetNextAuthenticationCommand();
				}
			}
		}

		public override void Close()
		{
			try
			{
				Execute(new Quit(this));
			}
			finally
			{
				// The base close runs even if QUIT throws.
				base.Close ();
			}
		}
		
		bool SendMailFrom(string fromAddress)
		{
			try
			{
				Execute(new MailFrom(this, fromAddress));
				return true;
			}
			catch
			{
				return false;
			}
		}

		public string Send(string fromAddress, string toAddress, string[] traceHeader, Stream messageData)
		{
			// Tries the sender, then the empty reverse path <>, then the recipient as sender,
			// stopping at the first one accepted; any exception counts as a rejection.
			if (!SendMailFrom(fromAddress) && !SendMailFrom("<>") && !SendMailFrom(toAddress))
				throw new ProtocolException(string.Format("Server rejected MAIL FROM command (To={0}, From={1})", toAddress, fromAddress), this);

			Execute(new RcptTo(this, toAddress));
			Execute(new DataBegin(this));

			StreamWriter	writer	= CreateWriter();

			foreach (string line in traceHeader)
				writer.WriteLine(line);

			StreamReader	reader	= new StreamReader(messageData, Encoding);

			// Each line is written with the writer's line ending, whatever the source used; a
			// leading dot is doubled so that the server does not take the line for the end.
			while (reader.Peek() >= 0)
			{
				string	line	= reader.ReadLine();
				writer.WriteLine(line.StartsWith(".") ? "." + line : line);
				OnReportActivity();
			}
			
			// Pushes the buffered body lines out before the terminating dot is executed.
			writer.Flush();

			SmtpCommand		dataEnd	= new DataEnd(this);
			Execute(dataEnd);

			// The final reply's text, for example 2.0.0 Ok from the reply 250 2.0.0 Ok.
			return dataEnd.Message;
		}
	}
}
