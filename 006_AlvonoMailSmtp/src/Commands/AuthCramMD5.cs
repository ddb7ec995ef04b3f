/*
 * Runs CRAM-MD5 authentication as two commands. The first command sends AUTH CRAM-MD5 and decodes
 * the base64 challenge in its reply text. GetNextAuthenticationCommand then passes those bytes to
 * a Digest-phase command, whose SetCredentials replaces the text to send with the login and the
 * keyed digest.
 */
using System;
using Alvono.Security;

namespace Alvono.Mail.Smtp.Commands
{
	class AuthCramMD5 : SmtpCommand, IAuthenticationCommand
	{
		public enum Phase
		{
			Initialize, 
			Digest
		}

		Phase			phase;
		byte[]			digest;

		public AuthCramMD5(SmtpProtocol protocol) : this(protocol, Phase.Initialize)
		{
		}

		public AuthCramMD5(SmtpProtocol protocol, byte[] digest) : this(protocol, Phase.Digest)
		{
			this.digest	= digest;
		}

		public AuthCramMD5(SmtpProtocol protocol, Phase phase) : base(protocol, "AUTH CRAM-MD5")
		{
			this.phase	= phase;
		}

		public override void OnExecuted()
		{
			base.OnExecuted ();

			// Only the first step decodes; a Digest-phase command already holds its challenge.
			if (phase == Phase.Initialize)
				digest	= Convert.FromBase64String(Message);
		}

		public void SetCredentials(ICredentials credentials)
		{
			if (phase == Phase.Digest)
			{
				System.Security.Cryptography.HMAC	hmac	= new System.Security.Cryptography.HMACMD5(System.Text.Encoding.Default.GetBytes(credentials.Password));

				// Hex of the HMAC-MD5 over the challenge, keyed with the password: BitConverter
				// gives 0A-1B..., which becomes 0a1b... once the dashes are removed and the
				// letters lowered.
				string								pwHash	= BitConverter.ToString(hmac.ComputeHash(digest)).Replace("-", "").ToLower();

				text	= Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(credentials.Login + " " + pwHash));
			}
		}

		public IAuthenticationCommand GetNextAuthenticationCommand()
		{
			if (phase == Phase.Initialize)
				return new AuthCramMD5((SmtpProtocol)Protocol, digest);

			return null;
		}
	}
}
