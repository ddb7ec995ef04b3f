/*
 * Checks that a key's fields are read even when the key is invalid, that unsigned, altered,
 * non-XML and missing files all come out invalid, and how the installer registration is read from
 * appSettings.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using Alvono.Licensing.VMI;
using Xunit;

namespace Alvono.Tests
{
	public class LicensingTests
	{
		public const string InoxProductId = "e23219b3-69c8-4712-a29d-78794c88b0fa";

		/// <summary>
		/// Writes a key file of the Inox product; signed, by a key that is not the vendor's, and then
		/// altered.
		/// </summary>
		public static string WriteKey( bool signed )
		{
			XmlDocument key = new XmlDocument() { PreserveWhitespace = true };
			key.LoadXml( "<License><ProductId>" + InoxProductId + "</ProductId><ProductName>Inox</ProductName><Name>Ann Smith</Name>" +
				"<Count>3</Count><Code>aaaaaaaa-bbbb-cccc-dddd-eeeeeeeeeeee</Code></License>" );
			if( signed )
			{
				// The key is freshly made, so even an unaltered file would fail against the
				// vendor's key.
				SignedXml signature = new SignedXml( key ) { SigningKey = RSA.Create() };
				// An empty URI with the enveloped transform signs the whole document minus the
				// signature, the one reference shape that License.Verify accepts.
				Reference whole = new Reference( "" );
				whole.AddTransform( new XmlDsigEnvelopedSignatureTransform() );
				signature.AddReference( whole );
				signature.ComputeSignature();
				key.DocumentElement.AppendChild( signature.GetXml() );
				// Changing Count after signing also breaks the digest: 3 becomes 300.
				key.DocumentElement[ "Count" ].InnerText = "300";
			}

			string path = Path.GetTempFileName();
			key.Save( path );
			return path;
		}

		[Fact]
		public void KeyFieldsAreReadButAnUnsignedKeyIsNotValid()
		{
			License license = new License( WriteKey( false ) );
			Assert.Equal( new Guid( InoxProductId ), license.ProductId );
			Assert.Equal( "Inox", license.ProductName );
			Assert.Equal( "Ann Smith", license.Name );
			Assert.Equal( 3, license.Count );
			Assert.Equal( new Guid( "aaaaaaaa-bbbb-cccc-dddd-eeeeeeeeeeee" ), license.Code );
			// The unsigned file has no Signature element, so Verify returns false while the fields
			// stay set.
			Assert.False( license.IsValid );
		}

		[Fact]
		public void AlteredKeyAndFilesThatAreNoKeyAreNotValid()
		{
			string noKey = Path.GetTempFileName();
			File.WriteAllText( noKey, "no key" );
			Assert.False( new License( WriteKey( true ) ).IsValid );
			// Plain text fails to load as XML and the missing file fails to open; the constructor
			// catches both.
			Assert.False( new License( noKey ).IsValid );
			Assert.False( new License( noKey + ".missing" ).IsValid );
		}

		[Fact]
		public void InstallerLocationIsReadFromTheRegistration()
		{
			LicenseInstallerLocation location = new LicenseInstallerLocation( new Guid( InoxProductId ) );
			Assert.Equal( "Alvono.Inox.AdministrationApplication.LicenseWizard", location.ClassName );
			Assert.Equal( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "Alvono.Inox.AdministrationApplication.dll" ), location.AssemblyLocation );
			Assert.Throws<ArgumentException>( () => new LicenseInstallerLocation( Guid.NewGuid() ) );
		}
	}
}
