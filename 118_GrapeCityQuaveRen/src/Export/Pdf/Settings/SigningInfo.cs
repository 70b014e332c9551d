using System;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Security;

namespace GrapeCity.QuaveRen.Export.Pdf.Settings
{
	/// <summary>
	/// Represents Signing Settings to export in Pdf.
	/// </summary>
	public class SigningInfo
	{
		/// <summary>
		/// Gets or sets SignatureHashAlgorithms used to sign the document.
		/// </summary>
		[DefaultValue(null)]
		public string HashAlgorithms { get; set; } = OID.HashAlgorithms.SHA256.ID;

		/// <summary>
		/// Initializes a new instance of the <see cref="SigningInfo"/> class.
		/// </summary>
		public SigningInfo()
		{
			Stamp = new SignatureStamp();
		}

		/// <summary>
		/// Gets or sets signature statements visual appearance settings.
		/// </summary>
		public SignatureStamp Stamp { get; set; }

		/// <summary>
		/// Gets or sets certifacte settings.
		/// </summary>
		[DefaultValue(null)]
		public X509Certificate2 Certificate { get; set; }

		/// <summary>
		/// Gets or sets signer name settings.
		/// </summary>
		[DefaultValue(null)]
		public string SignerName { get; set; }

		/// <summary>
		/// Gets or sets signing date time value settings.
		/// </summary>
		[DefaultValue(null)]
		public string SigningDateTime { get; set; }

		/// <summary>
		/// Gets or sets location setting.
		/// </summary>
		[DefaultValue(null)]
		public string Location { get; set; }

		/// <summary>
		/// Gets or sets reason setting.
		/// </summary>
		[DefaultValue(null)]
		public string Reason { get; set; }

		/// <summary>
		/// Gets or sets contact info settings.
		/// </summary>
		[DefaultValue(null)]
		public string ContactInfo { get; set; }

		/// <summary>
		/// Gets or sets timestamp signature settings.
		/// </summary>
		[DefaultValue(null)]
		public TimeStamp TimeStamp { get; set; }

		/// <summary>
		/// Gets or sets the settings for the document compliance based on signature presence.
		/// </summary>
		[DefaultValue(CertificationLevel.NotCertified)]
		public CertificationLevel SignatureCertificationLevel { get; set; }

		/// <summary>
		/// Gets or sets SignatureFormat to sign the document.
		/// </summary>
		[Obsolete("Use Pkcs7SignatureFormat instead.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(SignatureFormat.PKCS7Detached)]
		public SignatureFormat SignatureFormat
		{
			get
			{
				return Pkcs7SignatureFormat == Pkcs7SignatureBuilder.SignatureFormat.adbe_pkcs7_sha1 ? SignatureFormat.PKCS7SHA1 : SignatureFormat.PKCS7Detached;
			}
			set { Pkcs7SignatureFormat = value == SignatureFormat.PKCS7SHA1 ? Pkcs7SignatureBuilder.SignatureFormat.adbe_pkcs7_sha1 : Pkcs7SignatureBuilder.SignatureFormat.adbe_pkcs7_detached; }
		}

		/// <summary>
		/// Gets or sets SignatureFormat to sign the document.
		/// </summary>
		[DefaultValue(Pkcs7SignatureBuilder.SignatureFormat.adbe_pkcs7_detached)]
		internal Pkcs7SignatureBuilder.SignatureFormat Pkcs7SignatureFormat { get; set; }

		/// <summary>
		/// Gets or sets SignatureDigestAlgorithms used to sign the document.
		/// </summary>
		[Obsolete("Use HashAlgorithms instead.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(SignatureDigestAlgorithm.SHA256)]
		public SignatureDigestAlgorithm SignatureDigestAlgorithm
		{
			get
			{
				if (string.IsNullOrEmpty(HashAlgorithms))
					return SignatureDigestAlgorithm.SHA256;
				if (HashAlgorithms == OID.HashAlgorithms.SHA256.ID)
					return SignatureDigestAlgorithm.SHA256;
				if (HashAlgorithms == OID.HashAlgorithms.SHA384.ID)
					return SignatureDigestAlgorithm.SHA384;
				if (HashAlgorithms == OID.HashAlgorithms.SHA512.ID)
					return SignatureDigestAlgorithm.SHA512;
				return SignatureDigestAlgorithm.SHA1;
			}
			set
			{
				if (value == SignatureDigestAlgorithm.SHA256)
				{
					HashAlgorithms = OID.HashAlgorithms.SHA256.ID;
				}
				else
					if (value == SignatureDigestAlgorithm.SHA384)
					{
						HashAlgorithms = OID.HashAlgorithms.SHA384.ID;
					}
					else
						if (value == SignatureDigestAlgorithm.SHA512)
						{
							HashAlgorithms = OID.HashAlgorithms.SHA512.ID;
						}
						else
						{
							HashAlgorithms = OID.HashAlgorithms.SHA1.ID;
						}
			}
		}
	}
}
