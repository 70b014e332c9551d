using System;
using System.Security.Cryptography;
using System.Xml;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Written from its caller (ReportSnapshot signing): loads an RSA key from its XML form
	/// on platforms where RSA.FromXmlString is not supported.
	/// </summary>
	internal static class Platform
	{
		/// <summary>
		/// Reads the RSAKeyValue elements (Base64 values) into RSAParameters and imports them.
		/// </summary>
		public static void FromXmlStringFallback(RSA rsa, string xmlString)
		{
			var doc = new XmlDocument();
			doc.LoadXml(xmlString);
			var root = doc.DocumentElement;
			if (root == null || root.Name != "RSAKeyValue")
				throw new CryptographicException("Invalid XML RSA key.");
			byte[] Read(string name)
			{
				var node = root.SelectSingleNode(name);
				return node == null || string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
			}
			rsa.ImportParameters(new RSAParameters
			{
				Modulus = Read("Modulus"),
				Exponent = Read("Exponent"),
				P = Read("P"),
				Q = Read("Q"),
				DP = Read("DP"),
				DQ = Read("DQ"),
				InverseQ = Read("InverseQ"),
				D = Read("D")
			});
		}
	}
}
