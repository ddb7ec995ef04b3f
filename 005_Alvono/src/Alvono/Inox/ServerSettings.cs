using Alvono.Mail.Pop3;
using Alvono.Mail.Smtp;

namespace Alvono.Inox
{
	/// <summary>
	/// One mail server and the credentials for it; an empty login skips the SMTP sign-in.
	/// </summary>
	public class ServerSettings : IPop3Settings, ISmtpSettings
	{
		private string host;
		private int port;
		private bool useSsl;
		private string login;
		private string password;

		public ServerSettings( string host, int port, bool useSsl, string login, string password )
		{
			this.host = host;
			this.port = port;
			this.useSsl = useSsl;
			this.login = login;
			this.password = password;
		}

		public string Host
		{
			get { return this.host; }
		}

		public int Port
		{
			get { return this.port; }
		}

		public bool UseSsl
		{
			get { return this.useSsl; }
		}

		public string Login
		{
			get { return this.login; }
		}

		public string Password
		{
			get { return this.password; }
		}
	}
}
