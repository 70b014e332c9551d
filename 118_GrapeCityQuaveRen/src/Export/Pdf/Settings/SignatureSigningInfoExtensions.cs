/*
 * Moves a SigningInfo's signature format and hash algorithm between it and name/value settings.
 * SetSettings reads the keys and fills defaults for missing ones. UpdateSettings writes both keys
 * back.
 */
using System;
using System.Collections.Specialized;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Security;

namespace GrapeCity.QuaveRen.Export.Pdf.Settings
{
	/// <summary>
	/// Provides Signing Settings of Pdf to export in diffrent formats.
	/// </summary>
	public static class SignatureSigningInfoExtensions
	{
		/// <summary>
		/// Sets Signature by settings.
		/// </summary>
		/// <param name="settings">Source of settings.</param>
		/// <param name="data">SigningInfo settings.</param>
		public static void SetSettings(this NameValueCollection settings, SigningInfo data)
		{
			// If either argument is null, nothing is read or changed.
			if (data == null || settings == null)
			{
				return;
			}

			// A missing or empty "SignatureFormat" resets to the detached format; a name that is
			// not an enum member makes Enum.Parse throw.
			data.Pkcs7SignatureFormat =
				!string.IsNullOrEmpty(settings["SignatureFormat"])
				? (Pkcs7SignatureBuilder.SignatureFormat)Enum.Parse(typeof(Pkcs7SignatureBuilder.SignatureFormat), settings["SignatureFormat"])
				: Pkcs7SignatureBuilder.SignatureFormat.adbe_pkcs7_detached;

			// "SignatureHashAlgorithm" wins and is stored as given. Otherwise
			// "SignatureDigestAlgorithm" is parsed and mapped to an OID, and a missing or
			// unparsable value falls back to SHA256. For example, a digest of SHA384 with no hash
			// key stores the SHA384 OID's ToString().
			data.HashAlgorithms =
				!string.IsNullOrEmpty(settings["SignatureHashAlgorithm"])
				? settings["SignatureHashAlgorithm"]
				: (!string.IsNullOrEmpty(settings["SignatureDigestAlgorithm"])
					&& Enum.TryParse(settings["SignatureDigestAlgorithm"],
						out GrapeCity.Documents.Pdf.SignatureDigestAlgorithm digestAlgorithm)
					?
					GetHashAlgorithm(digestAlgorithm).ToString()
					: OID.HashAlgorithms.SHA256.ToString());
		}

		private static OID GetHashAlgorithm(GrapeCity.Documents.Pdf.SignatureDigestAlgorithm algorithm)
		{
			switch (algorithm)
			{
				case GrapeCity.Documents.Pdf.SignatureDigestAlgorithm.SHA256:
					return OID.HashAlgorithms.SHA256;
				case GrapeCity.Documents.Pdf.SignatureDigestAlgorithm.SHA384:
					return OID.HashAlgorithms.SHA384;
				case GrapeCity.Documents.Pdf.SignatureDigestAlgorithm.SHA512:
					return OID.HashAlgorithms.SHA512;
				// Any digest other than SHA256, SHA384 or SHA512 maps to SHA1.
				default:
					return OID.HashAlgorithms.SHA1;
			}
		}

		/// <summary>
		/// Update stamp by settings.
		/// </summary>
		/// <param name="collection">Source of settings.</param>
		/// <param name="settings">Stamp settings.</param>
		public static void UpdateSettings(this NameValueCollection collection, SigningInfo settings)
		{
			if (collection == null || settings == null)
			{
				return;
			}

			collection["SignatureFormat"] = settings.Pkcs7SignatureFormat.ToString();
			// An empty hash is written as the SHA256 ID, so reading it back never leaves the key
			// empty.
			collection["SignatureHashAlgorithm"] = string.IsNullOrEmpty(settings.HashAlgorithms) ? OID.HashAlgorithms.SHA256.ID : settings.HashAlgorithms;
		}
	}
}
