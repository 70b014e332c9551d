using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Collections;
using GrapeCity.Documents.Pdf.Common;
using GrapeCity.Documents.Pdf.Filters;
using GrapeCity.Documents.Pdf.Resources;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Numerics;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// Specifies the timestamp generator to use to provide a trusted timestamp.
	/// </summary>
	public interface ITimeStampGenerator
    {
		/// <summary>
		/// gets a timestamp token based on the data provided
		/// </summary>
		/// <param name="data">byte array of data to perform a timestamp on</param>
		/// <returns>byte array of timestamp response token</returns>
		byte[] GetTimeStampToken(byte[] data);
		/// <summary>
		/// gets a timestamp token based on the data provided
		/// </summary>
		/// <param name="stream">Input stream to compute the hash on</param>
		/// <returns>byte array of timestamp response token</returns>
		byte[] GetTimeStampToken(Stream stream);
    }

	/// <summary>
	/// Digital signature parser-validator interface.
	/// </summary>
	public interface ISignatureParser : IDisposable
    {
		/// <summary>
		/// Gets the X.509 certificate used for verifying the signature.
		/// </summary>
		X509Certificate2 SigningCertificate { get; }
		/// <summary>
		/// Gets the X.509 certificates chain used for verifying the signature.
		/// </summary>
		IList<X509Certificate2> SigningCertificateChain { get; }
		/// <summary>
		/// Gets the signing time.
		/// </summary>
		DateTime? SigningTime { get; }
		/// <summary>
		/// Gets the hashing algorithm.
		/// </summary>
		string HashAlgorithm { get; }
		/// <summary>
		/// Gets the encryption algorithm.
		/// </summary>
		string EncryptionAlgorithm { get; }

		/// <summary>
		/// Verifies the signature value.
		/// </summary>
		/// <returns>True if the signature value is verified successfully.</returns>
		bool VerifySignatureValue();
		/// <summary>
		/// Returns the content of the signature - byte[].
		/// </summary>
		byte[] GetSignatureData();
		/// <summary>
		/// True when using the timestamp authority correlation extension.
		/// </summary>
		bool IsTcp { get; }
    }

	/// <summary>
	/// Digital signature building interface.
	/// </summary>
	public interface ISignatureBuilder
    {
		/// <summary>
		/// Prepares a digital signature dictionary. Doesn't initialize its /Contents value.
		/// </summary>
		/// <param name="doc">The document to create the digital signature dictionary.</param>
		/// <param name="filter">Returns the value of the Filter entry of the signature dictionary.</param>
		/// <param name="subFilter">Returns the value of the SubFilter entry of the signature dictionary.</param>
		/// <param name="approximateSize">Returns and approximate value in bytes of the /Contents entry value.</param>
		/// <param name="customData">Custom data to understand by the <see cref="ISignatureBuilder"/> interface implementation's methods.</param>
		void Prepare(EldeRaDocument doc, out string filter, out string subFilter, out int approximateSize, out object customData);
		/// <summary>
		/// Returns the digital signature content.
		/// </summary>
		/// <param name="doc">The document that contains the signature being built.</param>
		/// <param name="content">The signed byte ranges. See <see cref="EldeRaDocument.SignInPlace(byte[], SignatureProperties, Guid)"/>.</param>
		/// <param name="customData">The value obtained in the Prepare method.</param>
		/// <returns>The digital signature content as a byte array.</returns>
		byte[] Build(EldeRaDocument doc, Stream content, object customData);
    }

	/// <summary>
	/// Digital signature PKCS#7 signing interface.
	/// </summary>
	public interface IPkcs7SignatureGenerator
	{
		/// <summary>
		/// Hashing algorithm
		/// </summary>
		OID HashAlgorithm { get; }
		/// <summary>
		/// Algorithm to encrypt the original hash
		/// </summary>
		OID DigestEncryptionAlgorithm { get; }
		/// <summary>
		/// Sign data using hash
		/// </summary>
		/// <param name="digest">Data to hash</param>
		/// <returns></returns>
		byte[] SignData(byte[] digest);
	}

}
