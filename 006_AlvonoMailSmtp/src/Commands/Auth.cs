/*
 * Builds the SMTP AUTH PLAIN command, base64-encoding the login and password into the sent text,
 * while TraceText returns the same command with a fixed eight-star mask.
 */
namespace Alvono.Mail.Smtp.Commands
{
	using System;
	using System.Text;

	using Alvono.Security;

	internal sealed class Auth: SmtpCommand
	{
		private const char	PasswordMaskChar = '*';
		private const int	PasswordMaskLength = 8;
		private const string CommandTemplate = "AUTH PLAIN {0}";

		public Auth(SmtpProtocol protocol, ICredentials credentials)
			: base(protocol, string.Empty)
		{
			// The leading NUL leaves the authorization identity empty, and the login and password
			// follow, each after a NUL.
			byte[]	userPass = Encoding.Default.GetBytes(string.Format("\0{0}\0{1}",
														credentials.Login, credentials.Password));

			this.text = string.Format(CommandTemplate, Convert.ToBase64String(userPass));
		}

		public override string TraceText
		{
			get
			{
				return string.Format(CommandTemplate, new string(PasswordMaskChar, PasswordMaskLength));
			}
		}
	}
}
