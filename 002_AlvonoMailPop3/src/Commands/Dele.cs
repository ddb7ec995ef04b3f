/*
 * Builds the POP3 DELE request, turning the zero-based message position into the server's
 * one-based number, so 0 is sent as DELE 1.
 */
namespace Alvono.Mail.Pop3.Commands
{
    internal sealed class Dele : Pop3Command
    {
        private const string CommandTemplate = "DELE {0}";

        public Dele( Pop3Protocol protocol,  int messageNumber ) :
            base( protocol, string.Format( CommandTemplate, messageNumber + 1 ) )
        {            
        }
    }
}
