using System.ServiceProcess;

namespace Alvono.Inox.SystemServiceApplication
{
	public partial class SystemService	: System.ServiceProcess.ServiceBase
	{
		/// <summary>
		/// Each service state change is forwarded to one Alvono.Inox.Service instance created in
		/// OnStart.
		/// </summary>
		public SystemService()
		{
			// The ServiceName line must match the name in the ProjectInstaller's MainServiceInstaller
			ServiceName = "InoxSvc";
			AutoLog = true;
			CanPauseAndContinue = true;
			CanStop = true;
		}

		protected override void OnStart( string[] args )
		{
			service = new Alvono.Inox.Service();

			service.Start();
		}

		protected override void OnPause()
		{
			// Relies on OnStart having run first; until then service is null.
			service.Pause();
		}

		protected override void OnContinue()
		{
			service.Continue();
		}

		protected override void OnStop()
		{
			service.Stop();
		}

		// The main entry point for the process
		static void Main()
		{
			// Run blocks until the service stops, dispatching control requests to the handlers
			// above.
			System.ServiceProcess.ServiceBase.Run( new Alvono.Inox.SystemServiceApplication.SystemService() );
		}
	}
}
