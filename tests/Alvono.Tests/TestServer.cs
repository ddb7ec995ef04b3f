using Alvono.Mail.Pop3;
using Alvono.Mail.Smtp;

namespace Alvono.Tests
{
	/// <summary>
	/// One server's settings for a protocol under test.
	/// </summary>
	public sealed class TestServer : IPop3Settings, ISmtpSettings
	{
		public TestServer( int port, string login, string password, bool useSsl = false )
		{
			this.Port = port;
			this.Login = login;
			this.Password = password;
			this.UseSsl = useSsl;
		}

		public string Host { get { return "127.0.0.1"; } }
		public int Port { get; private set; }
		public bool UseSsl { get; private set; }
		public string Login { get; private set; }
		public string Password { get; private set; }
	}
}
