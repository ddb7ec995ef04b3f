using System;
using System.IO;

namespace Alvono.Inox.AdministrationApplication
{
	/// <summary>
	/// The help files shipped beside the programs.
	/// </summary>
	public class Help
	{
		/// <summary>
		/// The licence agreement text file.
		/// </summary>
		public static string LicenseFileName
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "License.txt"); }
		}
	}
}
