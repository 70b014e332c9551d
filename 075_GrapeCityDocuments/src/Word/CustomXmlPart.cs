using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents a custom XML part associated with a document.
	/// </summary>
	public class CustomXmlPart : IEquatable<CustomXmlPart>
	{
		string _generatedId;
		string _id;
		bool _builtin;
		readonly List<string> _schemas = new List<string>();
		XmlDocument _xmlDocument;
		string _contentType = "application/xml";
		string _explicitId, _explicitContentType;
		int _order;

		internal CustomXmlPart()
		{
		}

		/// <summary>
		/// Deep-copies the XML and the schema list so the copy can change without affecting the
		/// source; order, explicit id and explicit content type are not copied.
		/// </summary>
		internal CustomXmlPart(CustomXmlPart other)
		{
			Id = other.Id;
			BuiltIn = other.BuiltIn;
			ContentType = other.ContentType;
			XmlDocument = other.XmlDocument.CloneNode(true) as System.Xml.XmlDocument;
			_schemas = other.Schemas.ToList();
		}

		/// <summary>
		/// Gets or sets the unique identifier for the XML part.
		/// </summary>
		public string Id
		{
			get => _id;
			internal set => _id = value;
		}

		/// <summary>
		/// Gets a value that shows whether the custom XML part is associated with a built-in document property.
		/// </summary>
		public bool BuiltIn
		{
			get => _builtin;
			internal set => _builtin = value;
		}

		/// <summary>
		/// Gets or sets the MIME content type of the custom XML part.
		/// </summary>
		/// <remarks>The default value is “application/xml”</remarks>
		public string ContentType
		{
			get => _contentType;
			internal set => _contentType = value;
		}

		/// <summary>
		/// Gets the custom XML part.
		/// </summary>
		public XmlDocument XmlDocument
		{
			get => _xmlDocument;
			internal set => _xmlDocument = value;
		}

		/// <summary>
		/// Gets the schemas associated with the XML part.
		/// </summary>
		public List<string> Schemas => _schemas;

		// must not have documentation
		public bool Equals(CustomXmlPart right)
		{
			if (right == null)
				return false;
			if (this == right)
				return true;
			if (ContentType != right.ContentType)
				return false;
			if (!this.Schemas.OrderBy(a => a).SequenceEqual(right.Schemas.OrderBy(a => a)))
				return false;
			if (!XmlDocument.OuterXml.Equals(right.XmlDocument.OuterXml))
				return false;
			return true;
		}

		// must not have documentation
		public override bool Equals(object obj)
		{
			return Equals(obj as CustomXmlPart);
		}

		// must not have documentation
		public override int GetHashCode()
		{
			// ContentType and the sorted schema list take part in the hash by content; the XmlDocument
			// term hashes only its type name, not its contents.
			return ContentType.GetHashCode() ^ string.Join("\n", Schemas.OrderBy(a => a)).GetHashCode() ^ XmlDocument.ToString().GetHashCode();
		}

		// must not have documentaion
		internal string ExplicitId
		{
			get => _explicitId;
			set => _explicitId = value;
		}

		// must not have documentation
		internal string ExplicitContentType
		{
			get { return _explicitContentType; }
			set { _explicitContentType = value; }
		}

		// must not have documentation
		internal string GeneratedId
		{
			// Computed once and cached: the explicit id if set, otherwise a new GUID, so later
			// calls return the same value.
			get { if (_generatedId == null) _generatedId = ExplicitId ?? Guid.NewGuid().ToString(); return _generatedId; }
		}

		// must not have documentation
		internal int Order
		{
			get { return _order; }
			set { _order = value; }
		}
	}
}
