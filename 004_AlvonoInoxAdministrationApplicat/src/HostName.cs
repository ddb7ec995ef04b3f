using System.Net;

namespace Alvono.Inox.AdministrationApplication
{
	/// <summary>
	/// The computer that the administration works on; by default this one.
	/// </summary>
	public class HostName
	{
		private string name;

		public HostName()
		{
			name = Dns.GetHostName();
		}

		public override string ToString()
		{
			return name;
		}
	}
}
