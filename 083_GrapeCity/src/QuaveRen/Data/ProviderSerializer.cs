/*
 * Converts data providers to and from XML. ToStream has the provider write itself through
 * IXmlSerializable.XmlWrite into a "<root/>" document and returns the result as a MemoryStream.
 * FromStream loads such a stream and rebuilds a data source from the root's first child, choosing
 * the concrete class by that element's name. The internal Serialize and Deserialize pair stores
 * and restores the connection string, SQL text and command timeout as attributes on a single
 * element.
 */
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Data
{
	public static class ProviderSerializer
	{
		/// <summary>
		/// Serializes Data Provider 
		/// </summary>
		public static MemoryStream ToStream(object provider)
		{
			// Anything that is not an IDataProvider returns null instead of throwing; the cast
			// below further assumes the provider also implements IXmlSerializable.
			if (!(provider is IDataProvider)) return null;
			XmlDocument document = new XmlDocument();
			document.LoadXml("<root/>");
			IXmlSerializable idp = (IXmlSerializable)provider;
			idp.XmlWrite( document, document.DocumentElement);
			MemoryStream stream = new MemoryStream();
			document.Save(stream);
			// Rewinds the stream so the caller can read the XML from the start without seeking.
			stream.Position = 0;
			return stream;
		}

		public static object FromStream( Stream stream)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(stream);
			// If the root has no child, FirstChild is null and Deserialize throws
			// ArgumentNullException.
			if (document.DocumentElement != null)
				return Deserialize(document.DocumentElement.FirstChild);
			return null;
		}


		#region Internal serialize/deserialize methods

		internal static XmlNode Serialize( XmlDocument document, IDataProvider provider, string name)
		{
			// create resulting element
			XmlElement element = document.CreateElement( name);
			XmlAttribute attrib;
			// save connectionstring
			try
			{
				// The connection string is stored encrypted under ConnectF; if encryption throws,
				// the plain string is stored under Connect instead.
				string str = CryptoProvider.Encrypt(CryptoMode.TripleDes, provider.ConnectionString);
				attrib = document.CreateAttribute( "ConnectF");
				attrib.Value = str;
			}
			catch( System.Exception )
			{
				attrib = document.CreateAttribute( "Connect");
				attrib.Value = provider.ConnectionString;
			}
			element.Attributes.Append( attrib);
			// save commandtext
			attrib = document.CreateAttribute( "SQL");
			attrib.Value = provider.CommandText;
			element.Attributes.Append( attrib);
			// save commandtimeout
			if( provider.CommandTimeout != 30)
			{
				// The timeout is written only when it differs from 30, so on reading, an absent
				// attribute leaves the provider's current value unchanged.
				attrib = document.CreateAttribute( "CommandTimeout");
				attrib.Value = provider.CommandTimeout.ToString();
				element.Attributes.Append( attrib);
			}
			return element;
		}

		internal static void  Deserialize( XmlNode node, IDataProvider provider)
		{
			XmlAttribute attrib;
			// load connectionstring
			attrib = node.Attributes[ "Connect"];
			// Attributes are checked in the order Connect (plain), ConnectF (TripleDes), then
			// ConnectE (Rijndael); if none is present, the connection string is left as it is.
			if( attrib != null)
				provider.ConnectionString = attrib.Value;
			else
			{
				attrib = node.Attributes[ "ConnectF"];
				if( attrib != null)
					provider.ConnectionString = CryptoProvider.Decrypt(CryptoMode.TripleDes, attrib.Value);
				else
				{
					attrib = node.Attributes[ "ConnectE"];
					if( attrib != null)
						provider.ConnectionString = CryptoProvider.Decrypt(CryptoMode.Rijndael, attrib.Value);
				}
			}

			// load commandtext
			attrib = node.Attributes[ "SQL"];
			if( attrib != null)
				provider.CommandText = attrib.Value;
			attrib = node.Attributes[ "CommandTimeout"];
			// int.Parse throws FormatException on non-numeric text.
			if( attrib != null)
				provider.CommandTimeout = int.Parse( attrib.Value);
		}


		internal static IARDataSource Deserialize( XmlNode node)
		{
			if( node == null) 
				throw new System.ArgumentNullException("node");
			IARDataSource src = CreateDataSource( node.Name);
			src.XmlRead( node);
			return src;
		}

		private static IARDataSource CreateDataSource( string name)
		{
			// Element names match case-sensitively, and any other name throws ArgumentException.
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
				default:
					throw new System.ArgumentException( "Unknown DataSource name:"+name);
			}
		}

		#endregion
	}
}
