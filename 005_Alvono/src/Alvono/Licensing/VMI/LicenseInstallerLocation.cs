using System;
using System.Configuration;
using System.IO;

namespace Alvono.Licensing.VMI
{
	/// <summary>
	/// The licence installer registered for a product in the program's appSettings: the key is the
	/// product id, the value the installer's class name and, after a comma, its assembly's
	/// location, relative to the program's folder unless absolute.
	/// </summary>
	public class LicenseInstallerLocation
	{
		private string assemblyLocation;
		private string className;

		public LicenseInstallerLocation( Guid productId )
		{
			string registration = ConfigurationManager.AppSettings[ productId.ToString( "D" ) ];
			if( registration == null )
			{
				throw new ArgumentException( string.Format( "No license installer is registered for product {0}.", productId ) );
			}

			string[] parts = registration.Split( new char[] { ',' }, 2 );
			this.className = parts[ 0 ].Trim();
			this.assemblyLocation = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, parts[ 1 ].Trim() );
		}

		public string AssemblyLocation
		{
			get { return this.assemblyLocation; }
		}

		public string ClassName
		{
			get { return this.className; }
		}
	}
}
