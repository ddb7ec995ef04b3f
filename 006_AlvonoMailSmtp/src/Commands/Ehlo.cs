/*
 * Greets the server with EHLO and the local host name. Each reply line is then scanned for the
 * AUTH capability, and one supported mechanism is picked and kept for SmtpProtocol.Open to run.
 */
using System;
using System.Collections;
using System.Net;

namespace Alvono.Mail.Smtp.Commands
{
	sealed class Ehlo : SmtpCommand
	{
		private const string CommandTemplate = "EHLO {0}";
		private const string AuthVerb = "AUTH";

		IAuthenticationCommand	authenticationCommand;

		public Ehlo(SmtpProtocol protocol) : base(protocol, string.Format(CommandTemplate, Dns.GetHostName()))
		{
		}

		public override void OnExecuted()
		{
			base.OnExecuted();

			foreach (string line in Response)
			{
				SmtpResponseLine responseLine = new SmtpResponseLine(line);

				// Matches when the first field contains AUTH in any case, as in 250-AUTH LOGIN
				// PLAIN, with at least one mechanism after it; each matching line selects again.
				if (responseLine.IsOK && responseLine.Fields.Length >= 2 && responseLine.Fields[0].IndexOf(AuthVerb, StringComparison.InvariantCultureIgnoreCase) >= 0)
					SelectAuthenticationCommand(responseLine.Fields);
			}
		}

		void SelectAuthenticationCommand(string[] arguments)
		{
			Hashtable table = new Hashtable(StringComparer.InvariantCultureIgnoreCase);

			for (int i = 1; i < arguments.Length; i ++)
				table.Add(arguments[i], arguments[i]);

			// Prefers CRAM-MD5, then PLAIN, then LOGIN; if none is offered, the earlier selection
			// stays.
			if (table.ContainsKey("CRAM-MD5"))
				authenticationCommand = new AuthCramMD5((SmtpProtocol)Protocol);
			else if (table.ContainsKey("PLAIN"))
				authenticationCommand = new AuthPlain((SmtpProtocol)Protocol);
			else if (table.ContainsKey("LOGIN"))
				authenticationCommand = new AuthLogin((SmtpProtocol)Protocol);
		}

		public IAuthenticationCommand AuthenticationCommand {get	{return authenticationCommand;}}
	}
}
