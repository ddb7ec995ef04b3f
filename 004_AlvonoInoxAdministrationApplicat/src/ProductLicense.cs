using System;
using System.IO;
using Alvono.Licensing.VMI;

namespace Alvono.Inox.AdministrationApplication
{
	/// <summary>
	/// The Inox licence installed on a host.
	/// </summary>
	public class ProductLicense
	{
		/// <summary>
		/// The Inox product id, under which the key-import program registers the licence wizard.
		/// </summary>
		public static readonly Guid ProductId = new Guid("e23219b3-69c8-4712-a29d-78794c88b0fa");

		private string path;
		private License details;

		public ProductLicense(HostName hostName)
		{
			path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
				Path.Combine("Alvono", Path.Combine("Inox", hostName + ".vmi")));
		}

		/// <summary>
		/// Puts a valid key of this product where the product keeps its licence on the host.
		/// </summary>
		public void Install(string fileName)
		{
			License license = new License(fileName);
			if (!license.IsValid || license.ProductId != ProductId)
				throw new InvalidOperationException(String.Format("License key file {0} is not valid.", fileName));

			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.Copy(fileName, path, true);
			details = license;
		}

		/// <summary>
		/// The installed licence.
		/// </summary>
		public License Details
		{
			get { return details; }
		}
	}
}
