/*
 * One authentication step: it takes credentials before it is sent and yields the next step, or
 * null when done.
 */
using Alvono.Net;
using Alvono.Security;

namespace Alvono.Mail.Smtp.Commands
{
	public interface IAuthenticationCommand : ICommand
	{
		void SetCredentials(ICredentials credentials);
		IAuthenticationCommand GetNextAuthenticationCommand();
	}
}
