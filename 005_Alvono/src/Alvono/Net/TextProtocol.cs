using System;
using System.Diagnostics;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Alvono.Net
{
	/// <summary>
	/// A client session of a line-based protocol over TCP, in TLS when UseSsl is set.
	/// </summary>
	public abstract class TextProtocol
	{
		private const string UriTemplate = "{0}://{1}:{2}";
		private const string NewLine = "\r\n";
		/// <summary>
		/// Latin-1 maps every byte to the character of the same code, so text passes through
		/// unchanged.
		/// </summary>
		private const int PassThroughCodePage = 28591;

		private string host;
		private int port;
		private bool useSsl;
		private TimeSpan commandDelay;
		private Encoding encoding;
		private TcpClient client;
		private Stream stream;
		private StreamReader reader;
		private DateTime lastCommandTime;

		/// <summary>
		/// Raised while a long transfer goes on, to tell that the session is still busy.
		/// </summary>
		public event EventHandler ReportActivity;

		protected TextProtocol( string host, int port, bool useSsl, TimeSpan commandDelay )
		{
			this.host = host;
			this.port = port;
			this.useSsl = useSsl;
			this.commandDelay = commandDelay;
			this.encoding = Encoding.GetEncoding( PassThroughCodePage );
		}

		/// <summary>
		/// The scheme name of the protocol.
		/// </summary>
		public abstract string Name { get; }

		public bool UseSsl
		{
			get { return this.useSsl; }
		}

		/// <summary>
		/// True while the connection is open.
		/// </summary>
		public bool Active
		{
			get { return this.client != null; }
		}

		public Encoding Encoding
		{
			get { return this.encoding; }
		}

		public override string ToString()
		{
			return string.Format( UriTemplate, this.Name, this.host, this.port );
		}

		public virtual void Open()
		{
			this.client = new TcpClient( this.host, this.port );
			this.stream = this.client.GetStream();
			if( this.useSsl )
			{
				SslStream sslStream = new SslStream( this.stream );
				sslStream.AuthenticateAsClient( this.host );
				this.stream = sslStream;
			}

			this.reader = new StreamReader( this.stream, this.encoding );
			this.lastCommandTime = DateTime.MinValue;
		}

		public virtual void Close()
		{
			if( this.client != null )
			{
				this.stream.Close();
				this.client.Close();
				this.client = null;
			}
		}

		/// <summary>
		/// Sends the command's text and hands each reply line to it while it waits.
		/// </summary>
		public void Execute( ICommand command )
		{
			TimeSpan wait = this.lastCommandTime + this.commandDelay - DateTime.Now;
			if( wait > TimeSpan.Zero )
			{
				Thread.Sleep( wait );
			}

			if( command.Text.Length > 0 )
			{
				Trace.WriteLine( string.Format( "{0} > {1}", this, command.TraceText ) );
				byte[] data = this.encoding.GetBytes( command.Text + NewLine );
				this.stream.Write( data, 0, data.Length );
				this.stream.Flush();
			}

			command.OnSend();
			while( command.IsWaiting )
			{
				string line = this.reader.ReadLine();
				if( line == null )
				{
					break;
				}

				Trace.WriteLine( string.Format( "{0} < {1}", this, line ) );
				command.OnReceived( line );
			}

			this.lastCommandTime = DateTime.Now;
			command.OnExecuted();
		}

		/// <summary>
		/// A writer on the connection; the caller flushes it and must not close it.
		/// </summary>
		public StreamWriter CreateWriter()
		{
			StreamWriter writer = new StreamWriter( this.stream, this.encoding );
			writer.NewLine = NewLine;
			return writer;
		}

		protected void OnReportActivity()
		{
			if( this.ReportActivity != null )
			{
				this.ReportActivity( this, EventArgs.Empty );
			}
		}
	}
}
