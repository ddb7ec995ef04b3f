using System.IO;

namespace Alvono.Mail
{
	/// <summary>
	/// A message held in a mailbox.
	/// </summary>
	public interface IMessageData
	{
		void Delete();

		void Save( Stream storage );

		string Id { get; }

		long Size { get; }
	}
}
