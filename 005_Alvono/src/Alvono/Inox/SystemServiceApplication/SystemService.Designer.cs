namespace Alvono.Inox.SystemServiceApplication
{
	public partial class SystemService
	{
		/// <summary>
		/// The service that the control requests are forwarded to; created in OnStart.
		/// </summary>
		private Alvono.Inox.Service service;
	}
}
