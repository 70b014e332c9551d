/*
 * Wraps an XmlReader in a decorator that reports through an RdlManager. Each constructor wraps the
 * given reader with XmlReader.Create. The second constructor adds schema validation. Almost every
 * member forwards to that inner reader. The class adds ReadBool, line-info access that falls back
 * to -1 and its own ReadToDescendant. Validation messages go to the manager's log: those that
 * mention the report designer namespace are logged as verbose, and all others as errors.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class ReportXmlReader : XmlReader, IXmlLineInfo
	{
		private RdlManager _manager;
		private XmlReader _xmlReader;

		public ReportXmlReader(XmlReader xmlReader, RdlManager manager)
		{
			if(xmlReader == null)
				throw new ArgumentNullException(nameof(xmlReader));
			if(manager == null)
				throw new ArgumentNullException(nameof(manager));
			this._manager = manager;
			var settings = new XmlReaderSettings();
			// Default settings wrap the reader without validation.
			_xmlReader = Create(xmlReader, settings);
		}

		public ReportXmlReader(XmlReader xmlReader, RdlManager manager,XmlSchema[] schemas)
		{
			if(xmlReader == null)
				throw new ArgumentNullException(nameof(xmlReader));
			if(manager == null)
				throw new ArgumentNullException(nameof(manager));
			if(schemas == null)
				throw new ArgumentNullException("schema");
			// An empty schema array is rejected because validation would have nothing to check
			// against.
			if(schemas.Length < 1)
				throw new ArgumentException("No schema specified.");
			this._manager = manager;
			XmlReaderSettings settings = InitializeValidationSettings(schemas);
			_xmlReader = Create(xmlReader, settings);
		}

		private XmlReaderSettings InitializeValidationSettings(XmlSchema[] schemas)
		{
			var settings = new XmlReaderSettings();
			foreach(var schema in schemas)
				settings.Schemas.Add(schema);
			settings.ValidationType = ValidationType.Schema;
			// With a handler attached, XmlReader reports schema problems through it instead of
			// throwing, so reading continues after invalid content.
			settings.ValidationEventHandler += XmlValidationHandler;
			return settings;
		}

		public bool ReadBool()
		{
			// XmlConvert.ToBoolean accepts only "true", "false", "1" and "0", so lowercasing lets
			// "True" or "TRUE" parse as true; other text such as "yes" throws FormatException.
			return XmlConvert.ToBoolean(ReadString().ToLower());
		}

		private void XmlValidationHandler(object sender, ValidationEventArgs e)
		{
			switch(e.Message)
			{
				// An ordinal substring match; when a message names the designer namespace, it is
				// logged as verbose rather than as an error.
				case string msg when msg.IndexOf("http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", StringComparison.Ordinal) >= 0:
					_manager.RegisterVerbose("Schema Error: " + e.Message);
					break;
				default:
					_manager.RegisterError("Schema Error: " + e.Message);
					break;
			}
		}

		public int LinePosition
		{
			get
			{
				// Returns -1 when the inner reader has no line information.
				if(_xmlReader is IXmlLineInfo)
				{
					return (_xmlReader as IXmlLineInfo).LinePosition;
				}
				return -1;
			}
		}

		public int LineNumber
		{
			get
			{
				if(_xmlReader is IXmlLineInfo)
				{
					return (_xmlReader as IXmlLineInfo).LineNumber;
				}
				return -1;
			}
		}

		public override string GetAttribute(string name)
		{
			return _xmlReader.GetAttribute(name);
		}

		public override string GetAttribute(string name, string namespaceURI)
		{
			return _xmlReader.GetAttribute(name, namespaceURI);
		}

		public override string GetAttribute(int i)
		{
			return _xmlReader.GetAttribute(i);
		}

		public override bool MoveToAttribute(string name)
		{
			return _xmlReader.MoveToAttribute(name);
		}

		public override bool MoveToAttribute(string name, string ns)
		{
			return _xmlReader.MoveToAttribute(name, ns);
		}

		public override bool MoveToFirstAttribute()
		{
			return _xmlReader.MoveToFirstAttribute();
		}

		public override bool MoveToNextAttribute()
		{
			return _xmlReader.MoveToNextAttribute();
		}

		public override bool MoveToElement()
		{
			return _xmlReader.MoveToElement();
		}

		public override bool ReadAttributeValue()
		{
			return _xmlReader.ReadAttributeValue();
		}

		public override bool Read()
		{
			return _xmlReader.Read();
		}

		public override void Close()
		{
			_xmlReader.Close();
		}

		public override string LookupNamespace(string prefix)
		{
			return _xmlReader.LookupNamespace(prefix);
		}

		public override void ResolveEntity()
		{
			_xmlReader.ResolveEntity();
		}

		/// <summary>
		/// Node state properties all read straight from the inner reader.
		/// </summary>
		public override XmlNodeType NodeType => _xmlReader.NodeType;

		public override string LocalName => _xmlReader.LocalName;

		public override string NamespaceURI => _xmlReader.NamespaceURI;

		public override string Prefix => _xmlReader.Prefix;

		public override bool HasValue => _xmlReader.HasValue;

		public override string Value => _xmlReader.Value;

		public override int Depth => _xmlReader.Depth;

		public override string BaseURI => _xmlReader.BaseURI;

		public override bool IsEmptyElement => _xmlReader.IsEmptyElement;

		public override int AttributeCount => _xmlReader.AttributeCount;

		public override bool EOF => _xmlReader.EOF;

		public override ReadState ReadState => _xmlReader.ReadState;

		public override XmlNameTable NameTable => _xmlReader.NameTable;

		public bool HasLineInfo()
		{
			// False when the inner reader lacks IXmlLineInfo or reports no line info.
			return (_xmlReader is IXmlLineInfo && (_xmlReader as IXmlLineInfo).HasLineInfo());
		}

		/// <summary>
		/// Advances the XmlReader to the next descendant element with the specified name.
		/// </summary>
		/// <param name="name">String containing the name to read.</param>
		/// <returns>true if a matching descendant element is found. Otherwise, it returns false and the XmlReader is left positioned on the end element tag of the current node.</returns>
		public bool ReadToDescendant(string name)
		{
			// Declared without override, so this hides XmlReader.ReadToDescendant: calls through
			// an XmlReader reference run the base version. It compares the qualified Name, so a
			// prefixed element must be asked for with its prefix, for example "rd:Item".
			XmlNodeType initialNodeType = _xmlReader.NodeType;
			// An empty element has no descendants to search.
			if(initialNodeType != XmlNodeType.Element || IsEmptyElement)
				return false;
			int initialDepth = _xmlReader.Depth;
			// The loop stops at the first node not deeper than the start. For example, starting on
			// <A> at depth 0, a child <B> at depth 1 matches "B", and </A> at depth 0 ends the
			// search.
			while(_xmlReader.Read() && _xmlReader.Depth > initialDepth)
			{
				if(_xmlReader.NodeType == XmlNodeType.Element && name == _xmlReader.Name)
					return true;
			}
			return false;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// Disposing also closes the inner reader.
				if(_xmlReader != null)
					_xmlReader.Close();
				GC.SuppressFinalize(this);
			}
		}
	}
}
