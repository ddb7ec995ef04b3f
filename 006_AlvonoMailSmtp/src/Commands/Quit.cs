/*
 * Sends QUIT; SmtpProtocol.Close executes it before closing.
 */
namespace Alvono.Mail.Smtp.Commands
{
	sealed class Quit : SmtpCommand 
	{
		private const string CommandTemplate = "QUIT";

		public Quit(SmtpProtocol protocol) : base(protocol, CommandTemplate)
		{
		}
	}
}
