using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	/// <summary>
	/// Common <see cref="XmlWriter"/> extensions.
	/// </summary>
	internal static class XmlWriterExtension
	{
		/// <summary>
		/// Writes the element string with the the specified name, if different than default value.
		/// </summary>
		/// <typeparam name="T">The type of the value to be written.</typeparam>
		/// <param name="writer">The <see cref="XmlWriter"/> to write.</param>
		/// <param name="propertyName">The name of XML element.</param>
		/// <param name="value">The value to be written.</param>
		/// <param name="defaultValue">The default value of parameter.</param>
		public static void Write<T>( this XmlWriter writer, string propertyName, T value, T defaultValue )
		{
			// A value equal to its default writes no element, so on reading the default has to be
			// supplied again.
			if ( EqualityComparer<T>.Default.Equals( value, defaultValue ) )
				return;

			writer.WriteElementString(propertyName, value.ToString());
		}

		/// <summary>
		/// Writes the QuaveRen-dedicated element string in desired namespace with the specified si value.
		/// </summary>
		/// <param name="writer">The <see cref="XmlWriter"/> to write.</param>
		/// <param name="localName">A local name of the element.</param>
		/// <param name="value">A value of the element.</param>
		/// <param name="manager">The <see cref="Manager"/> to calc namespace prefix and Uri.</param>
		public static void WriteDDElementString( this XmlWriter writer, string localName, string value, Manager manager )
		{
			// In the AR namespace the extension element is written unqualified; otherwise it goes
			// under the "dd" prefix with the extension namespace URI.
			if ( manager.IsArNamespace )
			{
				writer.WriteElementString( localName, value );
			}
			else
			{
				writer.WriteElementString( "dd", localName, manager.GetNamespaceUri( NamespaceUriIdentifier.RdlExtension ), value );
			}
		}

		/// <summary>
		/// Writes the QuaveRen-dedicated element start in desired namespace with the specified si value.
		/// </summary>
		/// <param name="writer">The <see cref="XmlWriter"/> to write.</param>
		/// <param name="localName">A local name of the element.</param>
		/// <param name="manager">The <see cref="Manager"/> to calc namespace prefix and Uri.</param>
		public static void WriteDDStartElement( this XmlWriter writer, string localName, Manager manager )
		{
			if ( manager.IsArNamespace )
			{
				writer.WriteStartElement( localName );
			}
			else
			{
				writer.WriteStartElement( "dd", localName, manager.GetNamespaceUri( NamespaceUriIdentifier.RdlExtension ) );
			}
		}
	}
}
