/*
 * Retrieves one message and writes its body into a caller's stream. The zero-based position
 * becomes a one-based RETR number. The status line and the closing dot go to the shared handling,
 * and every other line is written through a StreamWriter in the protocol's encoding.
 */
using System.IO;

namespace Alvono.Mail.Pop3.Commands
{
    internal sealed class Retr : MultiLineResponsePop3Command
    {
        private const string CommandTemplate = "RETR {0}";

        private StreamWriter writer;

        public Retr( Pop3Protocol protocol, int position, Stream storage ) :
            base( protocol, string.Format( CommandTemplate, position + 1 ) )
        {
            this.writer = new StreamWriter( storage, protocol.Encoding );
        }

        public override void OnReceived( string line )
        { 
            if( line != null )
            {
                // The first line is validated as the status and throws unless it starts with +OK;
                // after that, only the lone dot ends the reply.
                if( this.CheckAnswer( line ) || ( line == EndOfResponse ) )
                {
                    base.OnReceived( line );
                    return;
                }

                // The server doubles a line's leading dot; one is removed before the line is
                // written, with the writer's own line ending.
                if( line.StartsWith( EndOfResponse ) )
                {
                    line = line.Substring( 1 );
                }

                this.writer.WriteLine( line );
            }
        }

        public override void OnExecuted()
        {
            // Buffered text reaches the storage stream only here; the writer is not disposed, so
            // the caller's stream stays open.
            this.writer.Flush();
        }
    }
}
