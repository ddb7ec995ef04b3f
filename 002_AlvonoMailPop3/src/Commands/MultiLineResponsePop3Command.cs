/*
 * Base for commands whose reply spans several lines. It reports waiting from the moment the
 * command is sent until a lone dot ends the reply or an error line arrives.
 */
namespace Alvono.Mail.Pop3.Commands
{
    internal abstract class MultiLineResponsePop3Command : Pop3Command
    {
        protected const string EndOfResponse = ".";

        private bool isWaiting;

        public override bool IsWaiting
        {
            get { return this.isWaiting; }
        }

        public MultiLineResponsePop3Command( Pop3Protocol protocol, string text ) : base( protocol, text )
        {
        }

        public override void OnSend()
        {
            this.isWaiting = true;
        }

        public override void OnReceived( string line )
        {
            base.OnReceived( line );
            // A -ERR status line carries no body, so waiting ends there too; the line is still
            // passed to the base handler first.
            if( ( line == EndOfResponse ) || line.StartsWith( NegativeResponse ) )
            {
                this.isWaiting = false;
            }
        }
    }
}
