/*
 * Sends PLAIN authentication as one command that carries the base64-encoded credentials; no
 * further step follows.
 */
using System;
using Alvono.Security;

namespace Alvono.Mail.Smtp.Commands
{
	sealed class AuthPlain : SmtpCommand, IAuthenticationCommand
	{
		private const char PasswordMaskChar		= '*';
		private const int PasswordMaskLength	= 8;

		private const string CommandTemplate	= "AUTH PLAIN {0}";

		public AuthPlain(SmtpProtocol protocol) : base(protocol, string.Empty)
		{
		}

		/// <summary>
		/// Traces a fixed eight-asterisk mask instead of the encoded credentials, so the trace
		/// length says nothing about them.
		/// </summary>
		public override string TraceText
		{
			get
			{
				string mask = new string(PasswordMaskChar, PasswordMaskLength);
				return string.Format(CommandTemplate, mask);
			}
		}

		public void SetCredentials(ICredentials credentials)
		{
			// Empty authorization identity, then the login and the password, each preceded by a
			// NUL.
			byte[] data	= System.Text.Encoding.Default.GetBytes(string.Format("\0{0}\0{1}", credentials.Login, credentials.Password));
			text		= string.Format(CommandTemplate, Convert.ToBase64String(data));
		}

		public IAuthenticationCommand GetNextAuthenticationCommand()
		{
			return null;
		}
	}
}
