/*
 * Wraps an existing XmlReader so the RDL serializers can read through it while carrying the
 * serialization context and schema set along with the stream. Every XmlReader member it overrides
 * is forwarded unchanged to the inner reader, so position and state live only there. The wrapper
 * adds boolean parsing, line information that falls back to zero when the inner reader has none,
 * and disposal that disposes the inner reader.
 */
using System;
using System.Xml;
using System.Xml.Schema;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// The reader the serializers read RDL through: an <see cref="XmlReader"/> over another reader
	/// that keeps the <see cref="SerializationContext"/> (which knows the report's namespaces) and
	/// the RDL schemas at hand, and gives line positions for error messages.
	/// </summary>
	internal sealed class NamespaceMappingXmlReader : XmlReader, IXmlLineInfo
	{
		private readonly XmlReader _reader;

		public NamespaceMappingXmlReader(XmlReader reader, SerializationContext context, XmlSchema[] schemas = null)
		{
			_reader = reader ?? throw new ArgumentNullException(nameof(reader));
			Manager = context ?? throw new ArgumentNullException(nameof(context));
			// A null schema argument becomes an empty array, so Schemas is never null and callers
			// can enumerate it without a check.
			Schemas = schemas ?? new XmlSchema[0];
		}

		public SerializationContext Manager { get; }

		public XmlSchema[] Schemas { get; }

		/// <summary>Reads the element's text as a boolean; throws FormatException when it is none.</summary>
		public bool ReadBool()
		{
			// Trimming and lowercasing let text such as " True " parse; XmlConvert.ToBoolean then
			// accepts true, false, 1 and 0.
			return XmlConvert.ToBoolean(ReadString().Trim().ToLowerInvariant());
		}

		/// <summary>
		/// When the inner reader does not implement IXmlLineInfo, the position is reported as 0 and
		/// HasLineInfo as false rather than throwing.
		/// </summary>
		public int LineNumber => (_reader as IXmlLineInfo)?.LineNumber ?? 0;

		public int LinePosition => (_reader as IXmlLineInfo)?.LinePosition ?? 0;

		public bool HasLineInfo() => (_reader as IXmlLineInfo)?.HasLineInfo() ?? false;

		public override XmlNodeType NodeType => _reader.NodeType;
		public override string LocalName => _reader.LocalName;
		public override string NamespaceURI => _reader.NamespaceURI;
		public override string Prefix => _reader.Prefix;
		public override string Value => _reader.Value;
		public override int Depth => _reader.Depth;
		public override string BaseURI => _reader.BaseURI;
		public override bool IsEmptyElement => _reader.IsEmptyElement;
		public override int AttributeCount => _reader.AttributeCount;
		public override bool EOF => _reader.EOF;
		public override ReadState ReadState => _reader.ReadState;
		public override XmlNameTable NameTable => _reader.NameTable;
		public override string GetAttribute(string name) => _reader.GetAttribute(name);
		public override string GetAttribute(string name, string namespaceURI) => _reader.GetAttribute(name, namespaceURI);
		public override string GetAttribute(int i) => _reader.GetAttribute(i);
		public override string LookupNamespace(string prefix) => _reader.LookupNamespace(prefix);
		public override bool MoveToAttribute(string name) => _reader.MoveToAttribute(name);
		public override bool MoveToAttribute(string name, string ns) => _reader.MoveToAttribute(name, ns);
		public override bool MoveToElement() => _reader.MoveToElement();
		public override bool MoveToFirstAttribute() => _reader.MoveToFirstAttribute();
		public override bool MoveToNextAttribute() => _reader.MoveToNextAttribute();
		public override bool Read() => _reader.Read();
		public override bool ReadAttributeValue() => _reader.ReadAttributeValue();
		public override void ResolveEntity() => _reader.ResolveEntity();

		protected override void Dispose(bool disposing)
		{
			// Only an explicit dispose releases the inner reader, which this wrapper therefore
			// owns; the base class is disposed in either case.
			if (disposing)
				_reader.Dispose();
			base.Dispose(disposing);
		}
	}
}
