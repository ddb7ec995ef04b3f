/*
 * Sends RCPT TO with the address inserted as given; no angle brackets are added.
 */
namespace Alvono.Mail.Smtp.Commands
{
	sealed class RcptTo : SmtpCommand
	{
		private const string CommandTemplate = "RCPT TO: {0}";

		public RcptTo(SmtpProtocol protocol, string toAddress) : base(protocol, string.Format(CommandTemplate, toAddress))
		{
		}
	}
}
