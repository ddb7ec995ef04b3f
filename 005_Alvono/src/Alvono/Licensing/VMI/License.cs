using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Alvono.Licensing.VMI
{
	/// <summary>
	/// A licence key file (.vmi): an XML document of the licence's fields, enveloped and signed by
	/// the vendor. Only a file whose signature verifies against the vendor's public key is valid.
	/// </summary>
	public class License
	{
		/// <summary>
		/// The vendor's public key; the private key that signs the keys is not part of the product.
		/// </summary>
		private const string VendorPublicKey = "<RSAKeyValue><Modulus>xJqOLbL3LNhhrTBvp+btwqbCesy1Dlkr9j0Gg4rNZw1Uiuqg6O93Ym/oBgiCRjtcqoXKQTzoN4DPutSDmJw2K0oYpTULWAGxXXzHonKJckO5kYH+X2FsxHf9gwxAxEZvEuiAelQWIQNJDD+QY6JS0p0evLSkP7FFDBnO/1w1RlvzOw7nphsFl8haZTFh/h0J1M5TAdWvEb13GlUEasjXjYGNJ6Ge/piZzY6WGt/E6CP5n6p4eIY8+T6aWBM30rkA1BSMRx4Uf6Df97SeWdh5gNESV7AD9/a88Ppm/oCWit16qbqM3doRtUbJ1+oDaacSeOYySsDBV7sEfgt+kQu3Yw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

		private Guid productId;
		private string productName;
		private string name;
		private int count;
		private Guid code;
		private bool isValid;

		/// <summary>
		/// Reads the key file; a missing file or one that is no key gives an invalid licence
		/// rather than an exception.
		/// </summary>
		public License( string path )
		{
			try
			{
				XmlDocument document = new XmlDocument();
				document.PreserveWhitespace = true;
				document.Load( path );
				XmlElement root = document.DocumentElement;
				this.productName = root[ "ProductName" ].InnerText;
				this.productId = new Guid( root[ "ProductId" ].InnerText );
				this.name = root[ "Name" ].InnerText;
				this.count = XmlConvert.ToInt32( root[ "Count" ].InnerText );
				this.code = new Guid( root[ "Code" ].InnerText );
				this.isValid = Verify( document );
			}
			catch( Exception )
			{
				this.isValid = false;
			}
		}

		private static bool Verify( XmlDocument document )
		{
			XmlNodeList signatures = document.GetElementsByTagName( "Signature", SignedXml.XmlDsigNamespaceUrl );
			if( signatures.Count != 1 )
			{
				return false;
			}

			SignedXml signedXml = new SignedXml( document );
			signedXml.LoadXml( (XmlElement) signatures[ 0 ] );
			// The one reference must be the whole document.
			if( signedXml.SignedInfo.References.Count != 1 || ( (Reference) signedXml.SignedInfo.References[ 0 ] ).Uri != string.Empty )
			{
				return false;
			}

			RSA vendorKey = RSA.Create();
			vendorKey.FromXmlString( VendorPublicKey );
			return signedXml.CheckSignature( vendorKey );
		}

		public Guid ProductId
		{
			get { return this.productId; }
		}

		public string ProductName
		{
			get { return this.productName; }
		}

		/// <summary>
		/// The licence holder.
		/// </summary>
		public string Name
		{
			get { return this.name; }
		}

		/// <summary>
		/// The count of licensed units.
		/// </summary>
		public int Count
		{
			get { return this.count; }
		}

		/// <summary>
		/// The licence code.
		/// </summary>
		public Guid Code
		{
			get { return this.code; }
		}

		/// <summary>
		/// True only when the vendor's signature covers the whole file and verifies.
		/// </summary>
		public bool IsValid
		{
			get { return this.isValid; }
		}
	}
}
