using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Alvono.Inox
{
	/// <summary>
	/// The service settings, read from the file Inox.xml beside the programs.
	/// </summary>
	public class Settings
	{
		public const string FileName = "Inox.xml";

		private TimeSpan pollInterval;
		private TimeSpan commandDelay;
		private ArrayList mailboxes;

		public Settings( string path )
		{
			XmlDocument document = new XmlDocument();
			document.Load( path );
			XmlElement root = document.DocumentElement;
			this.pollInterval = TimeSpan.Parse( root.GetAttribute( "pollInterval" ), CultureInfo.InvariantCulture );
			this.commandDelay = TimeSpan.Parse( root.GetAttribute( "commandDelay" ), CultureInfo.InvariantCulture );
			this.mailboxes = new ArrayList();
			foreach( XmlElement mailbox in root.SelectNodes( "Mailbox" ) )
			{
				this.mailboxes.Add( new Mailbox( ReadServer( mailbox[ "Pop3" ] ), ReadServer( mailbox[ "Smtp" ] ), mailbox.GetAttribute( "recipient" ) ) );
			}
		}

		/// <summary>
		/// The settings file beside the programs.
		/// </summary>
		public static string DefaultPath
		{
			get { return Path.Combine( AppDomain.CurrentDomain.BaseDirectory, FileName ); }
		}

		public TimeSpan PollInterval
		{
			get { return this.pollInterval; }
		}

		/// <summary>
		/// The time to wait between protocol commands.
		/// </summary>
		public TimeSpan CommandDelay
		{
			get { return this.commandDelay; }
		}

		public Mailbox[] Mailboxes
		{
			get { return (Mailbox[]) this.mailboxes.ToArray( typeof( Mailbox ) ); }
		}

		private static ServerSettings ReadServer( XmlElement server )
		{
			return new ServerSettings( server.GetAttribute( "host" ), int.Parse( server.GetAttribute( "port" ) ),
				XmlConvert.ToBoolean( server.GetAttribute( "ssl" ) ), server.GetAttribute( "login" ), server.GetAttribute( "password" ) );
		}
	}

	/// <summary>
	/// A POP3 mailbox whose messages go through an SMTP server to one recipient.
	/// </summary>
	public class Mailbox
	{
		private ServerSettings pop3;
		private ServerSettings smtp;
		private string recipient;

		public Mailbox( ServerSettings pop3, ServerSettings smtp, string recipient )
		{
			this.pop3 = pop3;
			this.smtp = smtp;
			this.recipient = recipient;
		}

		public ServerSettings Pop3
		{
			get { return this.pop3; }
		}

		public ServerSettings Smtp
		{
			get { return this.smtp; }
		}

		public string Recipient
		{
			get { return this.recipient; }
		}
	}
}
