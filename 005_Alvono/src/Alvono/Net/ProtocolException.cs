using System;

namespace Alvono.Net
{
	/// <summary>
	/// A failure of a protocol session; the message is the server's reply where there is one.
	/// </summary>
	public class ProtocolException : ApplicationException
	{
		private TextProtocol protocol;

		public ProtocolException( string message, TextProtocol protocol ) : base( message )
		{
			this.protocol = protocol;
		}

		public TextProtocol Protocol
		{
			get { return this.protocol; }
		}
	}
}
