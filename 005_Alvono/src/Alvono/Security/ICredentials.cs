namespace Alvono.Security
{
	/// <summary>
	/// A login and its password.
	/// </summary>
	public interface ICredentials
	{
		string Login { get; }

		string Password { get; }
	}
}
