/*
 * Base for POP3 commands. After execution it takes the first reply line, requires it to start with
 * +OK, and keeps that line as Answer and the text after the status as Message. Subclasses call
 * CheckAnswer for each line. It accepts only the first call and returns false afterwards, so later
 * lines count as body.
 */
using System;

using Alvono.Net;

namespace Alvono.Mail.Pop3.Commands
{
    internal abstract class Pop3Command : Command
    {
        protected const string PositiveResponse = "+OK";
        protected const string NegativeResponse = "-ERR";

        protected string answer;
        private string message;

        public Pop3Command( Pop3Protocol protocol, string text ) : base( protocol, text )
        {
        }

        public override void OnExecuted()
        {
            // An empty reply is treated as a protocol error, not as a missing status.
            if( base.Response.Length == 0 )
            {
                throw new ProtocolException( "No response received.", this.Protocol );
            }

            this.CheckAnswer( base.Response[ 0 ] );
        }

        protected virtual bool CheckAnswer( string line )
        {
            if( this.answer == null )
            {
                if( !line.StartsWith( PositiveResponse ) )
                {
                    // The whole server line, such as a -ERR reply, becomes the exception message.
                    throw new ProtocolException( line, this.Protocol );
                }
                
                this.answer = line;
                // One character after +OK is skipped as the separator, so '+OK 2 320' gives
                // Message '2 320' and a bare '+OK' gives an empty string.
                this.message = line.Length > PositiveResponse.Length ?
                    line.Substring( PositiveResponse.Length + 1 ).Trim() : string.Empty;
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the inital POP3 response line.
        /// </summary>
        public string Answer
        {
            get { return this.answer; }
        }

        /// <summary>
        /// Returns a message of the POP3 response.
        /// </summary>
        public string Message
        {
            get { return this.message; }
        }
    }
}
