/*
 * Sends the lone dot that ends the message body; Send returns its reply text.
 */
namespace Alvono.Mail.Smtp.Commands
{
	sealed class DataEnd : SmtpCommand
	{
		private const string CommandTemplate = ".";

		public DataEnd(SmtpProtocol protocol) : base(protocol, CommandTemplate)
		{
		}
	}
}
