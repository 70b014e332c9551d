/*
 * Converts data providers and data sources to and from XML. ToStream writes a DataProvider into a
 * "<root/>" document through its XML writer and returns that XML in a memory stream. FromStream
 * loads such a stream and rebuilds a data source from the root's first child. Serialize and the
 * two-argument Deserialize mirror each other on one element's attributes: connection string,
 * command text and timeout. The one-argument Deserialize picks the data source class from the
 * element name, then lets that object read the rest of the node.
 */
using System;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Internal;

namespace GrapeCity.QuaveRen.Data
{
	/// <exclude/>
	public static class ProviderSerializer
	{
		/// <exclude/>
		public static MemoryStream ToStream(object provider)
		{
			// Any object that is not a DataProvider yields null instead of an exception.
			DataProvider pr = provider as DataProvider;
			if (pr == null)
				return null;
			XmlDocument xdoc = new XmlDocument();
			xdoc.LoadXml("<root/>");
			((IDataSourceXmlWriter)provider).XmlWrite(xdoc, xdoc.DocumentElement);
			MemoryStream ms = new MemoryStream();
			xdoc.Save(ms);
			// Rewinds so the caller reads the XML from its first byte.
			ms.Position = 0;
			return ms;
		}

		/// <exclude/>
		public static object FromStream(Stream stream)
		{
			XmlDocument xdoc = new XmlDocument();

			xdoc.Load(stream);
			if (xdoc.DocumentElement != null)
				return Deserialize(xdoc.DocumentElement.FirstChild);
			return null;
		}

		internal static XmlNode Serialize(XmlDocument document, DataProvider provider, string tagName, string name = null)
		{
			XmlElement node = document.CreateElement(tagName);
			if (!string.IsNullOrWhiteSpace(name))
			{
				node.SetAttribute("Name", name);
			}
			XmlAttribute attr;
			// If encryption throws, the connection string is written unencrypted under "Connect"
			// instead of "ConnectF"; Deserialize accepts either.
			try
			{
				string crypted = CryptoHelper.Encrypt(CryptoMode.TripleDes, provider.ConnectionString);
				attr = document.CreateAttribute("ConnectF");
				attr.Value = crypted;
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
			// A timeout of exactly 30 is not written, and Deserialize then leaves the provider's
			// timeout unchanged.
			if (provider.CommandTimeout != 30)
			{
				attr = document.CreateAttribute("CommandTimeout");
				attr.Value = provider.CommandTimeout.ToString();
				node.Attributes.Append(attr);
			}
			return node;
		}

		internal static void Deserialize(XmlNode node, DataProvider provider)
		{
			XmlAttribute attr = node.Attributes["Connect"];
			if (attr != null)
			{
				provider.ConnectionString = attr.Value;
			}
			// "ConnectF", when present, overwrites any value taken from "Connect"; "ConnectE" is
			// checked only when "ConnectF" is absent.
			attr = node.Attributes["ConnectF"];
			if (attr != null)
			{
				provider.ConnectionString = CryptoHelper.Decrypt(CryptoMode.TripleDes, attr.Value);
			}
			else
			{
				attr = node.Attributes["ConnectE"];
				if (attr != null)
				{
					provider.ConnectionString = CryptoHelper.Decrypt(CryptoMode.Rijndael, attr.Value);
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
				// Int32.Parse throws on text that is not an integer.
				provider.CommandTimeout = Int32.Parse(attr.Value);
			}
		}

		internal static DataSourceBase Deserialize(XmlNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			// The Name attribute is optional; a missing attribute, or a node with no attributes,
			// passes a null name.
			DataSourceBase result = CreateDataSource(node.Name, node.Attributes?["Name"]?.Value);
			// A null result, from an unmatched DbDataSource, is returned without reading the node.
			if (result != null)
				result.XmlRead(node);
			return result;
		}

		private static DataSourceBase CreateDataSource(string tagName, string name = null)
		{
			ReportingConfiguration config = new ReportingConfiguration();
			switch (tagName)
			{
				case nameof(CsvDataSource):
					return new CsvDataSource();
				case nameof(JsonDataSource):
					return new JsonDataSource();
				case nameof(OdbcDataSource):
					return new OdbcDataSource();
				// These tags differ from the class names, so they are matched as literal strings.
				case "OleDbDataSource":
					return new OleDBDataSource();
				case "SqlDbDataSource":
					return new SqlDBDataSource();
				case "XmlDataSource":
					return new XMLDataSource();
				case nameof(DbDataSource):
					// The name is compared case-insensitively with each configured provider's
					// invariant name and the first match wins; a null or unmatched name returns
					// null.
					foreach (DataProviderInfo dpInfo in config.DataProviders)
						if (name?.ToLowerInvariant() == dpInfo.InvariantName.ToLowerInvariant())
							return new DbDataSource(dpInfo);
					return null;
				default:
					// Any other tag name throws.
					throw new ArgumentException("Unknown DataSource name:" + tagName);
			}
		}


	}
}
