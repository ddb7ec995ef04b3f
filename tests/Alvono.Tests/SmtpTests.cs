/*
 * Drives SmtpProtocol against a ScriptedPeer scripted by Answer. The tests check which sign-in
 * mechanism Open picks from the EHLO reply and that an empty login skips sign-in. They also check
 * how Send frames a message and retries a refused sender, and that the session runs over TLS when
 * the settings ask for it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Alvono.Mail.Smtp;
using Alvono.Inox;
using Alvono.Net;
using Xunit;

namespace Alvono.Tests
{
	public class SmtpTests
	{
		private const string Challenge = "<1896.697170952@postoffice.example>";

		/// <summary>
		/// A server that offers the given sign-in mechanisms and accepts only joe's password.
		/// </summary>
		private static string Answer( string line, string mechanisms )
		{
			// The multiline EHLO reply continues with 250- lines and ends at 250 HELP; AUTH is
			// listed only when mechanisms is not null.
			if( line.StartsWith( "EHLO " ) )
			{
				return "250-localhost\r\n" + ( mechanisms == null ? "" : "250-AUTH " + mechanisms + "\r\n" ) + "250 HELP";
			}

			byte[] key = Encoding.ASCII.GetBytes( "secret" );
			// The CRAM-MD5 answer is the user name, a space, and the lowercase hex HMAC-MD5 of the
			// challenge keyed by the password, with BitConverter's dashes stripped.
			string cramAnswer = "joe " + BitConverter.ToString( new HMACMD5( key ).ComputeHash( Encoding.ASCII.GetBytes( Challenge ) ) ).Replace( "-", "" ).ToLower();
			// The arguments pair each expected line with its reply, so 235 ok follows only exact
			// credentials; any unlisted line gets null, which the peer leaves unanswered.
			return ScriptedPeer.Answers( null,
				"AUTH CRAM-MD5", "334 " + Base64( Challenge ), Base64( cramAnswer ), "235 ok",
				"AUTH PLAIN " + Base64( "\0joe\0secret" ), "235 ok",
				"AUTH LOGIN", "334 VXNlcm5hbWU6", Base64( "joe" ), "334 UGFzc3dvcmQ6", Base64( "secret" ), "235 ok",
				"MAIL FROM: <ann@example.org>", "250 ok", "RCPT TO: <bob@example.org>", "250 ok", "DATA", "354 go on",
				".", "250 2.0.0 Ok: queued as 4711", "QUIT", "221 bye" )( line );
		}

		private static string Base64( string text )
		{
			return Convert.ToBase64String( Encoding.ASCII.GetBytes( text ) );
		}

		[Theory]
		[InlineData( "LOGIN PLAIN CRAM-MD5", "AUTH CRAM-MD5" )]
		[InlineData( "LOGIN PLAIN", "AUTH PLAIN AGpvZQBzZWNyZXQ=" )]
		[InlineData( "LOGIN", "AUTH LOGIN" )]
		public void OpenSignsInWithTheBestOfferedMechanism( string mechanisms, string firstAuthLine )
		{
			using( ScriptedPeer peer = new ScriptedPeer( "220 localhost ESMTP", line => Answer( line, mechanisms ) ) )
			{
				SmtpProtocol smtp = new SmtpProtocol( new ServerSettings( "127.0.0.1", peer.Port, false, "joe", "secret" ), TimeSpan.Zero );
				smtp.Open();
				smtp.Close();
				// The cases expect CRAM-MD5 to be chosen over PLAIN and PLAIN over LOGIN; PLAIN
				// carries its credentials on the AUTH line itself.
				Assert.Equal( firstAuthLine, peer.Received[ 1 ] );
				// The second-last line read is the last one before the QUIT that Close sends. Its
				// scripted reply being 235 ok shows the sign-in finished with joe's password.
				Assert.Equal( "235 ok", Answer( peer.Received[ peer.Received.Count - 2 ], mechanisms ) );
			}
		}

		[Fact]
		public void EmptyLoginSkipsSignInAndNoSupportedMechanismThrows()
		{
			using( ScriptedPeer peer = new ScriptedPeer( "220 localhost ESMTP", line => Answer( line, "GSSAPI" ) ) )
			{
				SmtpProtocol anonymous = new SmtpProtocol( new ServerSettings( "127.0.0.1", peer.Port, false, "", "" ), TimeSpan.Zero );
				anonymous.Open();
				anonymous.Close();
				// With only GSSAPI offered, signing in must fail with a ProtocolException, and
				// neither session may send an AUTH line.
				Assert.Throws<ProtocolException>( () => new SmtpProtocol( new ServerSettings( "127.0.0.1", peer.Port, false, "joe", "secret" ), TimeSpan.Zero ).Open() );
				Assert.DoesNotContain( peer.Received, line => line.StartsWith( "AUTH" ) );
			}
		}

		[Fact]
		public void SendWritesTraceHeaderAndBodyAndReturnsTheFinalReply()
		{
			using( ScriptedPeer peer = new ScriptedPeer( "220 localhost ESMTP", line => Answer( line, null ) ) )
			{
				SmtpProtocol smtp = new SmtpProtocol( new ServerSettings( "127.0.0.1", peer.Port, false, "", "" ), TimeSpan.Zero );
				smtp.Open();
				// The body has bare LF endings and a line starting with a dot. The test expects
				// the trace header first, that dot doubled, a lone dot ending the data, and the
				// final reply returned without its 250 code.
				string reply = smtp.Send( "<ann@example.org>", "<bob@example.org>", new[] { "Received: from a by b" },
					new MemoryStream( Encoding.ASCII.GetBytes( "Subject: hi\n\n.body\n" ) ) );
				smtp.Close();
				Assert.Equal( "2.0.0 Ok: queued as 4711", reply );
				Assert.Equal( new[] { "MAIL FROM: <ann@example.org>", "RCPT TO: <bob@example.org>", "DATA",
					"Received: from a by b", "Subject: hi", "", "..body", ".", "QUIT" }, peer.Received.GetRange( 1, 9 ) );
			}
		}

		[Fact]
		public void RefusedSenderFallsBackToNullSenderThenToRecipient()
		{
			// Accepts MAIL FROM only for bob, so Send must try the given sender, then the null
			// sender, then the recipient. With eve as both sender and recipient, every try is
			// refused and Send throws.
			Func<string, string> refuseSenders = line => line.StartsWith( "MAIL FROM: <bob" ) ? "250 ok" : line.StartsWith( "MAIL" ) ? "553 no" : Answer( line, null );
			using( ScriptedPeer peer = new ScriptedPeer( "220 localhost ESMTP", refuseSenders ) )
			{
				SmtpProtocol smtp = new SmtpProtocol( new ServerSettings( "127.0.0.1", peer.Port, false, "", "" ), TimeSpan.Zero );
				smtp.Open();
				smtp.Send( "<ann@example.org>", "<bob@example.org>", new string[ 0 ], new MemoryStream() );
				Assert.Equal( new[] { "MAIL FROM: <ann@example.org>", "MAIL FROM: <>", "MAIL FROM: <bob@example.org>", "RCPT TO: <bob@example.org>" }, peer.Received.GetRange( 1, 4 ) );
				ProtocolException error = Assert.Throws<ProtocolException>( () => smtp.Send( "<eve@example.org>", "<eve@example.org>", new string[ 0 ], new MemoryStream() ) );
				Assert.StartsWith( "Server rejected MAIL FROM", error.Message );
			}
		}

		[Fact]
		public void UseSslRunsTheSessionOverTls()
		{
			X509Certificate2 certificate = new X509Certificate2( "localhost.pfx", "" );
			// Mono's TLS trusts the certificates of this folder, each named by its subject's hash.
			string trusted = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), ".mono/new-certs/Trust/88d0bdcb.0" );
			Directory.CreateDirectory( Path.GetDirectoryName( trusted ) );
			// Stores the certificate as PEM, with its DER bytes in base64 between BEGIN and END
			// lines; the finally block removes the file so the certificate stays trusted only
			// during the test.
			File.WriteAllText( trusted, "-----BEGIN CERTIFICATE-----\n" + Convert.ToBase64String( certificate.RawData, Base64FormattingOptions.InsertLineBreaks ) + "\n-----END CERTIFICATE-----\n" );
			try
			{
				using( ScriptedPeer peer = new ScriptedPeer( "220 localhost ESMTP", line => Answer( line, "PLAIN" ), certificate ) )
				{
					SmtpProtocol smtp = new SmtpProtocol( new ServerSettings( "127.0.0.1", peer.Port, true, "joe", "secret" ), TimeSpan.Zero );
					smtp.Open();
					smtp.Close();
					Assert.Equal( "smtps", smtp.Name );
					Assert.Equal( "AUTH PLAIN AGpvZQBzZWNyZXQ=", peer.Received[ 1 ] );
				}
			}
			finally
			{
				File.Delete( trusted );
			}
		}
	}
}
