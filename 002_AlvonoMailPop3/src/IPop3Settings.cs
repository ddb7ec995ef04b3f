using Alvono.Security;

namespace Alvono.Mail.Pop3
{
    /// <summary>
    /// The POP3 client protocol connection settings.
    /// </summary>
    public interface IPop3Settings : ICredentials
    {
        /// <summary>
        /// The POP3 server host.
        /// </summary>
        string Host { get; }

        /// <summary>
        /// The POP3 server host port.
        /// </summary>
        int Port { get; }

        /// <summary>
        /// True, if the session is protected by Secure Sockets Layer.
        /// </summary>
        bool UseSsl { get; }
    }
}
