/*
 * Builds the argument-free POP3 QUIT request, checked like any single-status command.
 */
namespace Alvono.Mail.Pop3.Commands
{
    internal sealed class Quit : Pop3Command
    {
        private const string CommandTemplate = "QUIT";

        public Quit( Pop3Protocol protocol ) : base( protocol, CommandTemplate )
        {            
        }
    }
}
