/*
 * Sends DATA; SmtpProtocol.Send then writes the message body lines itself.
 */
namespace Alvono.Mail.Smtp.Commands
{
	sealed class DataBegin : SmtpCommand
	{
		private const string CommandTemplate = "DATA";

		public DataBegin(SmtpProtocol protocol) : base(protocol, CommandTemplate)
		{
		}
	}
}
