/*
 * Runs the Service against scripted POP3 and SMTP peers on loopback, configured by a settings file
 * written before each Start. Polling runs on the service's own schedule, so each test first waits
 * for a line a peer has read, such as QUIT. It then stops the service and checks what the peers
 * recorded.
 */
using System;
using System.IO;
using System.Threading;
using Alvono.Inox;
using Xunit;

namespace Alvono.Tests
{
	public class ServiceTests
	{
		private const string Smtp = "220 localhost ESMTP";

		/// <summary>
		/// STAT reports the message count, and RETR n answers with message n counted from one,
		/// followed by a lone dot, so RETR 2 sends messages[1]. UIDL and the wrong password are
		/// refused, and every other line gets +OK.
		/// </summary>
		private static Func<string, string> Mailbox( params string[] messages )
		{
			return line => line == "STAT" ? "+OK " + messages.Length + " 100" :
				line.StartsWith( "RETR " ) ? "+OK\r\n" + messages[ int.Parse( line.Substring( 5 ) ) - 1 ] + "\r\n." :
				line == "UIDL" ? "-ERR no UIDL" : line == "PASS wrong" ? "-ERR [AUTH] Authentication failed." : "+OK";
		}

		private static Func<string, string> Relay()
		{
			// The returned script shares this flag across its calls: DATA sets it, so the
			// message's lines get no reply, and the lone dot clears it and answers 250 queued.
			bool data = false;
			return line => line.StartsWith( "EHLO" ) ? "250 localhost" : line == "DATA" && ( data = true ) ? "354 go on" :
				!data ? "250 ok" : line == "." && !( data = false ) ? "250 queued" : null;
		}

		/// <summary>
		/// Writes the settings file beside the programs, with a mailbox for each POP3 peer.
		/// </summary>
		private static void Configure( ScriptedPeer smtp, params ScriptedPeer[] pop3 )
		{
			string mailboxes = "";
			foreach( ScriptedPeer peer in pop3 )
			{
				// mailboxes is empty only on the first pass, so with two or more peers the first
				// mailbox gets the wrong password and the rest get secret.
				mailboxes += string.Format( "<Mailbox recipient='bob@example.org'><Pop3 host='127.0.0.1' port='{0}' ssl='false' login='joe' password='{1}'/>" +
					"<Smtp host='127.0.0.1' port='{2}' ssl='false' login='' password=''/></Mailbox>", peer.Port, mailboxes == "" && pop3.Length > 1 ? "wrong" : "secret", smtp.Port );
			}

			File.WriteAllText( Settings.DefaultPath, "<Inox pollInterval='00:00:00.2' commandDelay='0'>" + mailboxes + "</Inox>" );
		}

		[Fact]
		public void PollForwardsEachMessageAndDeletesItWhenAnotherMailboxFails()
		{
			using( ScriptedPeer refusing = new ScriptedPeer( "+OK", Mailbox() ) )
			using( ScriptedPeer pop3 = new ScriptedPeer( "+OK", Mailbox( "From: Ann <ann@example.org>\r\n\r\none", "Subject: two\r\n\r\nFrom: eve@example.org" ) ) )
			using( ScriptedPeer smtp = new ScriptedPeer( Smtp, Relay() ) )
			{
				Configure( smtp, refusing, pop3 );
				Service service = new Service();
				service.Start();
				pop3.WaitFor( "QUIT" );
				service.Stop();

				Assert.Equal( new[] { "USER joe", "PASS wrong" }, refusing.Received.GetRange( 0, 2 ) );
				Assert.Equal( new[] { "RETR 1", "DELE 1", "RETR 2", "DELE 2", "QUIT" }, pop3.Received.GetRange( 4, 5 ) );
				Assert.Equal( new[] { "MAIL FROM: <ann@example.org>", "RCPT TO: <bob@example.org>", "DATA" }, smtp.Received.GetRange( 1, 3 ) );
				Assert.StartsWith( "Received: from pop3://joe@127.0.0.1:" + pop3.Port + " by ", smtp.Received[ 4 ] );
				Assert.Equal( new[] { "From: Ann <ann@example.org>", "", "one", "." }, smtp.Received.GetRange( 5, 4 ) );
				// The second message's From line comes after the blank line, so it is part of the
				// body, and the test expects the null sender for that message.
				Assert.Equal( "MAIL FROM: <>", smtp.Received[ 9 ] );
			}
		}

		[Fact]
		public void PausedServiceDoesNotPollUntilContinued()
		{
			using( ScriptedPeer pop3 = new ScriptedPeer( "+OK", Mailbox() ) )
			using( ScriptedPeer smtp = new ScriptedPeer( Smtp, Relay() ) )
			{
				Configure( smtp, pop3 );
				Service service = new Service();
				service.Start();
				pop3.WaitFor( "QUIT" );
				service.Pause();
				// Lets a poll already under way finish before counting; the next second spans five
				// 0.2 s intervals, and no new QUIT may arrive during it.
				Thread.Sleep( 500 );
				int polls = pop3.Count( "QUIT" );
				Thread.Sleep( 1000 );
				Assert.Equal( polls, pop3.Count( "QUIT" ) );

				service.Continue();
				pop3.WaitFor( "QUIT", polls + 1 );
				service.Stop();
				Assert.True( pop3.Count( "QUIT" ) > polls );
			}
		}
	}
}
