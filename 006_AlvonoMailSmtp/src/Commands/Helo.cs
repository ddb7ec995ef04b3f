/*
 * Builds an EHLO command that announces the local machine's DNS host name to the server.
 */
namespace Alvono.Mail.Smtp.Commands
{
	using System.Net;

	internal sealed class Helo: SmtpCommand
	{
		private const string CommandTemplate = "EHLO {0}";

		public Helo(SmtpProtocol protocol)
			: base(protocol, string.Format(CommandTemplate, Dns.GetHostName()))
		{
		}
	}
}
