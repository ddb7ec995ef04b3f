using Alvono.Security;

namespace Alvono.Mail.Smtp
{
	/// <summary>
	/// Connection target plus the login used for sign-in.
	/// </summary>
	public interface ISmtpSettings : ICredentials
	{
		string		Host		{get;}
		int			Port		{get;}
		bool		UseSsl		{get;}
	}
}
