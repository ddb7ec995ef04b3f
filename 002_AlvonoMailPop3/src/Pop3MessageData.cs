/*
 * Handle for one mailbox message. It holds the protocol, a zero-based position and an id, and
 * forwards delete and save to the protocol, which issues DELE or RETR for that position. The id
 * comes from the protocol's UIDL lookup.
 */
using System;
using System.IO;

namespace Alvono.Mail.Pop3
{
    /// <summary>
    /// The message POP3 data.
    /// </summary>
    public sealed class Pop3MessageData : IMessageData
    {
        private Pop3Protocol protocol;
        private int position;
        /// <summary>
        /// Either a server-assigned unique id or a random GUID when the server rejected UIDL.
        /// </summary>
        private string id;

        /// <summary>
        /// Initializes the POP3 message data instance.
        /// </summary>
        public Pop3MessageData( Pop3Protocol protocol, int position, string id )
        {
            this.protocol = protocol;
            this.position = position;
            this.id = id;
        }

        /// <inheritdoc/>
        public void Delete()
        {
            this.protocol.DeleteMessage( this.position );            
        }

        /// <inheritdoc/>
        public void Save( Stream storage )
        {
            this.protocol.SaveMessage( this.position, storage );
        }

        /// <inheritdoc/>
        public string Id
        {
            get { return this.id; }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public long Size
        {
            // Size is not tracked per message; reading it always throws NotSupportedException.
            get { throw new NotSupportedException(); }
        }
    }
}
