/*
 * Builds the POP3 PASS request with the real password as the sent text, while the trace text shows
 * a fixed mask instead.
 */
namespace Alvono.Mail.Pop3.Commands
{
    internal sealed class Pass : Pop3Command
    {
        private const char PasswordMaskChar = '*';
        private const int PasswordMaskLength = 8;
        private const string CommandTemplate = "PASS {0}";

        /// <summary>
        /// Always eight asterisks, so the trace reveals neither the password nor its length.
        /// </summary>
        public override string TraceText
        {
            get { return string.Format( CommandTemplate, new string( PasswordMaskChar, PasswordMaskLength ) ); }
        }

        public Pass( Pop3Protocol protocol, string password ) :
            base( protocol, string.Format( CommandTemplate, password ) )
        {
        }
    }
}
