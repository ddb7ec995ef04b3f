using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace Alvono.Tests
{
	/// <summary>
	/// A server on 127.0.0.1 that greets each connection and answers each line it reads by a script;
	/// a null answer sends nothing. It records every line it reads.
	/// </summary>
	public sealed class ScriptedPeer : IDisposable
	{
		private readonly TcpListener listener = new TcpListener( IPAddress.Loopback, 0 );
		private readonly Func<string, string> answer;
		private readonly string greeting;
		private readonly X509Certificate2 certificate;
		public readonly List<string> Received = new List<string>();

		public ScriptedPeer( string greeting, Func<string, string> answer, X509Certificate2 certificate = null )
		{
			this.greeting = greeting;
			this.answer = answer;
			this.certificate = certificate;
			this.listener.Start();
			new Thread( this.Serve ) { IsBackground = true }.Start();
		}

		public int Port
		{
			get { return ( (IPEndPoint) this.listener.LocalEndpoint ).Port; }
		}

		private void Serve()
		{
			while( true )
			{
				TcpClient client;
				try
				{
					client = this.listener.AcceptTcpClient();
				}
				catch( SocketException )
				{
					return;
				}

				try
				{
					this.Talk( client.GetStream() );
				}
				catch( Exception )
				{
					// The client left in mid-session.
				}

				client.Close();
			}
		}

		private void Talk( Stream stream )
		{
			if( this.certificate != null )
			{
				SslStream ssl = new SslStream( stream );
				ssl.AuthenticateAsServer( this.certificate );
				stream = ssl;
			}

			Encoding latin1 = Encoding.GetEncoding( 28591 );
			StreamReader reader = new StreamReader( stream, latin1 );
			StreamWriter writer = new StreamWriter( stream, latin1 ) { NewLine = "\r\n", AutoFlush = true };
			writer.WriteLine( this.greeting );
			string line;
			while( ( line = reader.ReadLine() ) != null )
			{
				lock( this.Received )
				{
					this.Received.Add( line );
				}

				string reply = this.answer( line );
				if( reply != null )
				{
					writer.WriteLine( reply );
				}
			}
		}

		/// <summary>
		/// Waits up to ten seconds until the peer has read the line.
		/// </summary>
		public void WaitFor( string line, int times = 1 )
		{
			for( int i = 0; i < 100 && this.Count( line ) < times; i++ )
			{
				Thread.Sleep( 100 );
			}
		}

		public int Count( string line )
		{
			lock( this.Received )
			{
				return this.Received.FindAll( received => received == line ).Count;
			}
		}

		/// <summary>
		/// A script that answers a known line by its reply and any other line by the fallback.
		/// </summary>
		public static Func<string, string> Answers( string fallback, params string[] lineThenReply )
		{
			Dictionary<string, string> replies = new Dictionary<string, string>();
			for( int i = 0; i < lineThenReply.Length; i += 2 )
			{
				replies[ lineThenReply[ i ] ] = lineThenReply[ i + 1 ];
			}

			return line => replies.ContainsKey( line ) ? replies[ line ] : fallback;
		}

		public void Dispose()
		{
			this.listener.Stop();
		}
	}
}
