/*
 * Builds the POP3 USER request with the login name inserted unchanged into the command text.
 */
namespace Alvono.Mail.Pop3.Commands
{
    internal sealed class User : Pop3Command
    {
        private const string CommandTemplate = "USER {0}";

        public User( Pop3Protocol protocol, string userName ) :
            base( protocol, string.Format( CommandTemplate, userName ) )
        {
        }
    }
}
