/*
 * Configures installation of the InoxSvc Windows service, which runs under the LocalSystem account
 * and starts automatically.
 */
using System.Configuration.Install;
using System.ComponentModel;
using System.ServiceProcess;

namespace InoxSvc
{
	[RunInstaller(true)]
	public partial class ProjectInstaller : System.Configuration.Install.Installer
	{
		public ProjectInstaller()
		{
			// This call is required by the Designer.
			components = null;

			InitializeComponent();

			// InitializeComponent must run first because it creates both installers added here.
			Installers.Add( ProcessInstaller );
			Installers.Add( MainServiceInstaller );
		}

		// Initialize the component
		private void InitializeComponent()
		{
			this.ProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
			this.MainServiceInstaller = new System.ServiceProcess.ServiceInstaller();

			this.ProcessInstaller.Account = ServiceAccount.LocalSystem;
			this.ProcessInstaller.Password = null;
			this.ProcessInstaller.Username = null;

			this.MainServiceInstaller.ServiceName = "InoxSvc";
			this.MainServiceInstaller.StartType = ServiceStartMode.Automatic;
		}
	}
}
