/*
 * Builds the argument-free POP3 NOOP request, checked like any single-status command.
 */
namespace Alvono.Mail.Pop3.Commands
{
    internal sealed class Noop : Pop3Command
    {
        private const string CommandTemplate = "NOOP";

        public Noop( Pop3Protocol protocol ) : base( protocol, CommandTemplate )
        {            
        }
    }
}
