using System;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// Represents the XMP metadata stream of a PDF document.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Use the <see cref="EldeRaDocument.Metadata"/> property to get and set the
	/// document metadata.
	/// </para>
	/// <para>
	/// You can also load XML metadata from a PDF file stream by using the
	/// <see cref="GetXmlDocument"/> method or read raw XMP stream bytes by using
	/// the <see cref="GetStream"/> method.
	/// </para>
	/// </remarks>
	[EditorBrowsable]
	public partial class Metadata
	{
		/// <summary>
		/// A custom property with name, value and namespace specified.
		/// </summary>
		public class UserProp
		{
			string m_ns;
			string m_name;
			string m_value;

			/// <summary>
			/// Gets the namespace of the property.
			/// </summary>
			public string Namespace { get { return m_ns; } }

			/// <summary>
			/// Gets the name of the property.
			/// </summary>
			public string Name { get { return m_name; } }

			/// <summary>
			/// Gets the value of the property.
			/// </summary>
			public string Value { get { return m_value; } }

			/// <summary>
			/// Parameterless constructor for Create, which fills fields without validating the
			/// namespace or name.
			/// </summary>
			UserProp() { }

			/// <summary>
			/// Creates a new custom <see cref="UserProp"/> object.
			/// </summary>
			/// <param name="namespace">Namespace of the property.</param>
			/// <param name="name">Name of the property.</param>
			/// <param name="value">Value of the property.</param>
			public UserProp(string @namespace, string name, string value)
			{
				// Throws for any namespace other than Dublin Core, XMP or Adobe PDF, because
				// OpenStream writes only those three groups.
				XmpPacket.ValidateNamespace(@namespace);
				// Null or empty names are rejected because the name becomes an XML element name
				// when saved.
				if (string.IsNullOrEmpty(name))
				{
					throw new ArgumentException();
				}
				m_ns = @namespace;
				m_name = name;
				m_value = value;
			}

			/// <summary>
			/// Used when loading an existing packet, so properties already in the file are kept
			/// even if they would fail the public constructor's checks.
			/// </summary>
			internal static UserProp Create(string ns, string name, string value)
			{
				UserProp res = new UserProp();
				res.m_ns = ns;
				res.m_name = name;
				res.m_value = value;
				return res;
			}
		}
	}
}
