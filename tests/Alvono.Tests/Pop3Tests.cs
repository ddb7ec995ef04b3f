/*
 * Runs Pop3Protocol against a scripted local peer over plain TCP with no command delay. The tests
 * check the commands sent, the values parsed from replies and how refused commands surface.
 */
using System;
using System.IO;
using System.Text;
using Alvono.Mail.Pop3;
using Alvono.Inox;
using Alvono.Net;
using Xunit;

namespace Alvono.Tests
{
	public class Pop3Tests
	{
		private static Pop3Protocol Connect( ScriptedPeer peer, string password = "secret" )
		{
			return new Pop3Protocol( new ServerSettings( "127.0.0.1", peer.Port, false, "joe", password ), TimeSpan.Zero );
		}

		[Fact]
		public void SessionCountsListsSavesDeletesAndQuits()
		{
			using( ScriptedPeer peer = new ScriptedPeer( "+OK ready", ScriptedPeer.Answers( "-ERR unknown",
				"USER joe", "+OK", "PASS secret", "+OK logged in", "STAT", "+OK 2 320",
				"UIDL", "+OK\r\n1 aaa\r\n2 bbb\r\n.", "RETR 2", "+OK 12 octets\r\nSubject: hi\r\n\r\n..dot\r\n.",
				"DELE 2", "+OK deleted", "NOOP", "+OK", "QUIT", "+OK bye" ) ) )
			{
				Pop3Protocol pop3 = Connect( peer );
				pop3.Open();
				// Count and Size come from the STAT reply +OK 2 320.
				Assert.Equal( 2, pop3.Count );
				Assert.Equal( 320, pop3.Size );
				// Index 1 is message number 2: its id is the second UIDL line, and the RETR below
				// asks for 2.
				Assert.Equal( "bbb", pop3.GetMessageData( 1 ).Id );

				MemoryStream storage = new MemoryStream();
				pop3.GetMessageData( 1 ).Save( storage );
				// The status line and the final dot are dropped and the doubled leading dot is
				// undone, so ..dot is saved as .dot.
				Assert.Equal( "Subject: hi\n\n.dot\n", Encoding.ASCII.GetString( storage.ToArray() ).Replace( "\r", "" ) );

				pop3.GetMessageData( 1 ).Delete();
				pop3.KeepAlive();
				pop3.Close();
				Assert.False( pop3.Active );
				// The id needs no RETR, so the message is fetched once, by Save.
				Assert.Equal( new[] { "USER joe", "PASS secret", "STAT", "UIDL", "RETR 2", "DELE 2", "NOOP", "QUIT" }, peer.Received );
			}
		}

		[Fact]
		public void RefusedPasswordThrowsTheServerText()
		{
			using( ScriptedPeer peer = new ScriptedPeer( "+OK ready", ScriptedPeer.Answers( "-ERR [AUTH] Authentication failed.", "USER joe", "+OK" ) ) )
			{
				ProtocolException error = Assert.Throws<ProtocolException>( () => Connect( peer, "wrong" ).Open() );
				// The exception message is the server's reply line unchanged.
				Assert.Equal( "-ERR [AUTH] Authentication failed.", error.Message );
			}
		}

		[Fact]
		public void RefusedUidlStillGivesIds()
		{
			using( ScriptedPeer peer = new ScriptedPeer( "+OK ready", ScriptedPeer.Answers( "-ERR no UIDL", "USER joe", "+OK", "PASS secret", "+OK" ) ) )
			{
				Pop3Protocol pop3 = Connect( peer );
				pop3.Open();
				// With UIDL refused, each lookup gives a different id.
				Assert.NotEqual( pop3.GetMessageData( 0 ).Id, pop3.GetMessageData( 0 ).Id );
			}
		}
	}
}
