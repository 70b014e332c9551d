/*
 * Converts data-source objects to and from a small XML document. ToStream places the provider's
 * own element under a <root/> element and returns a rewound MemoryStream. FromStream loads that
 * shape back, picks the concrete class from the name of the root's first child, and lets it read
 * its own attributes. Serialize and the two-argument Deserialize write and read the connection
 * string, command text and timeout attributes of a provider element.
 */
using System;
using System.IO;
using System.Xml;
// The connection-string cipher stands as CryptoHelper (107, GrapeCity.QuaveRen.Internal).
using CryptoProvider = GrapeCity.QuaveRen.Internal.CryptoHelper;

namespace GrapeCity.QuaveRen.Data
{
	/// <summary>
	/// Allow to serialize and deserialize data provide.
	/// </summary>
	public static class ProviderSerializer
	{
		/// <summary>
		/// Serializes the data provider to the <see cref="MemoryStream"/>.
		/// </summary>
		/// <param name="provider">Provider to serialize.</param>
		/// <returns> A <see cref="MemoryStream"/></returns>
		public static MemoryStream ToStream(object provider)
		{
			// Objects that are not IDataProvider yield null rather than an exception.
			if (!(provider is IDataProvider))
				return null;

			XmlDocument document = new XmlDocument();
			document.LoadXml("<root/>");

			((IXmlSerializable)provider).XmlWrite(document, document.DocumentElement);

			MemoryStream stream = new MemoryStream();
			document.Save(stream);
			// Rewound so a caller can read the XML from the start without seeking.
			stream.Position = 0;

			return stream;
		}

		/// <summary>
		/// Deserializes the specified stream to the <see cref="IARDataSource"/>.
		/// </summary>
		/// <param name="stream">Stream to deserialize.</param>
		/// <returns>
		/// Returns <see cref="IARDataSource"/> or null.
		/// </returns>
		public static object FromStream(Stream stream)
		{
			XmlDocument document = new XmlDocument();
			// A null resolver stops the loader from fetching external DTDs or entities that the
			// stream refers to.
			document.XmlResolver = null;
			document.Load(stream);

			// The provider element is expected as the root's first child, the shape ToStream
			// writes; if the root has no child, Deserialize throws ArgumentNullException.
			if (document.DocumentElement != null)
				return Deserialize(document.DocumentElement.FirstChild);
			else
				return null;
		}

		internal static XmlNode Serialize(XmlDocument document, IDataProvider provider, string name)
		{
			XmlElement node = document.CreateElement(name);
			XmlAttribute attr;
			// If encryption throws, the connection string is stored unencrypted under "Connect"
			// instead of "ConnectF", and Deserialize accepts either attribute.
			try
			{
				string cs = CryptoProvider.Encrypt(CryptoMode.TripleDes, provider.ConnectionString);
				attr = document.CreateAttribute("ConnectF");
				attr.Value = cs;
			}
			catch (Exception)
			{
				attr = document.CreateAttribute("Connect");
				attr.Value = provider.ConnectionString;
			}
			node.Attributes.Append(attr);

			attr = document.CreateAttribute("SQL");
			attr.Value = provider.CommandText;
			node.Attributes.Append(attr);
			// 30 is treated as the default and left out; on read, a missing attribute leaves the
			// provider's CommandTimeout unchanged.
			if (provider.CommandTimeout != 30)
			{
				attr = document.CreateAttribute("CommandTimeout");
				attr.Value = provider.CommandTimeout.ToString();
				node.Attributes.Append(attr);
			}

			return node;
		}

		internal static void Deserialize(XmlNode node, IDataProvider provider)
		{
			// A plain "Connect" attribute wins over the encrypted forms when both are present.
			XmlAttribute attr = node.Attributes["Connect"];
			if (attr != null)
			{
				provider.ConnectionString = attr.Value;
			}
			else
			{
				attr = node.Attributes["ConnectF"];
				if (attr != null)
				{
					provider.ConnectionString = CryptoProvider.Decrypt(CryptoMode.TripleDes, attr.Value);
				}
				else
				{
					// This is for the older (i.e. unshipped) code where ConnectionStrings were encrypted using Rijndael.
					attr = node.Attributes["ConnectE"];
					if (attr != null)
					{
						provider.ConnectionString = CryptoProvider.Decrypt(CryptoMode.Rijndael, attr.Value);
					}
				}
			}

			attr = node.Attributes["SQL"];
			if (attr != null)
			{
				provider.CommandText = attr.Value;
			}

			attr = node.Attributes["CommandTimeout"];
			if (attr != null)
			{
				// Int32.Parse throws FormatException on non-numeric text.
				provider.CommandTimeout = Int32.Parse(attr.Value);
			}
		}

		internal static IARDataSource Deserialize(XmlNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			IARDataSource result = CreateDataSource(node.Name);
			result.XmlRead(node);
			return result;
		}

		private static IARDataSource CreateDataSource(string name)
		{
			// Names match the element names that CsvDataSource and XMLDataSource write in
			// XmlWrite, such as "CsvDataSource" and "XmlDataSource"; any other name throws
			// ArgumentException.
			switch (name)
			{
				case "OleDbDataSource":
					return new OleDBDataSource();
				case "OdbcDataSource":
					return new OdbcDataSource();
				case "XmlDataSource":
					return new XMLDataSource();
				case "SqlDbDataSource":
					return new SqlDBDataSource();
				case "CsvDataSource":
					return new CsvDataSource();
			}

			throw new ArgumentException("Unknown DataSource name:" + name);
		}
	}
}
