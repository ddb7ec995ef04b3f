/*
 * Keeps one form's boolean settings per user as child elements of a single root in an XML file
 * under roaming application data. The constructor loads the file or starts an empty root; GetBool
 * and Set work in memory, and only Save writes to disk.
 */
using System;
using System.IO;
using System.Xml;

namespace Alvono.Inox.AdministrationApplication
{
	/// <summary>
	/// Settings of one form, kept per user in an XML file of named values.
	/// </summary>
	public class FormConfiguration
	{
		private string path;
		private XmlDocument document = new XmlDocument();

		public FormConfiguration(string formName)
		{
			path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
				Path.Combine("Alvono", Path.Combine("Inox", formName + ".xml")));
			if (File.Exists(path))
				document.Load(path);
			else
				document.AppendChild(document.CreateElement("FormConfiguration"));
		}

		public bool GetBool(string name, bool defaultValue)
		{
			XmlElement setting = document.DocumentElement[name];
			// A missing element gives the default; otherwise the text must be an XML boolean such
			// as true or 1, or XmlConvert throws.
			return (setting == null) ? defaultValue : XmlConvert.ToBoolean(setting.InnerText);
		}

		public void Set(string name, bool value)
		{
			XmlElement setting = document.DocumentElement[name];
			if (setting == null)
				setting = (XmlElement) document.DocumentElement.AppendChild(document.CreateElement(name));
			setting.InnerText = XmlConvert.ToString(value);
		}

		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			document.Save(path);
		}
	}
}
