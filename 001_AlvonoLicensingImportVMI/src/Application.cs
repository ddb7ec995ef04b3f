/*
 * Installs the license key file named by the first command-line argument. The license's product id
 * picks an assembly and class through LicenseInstallerLocation; that class is loaded and given the
 * file path. Any failure shows an error dialog naming the product.
 */
using System;
using Alvono.Licensing.VMI;

namespace Alvono.Licensing.ImportVMI
{
	class Application
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			// Without an argument the program exits without any message.
			if( args.Length > 0 ) {
				string licensePath = args[0];

				License license = new License(licensePath);
				if( license != null ) {
					try {
						LicenseInstallerLocation location = new LicenseInstallerLocation(license.ProductId);
						// If the created object is not an ILicenseInstaller, installer is null and
						// the next call throws into the catch below.
						ILicenseInstaller installer = System.Activator.CreateInstanceFrom(location.AssemblyLocation, location.ClassName).Unwrap() as ILicenseInstaller;
						installer.InstallLicenseKey(args[0]);
					}
					catch {
						System.Windows.Forms.MessageBox.Show(String.Format("Can not load license installer for {0}. Product is not installed or installation is damaged.\nInstall {0} and try again.", license.ProductName), "License Key Installer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
					}
				}
			}
		}
	}
}
