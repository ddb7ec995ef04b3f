/*
 * Fetches the unique-id listing and maps one-based message numbers to ids. A -ERR first line is
 * taken to mean the server lacks UIDL: it ends the reply without an exception, and every lookup
 * then returns a fresh random GUID. On success, each body line is split at spaces into a number
 * and an id.
 */
using System;
using System.Collections;

using Alvono.Net;

namespace Alvono.Mail.Pop3.Commands
{
    internal sealed class Uidl : MultiLineResponsePop3Command
    {
        private const string CommandTemplate = "UIDL";

        private bool isSupported;
        private IDictionary identifiers;

        public string this[ int position ]
        {
            get
            {
                if( !this.isSupported )
                {
                    // Each call makes a new GUID, so the same message gets a different id on every
                    // lookup.
                    return Guid.NewGuid().ToString( "D" );
                }

                // The position is zero-based while keys are the server's one-based numbers; a
                // missing key gives null from the Hashtable.
                return (string) this.identifiers[ position + 1 ];
            }
        }

        public Uidl( Pop3Protocol protocol ) : base( protocol, CommandTemplate )
        {
            this.identifiers = new Hashtable();
            this.isSupported = true;
        }

        protected override bool CheckAnswer( string line )
        {
            if( this.answer == null )
            {
                if( line.StartsWith( NegativeResponse ) )
                {
                    this.isSupported = false;
                    this.answer = line;
                    return true;
                }

                return base.CheckAnswer( line );
            }

            return false;
        }

        public override void OnExecuted()
        {
            base.OnExecuted();
            if( this.isSupported )
            {
                // The table is rebuilt on each execution, so keys from an earlier run cannot
                // collide with new ones.
                this.identifiers = new Hashtable();

                for( int i = 1; i < base.Response.Length - 1; i++ )
                {
                    string[] splitText = base.Response[ i ].Split( ' ' );

                    if( splitText.Length >= 2 )
                    {
                        int position = int.Parse( splitText[ 0 ] );
                        // A repeated message number makes Hashtable.Add throw.
                        this.identifiers.Add( position, splitText[ 1 ] );
                    }
                    else
                    {
                        throw new ProtocolException( "Invalid format of POP3 protocol response.", base.Protocol );
                    }
                }
            }
        }
    }
}
