namespace Alvono.Net
{
	/// <summary>
	/// One request of a text protocol and the handling of its reply lines.
	/// </summary>
	public interface ICommand
	{
		/// <summary>
		/// The request line; an empty text sends nothing and only reads.
		/// </summary>
		string Text { get; }

		/// <summary>
		/// The request as it may appear in trace output.
		/// </summary>
		string TraceText { get; }

		/// <summary>
		/// True while more reply lines are expected.
		/// </summary>
		bool IsWaiting { get; }

		void OnSend();

		void OnReceived( string line );

		void OnExecuted();
	}
}
