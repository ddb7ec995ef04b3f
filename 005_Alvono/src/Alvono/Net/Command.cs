/*
 * Holds one request and its reply lines. TextProtocol.Execute sends Text, then passes lines to
 * OnReceived while IsWaiting is true, so this base class stops after the first line. Subclasses
 * can override IsWaiting, OnReceived and TraceText for longer replies or for text kept out of
 * traces.
 */
using System.Collections;

namespace Alvono.Net
{
	/// <summary>
	/// A request that expects a single reply line.
	/// </summary>
	public class Command : ICommand
	{
		protected string text;
		private TextProtocol protocol;
		private ArrayList response;

		public Command( TextProtocol protocol, string text )
		{
			this.protocol = protocol;
			this.text = text;
			this.response = new ArrayList();
		}

		public TextProtocol Protocol
		{
			get { return this.protocol; }
		}

		public string Text
		{
			get { return this.text; }
		}

		/// <summary>
		/// The reply lines received so far.
		/// </summary>
		public string[] Response
		{
			// Each call returns a new array of the lines.
			get { return (string[]) this.response.ToArray( typeof( string ) ); }
		}

		public virtual string TraceText
		{
			get { return this.text; }
		}

		public virtual bool IsWaiting
		{
			get { return this.response.Count == 0; }
		}

		public virtual void OnSend()
		{
		}

		public virtual void OnReceived( string line )
		{
			this.response.Add( line );
		}

		public virtual void OnExecuted()
		{
		}
	}
}
