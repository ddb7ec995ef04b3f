namespace Alvono.Licensing.VMI
{
	/// <summary>
	/// The component a product registers to install its licence keys.
	/// </summary>
	public interface ILicenseInstaller
	{
		void InstallLicenseKey( string fileName );
	}
}
