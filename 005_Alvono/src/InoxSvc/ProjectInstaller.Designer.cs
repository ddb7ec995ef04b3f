namespace InoxSvc
{
	public partial class ProjectInstaller
	{
		private System.ComponentModel.IContainer components;
		private System.ServiceProcess.ServiceProcessInstaller ProcessInstaller;
		private System.ServiceProcess.ServiceInstaller MainServiceInstaller;
	}
}
