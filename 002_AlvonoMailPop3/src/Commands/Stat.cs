/*
 * Sends STAT and parses its status line into a message count and a total mailbox size.
 */
using System;

using Alvono.Net;

namespace Alvono.Mail.Pop3.Commands
{
    internal sealed class Stat : Pop3Command
    {
        private const string CommandTemplate = "STAT";

        private int count;
        private long size;

        public Stat( Pop3Protocol protocol ) : base( protocol, CommandTemplate )
        {
            
        }

        public int Count
        {
            get { return this.count; }
        }

        public long Size
        {
            get { return this.size; }
        }

        public override void OnExecuted()
        {
            // Runs the +OK check first, so Message is set before it is split.
            base.OnExecuted();
            // For example, '+OK 2 320' yields Count 2 and Size 320. Fewer than two fields is a
            // protocol error, and non-numeric fields make Parse throw.
            string[] answerData = this.Message.Split( ' ' );
            if( answerData.Length >= 2 )
            {
                this.count = int.Parse( answerData[ 0 ] );
                this.size = long.Parse( answerData[ 1 ] );
            }
            else
            {
                throw new ProtocolException( "Invalid format of POP3 protocol response.", this.Protocol );
            }
        }
    }
}
