using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;

using Alvono.Mail;
using Alvono.Mail.Pop3;
using Alvono.Mail.Smtp;

namespace Alvono.Inox
{
	/// <summary>
	/// Polls the configured POP3 mailboxes and forwards each message over SMTP to the mailbox's
	/// recipient, deleting it once sent.
	/// </summary>
	public class Service
	{
		private const string ReceivedTemplate = "Received: from {0} by {1}; {2:r}";
		private const string NullSender = "<>";
		/// <summary>
		/// The address of the first From: line of the header, with or without angle brackets.
		/// </summary>
		private static readonly Regex FromAddress = new Regex( @"^From:[^\r\n]*?<?([^\s<>""]+@[^\s<>""]+)", RegexOptions.Multiline | RegexOptions.IgnoreCase );

		private Settings settings;
		private Thread worker;
		private ManualResetEvent stopping = new ManualResetEvent( false );
		private ManualResetEvent running = new ManualResetEvent( true );

		/// <summary>
		/// Reads the settings and begins polling on a worker thread.
		/// </summary>
		public void Start()
		{
			this.settings = new Settings( Settings.DefaultPath );
			this.stopping.Reset();
			this.running.Set();
			this.worker = new Thread( this.Run );
			this.worker.IsBackground = true;
			this.worker.Start();
			Trace.WriteLine( "Inox service started." );
		}

		/// <summary>
		/// No new poll starts until Continue.
		/// </summary>
		public void Pause()
		{
			this.running.Reset();
			Trace.WriteLine( "Inox service paused." );
		}

		public void Continue()
		{
			this.running.Set();
			Trace.WriteLine( "Inox service continued." );
		}

		/// <summary>
		/// Ends polling and waits for a poll in progress.
		/// </summary>
		public void Stop()
		{
			this.stopping.Set();
			this.running.Set();
			this.worker.Join();
			Trace.WriteLine( "Inox service stopped." );
		}

		private void Run()
		{
			do
			{
				this.running.WaitOne();
				if( this.stopping.WaitOne( 0 ) )
				{
					break;
				}

				foreach( Mailbox mailbox in this.settings.Mailboxes )
				{
					try
					{
						this.Forward( mailbox );
					}
					catch( Exception exception )
					{
						Trace.WriteLine( string.Format( "Mailbox {0}:{1} failed: {2}", mailbox.Pop3.Host, mailbox.Pop3.Port, exception.Message ) );
					}
				}
			}
			while( !this.stopping.WaitOne( this.settings.PollInterval ) );
		}

		private void Forward( Mailbox mailbox )
		{
			Pop3Protocol pop3 = new Pop3Protocol( mailbox.Pop3, this.settings.CommandDelay );
			try
			{
				pop3.Open();
				int count = pop3.Count;
				Trace.WriteLine( string.Format( "{0}: {1} message(s).", pop3, count ) );
				if( count == 0 )
				{
					return;
				}

				SmtpProtocol smtp = new SmtpProtocol( mailbox.Smtp, this.settings.CommandDelay );
				smtp.Open();
				try
				{
					string[] traceHeader = { string.Format( ReceivedTemplate, pop3, Dns.GetHostName(), DateTime.UtcNow ) };
					for( int i = 0; i < count; i++ )
					{
						IMessageData message = pop3.GetMessageData( i );
						MemoryStream data = new MemoryStream();
						message.Save( data );
						data.Position = 0;

						string reply = smtp.Send( GetSender( data, pop3 ), "<" + mailbox.Recipient + ">", traceHeader, data );
						message.Delete();
						Trace.WriteLine( string.Format( "Message {0} forwarded to {1}: {2}", message.Id, mailbox.Recipient, reply ) );
					}
				}
				finally
				{
					smtp.Close();
				}
			}
			finally
			{
				// QUIT commits the deletes.
				pop3.Close();
			}
		}

		/// <summary>
		/// The sender named by the message's From: header, or the null sender.
		/// </summary>
		private static string GetSender( MemoryStream data, Pop3Protocol pop3 )
		{
			string header = Regex.Split( pop3.Encoding.GetString( data.ToArray() ), @"\r?\n\r?\n" )[ 0 ];
			Match match = FromAddress.Match( header );
			return match.Success ? "<" + match.Groups[ 1 ].Value + ">" : NullSender;
		}
	}
}
