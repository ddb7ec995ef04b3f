/*
 * Sends MAIL FROM with the address inserted as given; no angle brackets are added.
 */
namespace Alvono.Mail.Smtp.Commands
{
	sealed class MailFrom : SmtpCommand
	{
		private const string CommandTemplate = "MAIL FROM: {0}";

		public MailFrom(SmtpProtocol protocol, string fromAddress) : base(protocol, string.Format(CommandTemplate, fromAddress))
		{}
	}
}
