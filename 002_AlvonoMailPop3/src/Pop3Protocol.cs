using System;
using System.IO;

using Alvono.Mail.Pop3.Commands;
using Alvono.Net;

namespace Alvono.Mail.Pop3
{
    /// <summary>
    /// Implements the POP3 protocol client.
    /// </summary>
    public sealed class Pop3Protocol : TextProtocol
    {
        /// <summary>
        /// The default POP3 protocol port.
        /// </summary>
        public const int DefaultPort = 110;

        /// <summary>
        /// The default secured POP3 protocol port.
        /// </summary>
        public const int DefaultSecurePort = 995;

        /// <summary>
        /// Scheme names used by Name and, through it, by the URI that ToString builds.
        /// </summary>
        private const string ProtocolName = "pop3";
        private const string SslProtocolName = "pop3s";
        private const string UriTemplate = "{0}://{1}@{2}:{3}";

        private IPop3Settings settings;
        /// <summary>
        /// Filled lazily on first use and kept for the rest of the session.
        /// </summary>
        private Uidl uidl;
        /// <summary>
        /// Filled lazily; set back to null after a delete so the next Count or Size asks the server
        /// again.
        /// </summary>
        private Stat stat;

        /// <inheritdoc/>
        public override string Name
        {
            get
            {
                if( this.UseSsl )
                {
                    return SslProtocolName;
                }

                return ProtocolName;
            }
        }

        /// <summary>
        /// The count of the messages in the mailbox.
        /// </summary>
        public int Count
        {
            get
            {
                // Sends STAT only when no cached result exists.
                this.CheckStat();
                return this.stat.Count;
            }
        }

        /// <summary>
        /// The size of the mailbox in bytes.
        /// </summary>
        public long Size
        {
            get
            {
                this.CheckStat();
                return this.stat.Size;
            }
        }

        /// <summary>
        /// Initializes the POP3 protocol instance.
        /// </summary>
        /// <param name="settings">The settings of the protocol session.</param>
        /// <param name="commandDelay">The time to wait between commands to avoid server rejects of requests due to frequences.</param>
        public Pop3Protocol( IPop3Settings settings, TimeSpan commandDelay ) : base( settings.Host, settings.Port, settings.UseSsl, commandDelay )
        {
            this.settings = settings;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Lets ToString fall back to the base form when no settings are held.
            if( this.settings == null )
            {
                return base.ToString();
            }

            return string.Format( UriTemplate, this.Name, this.settings.Login, this.settings.Host, this.settings.Port );
        }

        /// <inheritdoc/>
        public override void Open()
        {
            base.Open();
            // An empty command sends no request and only reads the server greeting, which must be
            // +OK before USER is sent.
            this.Execute( new Command( this, string.Empty ) );
            this.Execute( new User( this, this.settings.Login ) );
            // PASS must follow a successful USER; a -ERR at either step throws and stops the
            // sign-in.
            this.Execute( new Pass( this, this.settings.Password ) );
        }

        /// <summary>
        /// Sends request to server to refresh the connection to avoid connection limit violations.
        /// </summary>
        public void KeepAlive()
        {
            this.Execute( new Noop( this ) );
        }

        /// <inheritdoc/>
        public override void Close()
        {
            // QUIT is sent only on a live connection, so calling Close twice or before Open does
            // nothing; the connection is released even when QUIT fails.
            if( this.Active )
            {
                try
                {
                    this.Execute( new Quit( this ) );
                }
                finally
                {
                    base.Close();
                }
            }
        }

        /// <summary>
        /// Returns the message data under the specified position ordinal.
        /// </summary>
        /// <param name="position">The zero-based position of the message.</param>
        /// <returns>The message reference.</returns>
        public IMessageData GetMessageData( int position )
        {
            // The identifier list is fetched once; positions are zero-based here and one-based on
            // the wire.
            this.CheckUidl();
            return new Pop3MessageData( this, position, this.uidl[ position ] );
        }

        /// <summary>
        /// Writes the message to the specified stream.
        /// </summary>
        /// <param name="position">The zero-based position of the message before save.</param>
        /// <param name="storage">The stream to store message data.</param>
        public void SaveMessage( int position, Stream storage )
        {
            // The message is not marked as read or removed; the stream stays open for the caller.
            this.Execute( new Retr( this, position, storage ) );
        }

        /// <summary>
        /// Deletes the specified message from the mailbox.
        /// </summary>
        /// <param name="position">The zero-based message position ordinal.</param>
        public void DeleteMessage( int position )
        {
            this.Execute( new Dele( this, position ) );
            // The cached count and size are dropped because DELE changes them, but the identifier
            // list is kept.
            this.ClearStat();
        }

        private void ClearStat()
        {
            this.stat = null;
        }

        private void CheckUidl()
        {
            if( this.uidl == null )
            {
                this.uidl = new Uidl( this );
                this.Execute( this.uidl );
            }
        }

        private void CheckStat()
        {
            if( this.stat == null )
            {
                this.stat = new Stat( this );
                this.Execute( this.stat );
            }
        }
    }
}
