/*
 * Runs LOGIN authentication as a chain of three commands: AUTH LOGIN, then the base64 login, then
 * the base64 password. Each step is created by the previous step's GetNextAuthenticationCommand.
 */
using System;
using Alvono.Security;

namespace Alvono.Mail.Smtp.Commands
{
	class AuthLogin : SmtpCommand, IAuthenticationCommand
	{
		public enum Phase
		{
			Initialize, 
			UserName, 
			Password
		}

		Phase			phase;

		public AuthLogin(SmtpProtocol protocol) : this(protocol, Phase.Initialize)
		{
		}

		public AuthLogin(SmtpProtocol protocol, Phase phase) : base(protocol, "AUTH LOGIN")
		{
			this.phase = phase;
		}

		public void SetCredentials(ICredentials credentials)
		{
			// The Initialize step has nothing to add and keeps the AUTH LOGIN text; the server's
			// replies are never read here, and only each step's text changes.
			switch (phase)
			{
				case Phase.UserName:
					text	= Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(credentials.Login));
					break;
				case Phase.Password:
					text	= Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(credentials.Password));
					break;
			}
		}

		public IAuthenticationCommand GetNextAuthenticationCommand()
		{
			IAuthenticationCommand result = null;

			switch (phase)
			{
				case Phase.Initialize:
					result = new AuthLogin((SmtpProtocol)Protocol, Phase.UserName);
					break;
				case Phase.UserName:
					result = new AuthLogin((SmtpProtocol)Protocol, Phase.Password);
					break;
			}

			return result;
		}
	}
}
