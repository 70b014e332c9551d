using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using C1.Win.C1Themes.Utils;

namespace C1.Win.C1Themes.Serialization
{
	/// <summary>
	/// Serializer base class.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class Serializer
	{
		public const string c_NameAttrName = "Name";
		public const string c_DocVersionAttrName = "DocVersion";
		/// <summary>
		/// Full name of ISerializable, set in the static constructor; ReadObject(Type) uses it to
		/// tell serializable types from simple values.
		/// </summary>
		static string c_SerializableTypeName;

		static readonly C1ThemeVersion s_DefaultDocVersion;

		internal const string WarningsCategory = "Warnings";
		internal const string BackgroundConversionCategory = "Background convertion";

		private const string c_TypeAttrName = "Type";
		private const string c_NullAttrName = "Null";

		static Serializer()
		{
			// Doc version used when the root element has no DocVersion attribute, and the fallback
			// passed to C1ThemeVersion.Parse.
			s_DefaultDocVersion = new C1ThemeVersion("0.0", "0.0.0.0");
			c_SerializableTypeName = typeof(ISerializable).Namespace + "." + typeof(ISerializable).Name;
		}

		protected Serializer()
		{
		}

		#region Helping classes

		/// <summary>
		/// Records the element the reader is on when created; on Dispose it skips forward to that
		/// element's end tag, so a reader that consumed only part of an element still leaves the
		/// reader at its end. If the reader is not on an element, Depth is -1 and Dispose does
		/// nothing.
		/// </summary>
		struct ElementScope : IDisposable
		{
			public Serializer Owner;
			public int Depth;
			public string ElementName;

			public ElementScope(Serializer ser)
			{
				Owner = ser;
				if (Owner.Reader.NodeType == XmlNodeType.Element)
				{
					Depth = Owner.Reader.Depth;
					ElementName = Owner.Reader.Name;
				}
				else
				{
					Depth = -1;
					ElementName = null;
				}
			}

			void IDisposable.Dispose()
			{
				if (Depth != -1 && ElementName != null && Owner != null)
					Owner.SkipToEndElement(ElementName, Depth);
			}
		}

		/// <summary>
		/// A reference read during loading whose target may not exist yet; it is kept until
		/// ResolveReferences runs after the whole document is read.
		/// </summary>
		class PendingReference
		{
			public string RefPath;
			public SetReferenceDelegate SetReference;

			public PendingReference(string refPath, SetReferenceDelegate setReferenceDelegate)
			{
				RefPath = refPath;
				SetReference = setReferenceDelegate;
			}
		}

		#endregion

		#region Member variables

		Dictionary<string, string> m_currentNodeAttrs = new Dictionary<string, string>();
		List<PendingReference> m_refs = new List<PendingReference>();
		SerializerLog m_log = new SerializerLog();

		C1ThemeVersion m_docVersion;

		bool m_isCurrentElementEmpty;
		string m_name;
		int m_depth;

		string m_type;
		string m_constName;
		bool m_isNull;

		string m_valueString;

		ISerializable m_ser;
		XmlReader m_reader;
		XmlWriter m_writer;

		ResolveReferenceDelegate m_ResolveReference;

		#endregion

		protected abstract string GetReferencePath(object refValue);
		protected abstract object GetReferenceValue(string refPath);

		#region Private methods

		ElementScope AutoElementDispose()
		{
			return new ElementScope(this);
		}

		/// <summary>
		/// Splits the current node's attributes into the reserved ones (Null, Type, Name,
		/// DocVersion) and everything else, which goes to m_currentNodeAttrs. The reserved fields
		/// are reset first, so a node without them never inherits values from the previous node.
		/// </summary>
		void ReadNodeAttributes(bool sameDepth)
		{
			m_currentNodeAttrs.Clear();
			m_constName = null;
			m_type = null;
			m_isNull = false;

			if (!m_reader.MoveToFirstAttribute())
				return;

			do
			{
				switch (m_reader.Name)
				{
					case c_NullAttrName:
						// Matched case-insensitively, so "True" and "TRUE" also mark the element
						// as null; any other value means not null.
						m_isNull = string.Compare(m_reader.Value, "true", true) == 0;
						break;
					case c_TypeAttrName:
						m_type = m_reader.Value;
						break;
					case c_NameAttrName:
						m_constName = m_reader.Value;
						break;
					case c_DocVersionAttrName:
						{
							// DocVersion is taken only from the root (sameDepth false, called from
							// Read); on nested nodes it is ignored, so the version stays fixed for
							// the whole document.
							if (!sameDepth)
								m_docVersion = C1ThemeVersion.Parse(m_reader.Value, false, GetDefDocVersion());
						}
						break;
					default:
						// Add throws on a duplicate key, but XmlReader already rejects duplicate
						// attribute names, so each name appears at most once.
						m_currentNodeAttrs.Add(m_reader.Name, m_reader.Value);
						break;
				}
			} while (m_reader.MoveToNextAttribute());
		}

		/// <summary>
		/// Advances one node and caches its emptiness, name, depth and attributes. The cache is
		/// refreshed even when Read returns false at end of input, and then holds the reader's
		/// final state.
		/// </summary>
		bool ReadNode()
		{
			bool read = m_reader.Read();

			// Stored because MoveToFirstAttribute in ReadNodeAttributes moves the reader onto an
			// attribute, where IsEmptyElement no longer describes the element.
			m_isCurrentElementEmpty = m_reader.IsEmptyElement;
			m_name = m_reader.Name;
			m_depth = m_reader.Depth;
			ReadNodeAttributes(true);

			return read;
		}

		/// <summary>
		/// Ordinary attributes are fed to ReadProp first, each exposed through m_valueString so
		/// ReadString returns the attribute value without moving the reader. Child nodes come next,
		/// up to the parent's end tag, and AfterDeserialization runs last.
		/// </summary>
		void Deserialize(ISerializable obj)
		{
			obj.Reset();

			try
			{
				foreach (KeyValuePair<string, string> p in m_currentNodeAttrs)
				{
					m_valueString = p.Value;
					obj.ReadProp(this, p.Key, null, null);
				}
			}
			finally
			{
				// Cleared in finally so that a failing ReadProp never leaves a stale value that
				// later ReadString calls would return instead of reading XML.
				m_valueString = null;
			}

			// An empty element has no end tag; reading on would consume the parent's next sibling.
			if (!m_isCurrentElementEmpty)
			{
				while (ReadNode())
				{
					if (m_reader.NodeType == XmlNodeType.EndElement)
						break;
					// Skip comments and white spaces
					if (m_reader.NodeType == XmlNodeType.Whitespace ||
						m_reader.NodeType == XmlNodeType.Comment)
						continue;
					// read properties
					if (m_reader.NodeType == XmlNodeType.Element || m_reader.NodeType == XmlNodeType.Attribute)
						obj.ReadProp(this, m_name, GetTypeByTypeName(m_type), m_constName);
					else if (m_reader.NodeType == XmlNodeType.Text)
					{
						// Text directly inside an object element is allowed only when the object
						// can parse itself from a string.
						ISerializableAsString sas = obj as ISerializableAsString;
						if (sas != null)
							sas.FromString(this, m_reader.Value);
						else
							throw new SerializerException(m_reader);
					}
					else
						throw new SerializerException(m_reader);
				}
			}

			obj.AfterDeserialization(this);
		}

		/// <summary>
		/// Fallback for types with no dedicated reader: uses the type's TypeConverter with the
		/// invariant culture. Empty or missing text gives null, not a converted default.
		/// </summary>
		object ReadString(Type t)
		{
			string s = ReadString();
			if (string.IsNullOrEmpty(s))
				return null;

			TypeConverter tc = TypeDescriptor.GetConverter(t);
			if (tc == null || !tc.CanConvertFrom(typeof(string)))
				throw new SerializerException(string.Format(Strings.InvalidString, s, t), m_reader);
			return tc.ConvertFrom(null, CultureInfo.InvariantCulture, s);
		}

		void WriteObject(string name, object value, bool writeType, C1ThemeVersion docVersion)
		{
			// A null value is written as an element with Null="true", and ReadObject(Type) turns
			// it back into null. A name is required because the type cannot be inferred from null.
			if (value == null)
			{
				if (string.IsNullOrEmpty(name))
					throw new InvalidOperationException();
				m_writer.WriteStartElement(name);
				if (docVersion != null)
					m_writer.WriteAttributeString(c_DocVersionAttrName, docVersion.ToString());
				m_writer.WriteAttributeString(c_NullAttrName, "true");
				m_writer.WriteEndElement();
				return;
			}

			Type type = value.GetType();
			string sType = GetTypeNameByType(type);
			// Without a name, the element is named after the type, so on reading
			// GetTypeByTypeName(m_name) can rebuild it without a Type attribute.
			if (string.IsNullOrEmpty(name))
				m_writer.WriteStartElement(sType);
			else
			{
				m_writer.WriteStartElement(name);
				if (writeType)
					m_writer.WriteAttributeString(c_TypeAttrName, sType);
			}
			if (docVersion != null)
				m_writer.WriteAttributeString(c_DocVersionAttrName, docVersion.ToString());

			INamedSerializable inamed = value as INamedSerializable;
			if (inamed != null)
				m_writer.WriteAttributeString(c_NameAttrName, inamed.Name);

			ISerializable isp = value as ISerializable;
			if (isp != null)
			{
				// A string form is written as element text when ToString returns non-null; null
				// means the object needs child elements, so Write is used instead.
				ISerializableAsString sas = isp as ISerializableAsString;
				if (sas != null)
				{
					string str = sas.ToString(this);
					if (str != null)
						m_writer.WriteString(str);
					else
						isp.Write(this);
				}
				else
					isp.Write(this);
			}
			else
			{
				string s = null;
				if (type == typeof(int))
					s = ToString((int)value);
				else if (type == typeof(double))
					s = ToString((double)value);
				else if (type == typeof(string))
					s = (string)value;
				else if (type == typeof(bool))
					s = ToString((bool)value);
				else if (type.IsEnum)
					s = value.ToString();
				else if (type == typeof(Blend))
					s = ToString((Blend)value);
				else if (type == typeof(ColorBlend))
					s = ToString((ColorBlend)value);
				else if (type == typeof(Point))
					s = ToString((Point)value);
				else if (typeof(Image).IsAssignableFrom(type))
					s = ToString((Image)value);
				else
					s = ToString(value);

				m_writer.WriteString(s);
			}

			m_writer.WriteEndElement();	// <Name>
		}
		#endregion

		/// <summary>
		/// Returns null here, so CreateObject, GetTypeNameByType and GetTypeByTypeName throw
		/// NullReferenceException unless a derived class overrides this.
		/// </summary>
		public virtual TypeInfoTable TypeInfoTable
		{
			get
			{
				return null;
			}
		}

		protected virtual C1ThemeVersion GetDefDocVersion()
		{
			return s_DefaultDocVersion;
		}

		/// <summary>
		/// Called before reading root node to validate the document version.
		/// </summary>
		protected virtual void CheckDocVersion()
		{
		}

		/// <summary>
		/// Runs after the whole tree is read, so paths can point to objects that appear later in
		/// the document. References are set in the order they were added.
		/// </summary>
		protected virtual void ResolveReferences()
		{
			foreach (PendingReference r in m_refs)
			{
				object value = GetReferenceValue(r.RefPath);
				r.SetReference(this, value);
			}
		}

		/// <summary>
		/// Create object instance of the type.
		/// Uses <see cref="TypeInfoTable.GetCreateDelegate"/> to get type factory delegate;
		/// if there is no factory delegate, it calls Activator.CreateInstance().
		/// </summary>
		/// <param name="type">Type derived from ISerializable</param>
		/// <returns>Created object</returns>
		public object CreateObject(Type type)
		{
			// A registered factory delegate takes precedence; otherwise the type needs a public
			// parameterless constructor.
			Utils.CreateObjectDelegate d = TypeInfoTable.GetCreateDelegate(type);
			if (d != null)
				return d();
			return Activator.CreateInstance(type);
		}

		/// <summary>
		/// Generic version of getting type string name.
		/// </summary>
		/// <param name="type">Type</param>
		/// <returns></returns>
		public string GetTypeNameByType(Type type)
		{
			if (!type.IsGenericType)
				return TypeInfoTable.GetTypeNameByType(type);

			StringBuilder sb = new StringBuilder(TypeInfoTable.GetTypeNameByType(type.GetGenericTypeDefinition()));
			foreach (Type t in type.GetGenericArguments())
			{
				sb.Append('-');
				sb.Append(TypeInfoTable.GetTypeNameByType(t));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Generic version of getting type by name.
		/// </summary>
		/// <param name="typeName">Type string name</param>
		/// <returns></returns>
		public virtual Type GetTypeByTypeName(string typeName)
		{
			if (string.IsNullOrEmpty(typeName))
				return null;

			// Nested generic arguments are not supported: the arguments are split flatly on '-',
			// and each must be a non-generic name known to the table. Any unknown part gives null,
			// not an exception.
			int i = typeName.IndexOf('-');
			if (i < 0)
				return TypeInfoTable.GetTypeByTypeName(typeName);

			Type t = TypeInfoTable.GetTypeByTypeName(typeName.Substring(0, i));
			if (t == null || !t.IsGenericType)
				return null;

			string[] typeNames = typeName.Substring(i + 1).Split('-');
			Type[] typeArgs = new Type[typeNames.Length];
			for (int k = 0; k < typeNames.Length; k++)
			{
				typeArgs[k] = TypeInfoTable.GetTypeByTypeName(typeNames[k]);
				if (typeArgs[k] == null)
					return null;
			}
			return t.MakeGenericType(typeArgs);
		}

		/// <summary>
		/// Reads node content as string.
		/// </summary>
		/// <returns></returns>
		public string ReadString()
		{
			if (m_valueString != null)
				return m_valueString;

			if (m_reader.NodeType == XmlNodeType.Attribute)
			{
				// For an attribute, m_isCurrentElementEmpty refers to the owning element, which
				// was cached before the reader moved onto attributes.
				if (m_isCurrentElementEmpty) // attribute without value.
					return null;

				if (!ReadNode())
					throw new SerializerException(m_reader);
			}
			else if (m_reader.NodeType == XmlNodeType.Element)
			{
				if (m_reader.IsEmptyElement)
					return string.Empty;

				if (!ReadNode())
					throw new SerializerException(m_reader);
			}
			else
				throw new SerializerException(m_reader);
			
			if (m_reader.NodeType != XmlNodeType.Text)
				throw new SerializerException(m_reader);

			string s = m_reader.Value;

			if (!ReadNode())
				throw new SerializerException(m_reader);

			if (m_reader.NodeType != XmlNodeType.EndElement)
				throw new SerializerException(m_reader);

			return s;
		}

		private bool IsNodeType(XmlNodeType[] xntArray, XmlNodeType xnt)
		{
			foreach (XmlNodeType n in xntArray)
			{
				if (n == xnt) return true;
			}

			return false;
		}

		private XmlNodeType ReadNodeOrText(params XmlNodeType[] typesToStopAt)
		{
			do
				if (!ReadNode())
					throw new SerializerException(m_reader);
			while (!IsNodeType(typesToStopAt, m_reader.NodeType));

			return m_reader.NodeType;

		}

		/// <summary>
		/// Reads node content as sequence of strings.
		/// </summary>
		/// <returns></returns>
		public List<string> ReadStrings()
		{
			if (m_valueString != null)
				throw new SerializerException(m_reader);

			if (m_isCurrentElementEmpty) // item without value.
				return null;

			// The first call moves past the opening element; reaching EndElement straight away
			// means there are no items.
			if (ReadNodeOrText(XmlNodeType.Element, XmlNodeType.EndElement) == XmlNodeType.EndElement)
				return null;

			List<string> list = new List<string>();
			do
			{
				if (m_isCurrentElementEmpty)
				{
					list.Add(string.Empty);
				}
				else if (ReadNodeOrText(XmlNodeType.Text, XmlNodeType.EndElement) == XmlNodeType.EndElement)
				{
					list.Add(string.Empty);
				}
				else
				{
					list.Add(m_reader.Value);
					// Moves onto the item's end tag, so the loop condition looks for the next item
					// or the parent's end tag.
					ReadNodeOrText(XmlNodeType.EndElement); // read end of item
				}
			}
			while (ReadNodeOrText(XmlNodeType.Element, XmlNodeType.EndElement) != XmlNodeType.EndElement);

			return list;
		}

		/// <summary>
		/// Reads Blend value
		/// </summary>
		/// <returns></returns>
		public Blend ReadBlend()
		{
			string s = ReadString();
			Blend v;
			if (!Utils.Utils.TryBlendFromString(s, out v))
				throw new SerializerException(string.Format(Strings.InvalidString, s, typeof(Blend)), m_reader);
			return v;
		}

		/// <summary>
		/// Reads ColorBlend value.
		/// </summary>
		/// <returns></returns>
		public ColorBlend ReadColorBlend()
		{
			string s = ReadString();
			ColorBlend v;
			if (!Utils.Utils.TryColorBlendFromString(s, out v))
				throw new SerializerException(string.Format(Strings.InvalidString, s, typeof(ColorBlend)), m_reader);
			return v;
		}

		/// <summary>
		/// Reads Point value
		/// </summary>
		/// <returns></returns>
		public Point ReadPoint()
		{
			string s = ReadString();
			Point v;
			if (!Utils.Utils.TryPointFromString(s, out v))
				throw new SerializerException(string.Format(Strings.InvalidString, s, typeof(Point)), m_reader);
			return v;
		}

		/// <summary>
		/// Reads Padding value
		/// </summary>
		/// <returns></returns>
		public System.Windows.Forms.Padding ReadPadding()
		{
			string s = ReadString();
			System.Windows.Forms.Padding v;
			if (!Utils.Utils.TryPaddingFromString(s, out v))
				throw new SerializerException(string.Format(Strings.InvalidString, s, typeof(System.Windows.Forms.Padding)), m_reader);
			return v;
		}

		/// <summary>
		/// Read font value
		/// </summary>
		/// <returns></returns>
		public ThemeFont ReadFont()
		{
			string s = ReadString();
			ThemeFont v;
			if (!ThemeFont.TryParse(s, out v))
				throw new SerializerException(string.Format(Strings.InvalidString, s, typeof(ThemeFont)), m_reader);
			return v;
		}


		/// <summary>
		/// Read image from base64 encoded content.
		/// </summary>
		/// <returns></returns>
		public Image ReadImage()
		{
			string s = ReadString();
			if (string.IsNullOrEmpty(s))
				return null;

			return Utils.Utils.LoadImageFromMemory(Convert.FromBase64String(s));
		}

		/// <summary>
		/// Read icon from base64 encoded content.
		/// </summary>
		/// <returns></returns>
		public Icon ReadIcon()
		{
			string s = ReadString();
			if (string.IsNullOrEmpty(s))
				return null;

			return Utils.Utils.LoadIconFromMemory(Convert.FromBase64String(s));
		}

		/// <summary>
		/// Reads double value.
		/// </summary>
		/// <returns></returns>
		public double ReadDouble()
		{
			string s = ReadString();
			double v;
			// NumberStyles.Any also accepts thousands separators, currency symbols and
			// parentheses, within the invariant culture.
			if (!double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out v))
				throw new SerializerException(string.Format(Strings.InvalidString, s, typeof(double)), m_reader);
			return v;
		}

		/// <summary>
		/// Reads float value.
		/// </summary>
		/// <returns></returns>
		public float ReadFloat()
		{
			string s = ReadString();
			float v;
			if (!float.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out v))
				throw new SerializerException(string.Format(Strings.InvalidString, s, typeof(float)), m_reader);
			return v;
		}

		/// <summary>
		/// Reads int value.
		/// </summary>
		/// <returns></returns>
		public int ReadInt()
		{
			string s = ReadString();
			int v;
			if (!int.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out v))
				throw new SerializerException(string.Format(Strings.InvalidString, s, typeof(int)), m_reader);
			return v;
		}

		/// <summary>
		/// Reads bool value.
		/// </summary>
		/// <returns></returns>
		public bool ReadBool()
		{
			string s = ReadString();
			bool v;
			if (!Utils.Utils.TryBoolFromString(s, out v))
				throw new SerializerException(string.Format(Strings.InvalidString, s, typeof(bool)), m_reader);
			return v;
		}

		/// <summary>
		/// Reads color
		/// </summary>
		/// <returns></returns>
		public Color ReadColor()
		{
			return Utils.Utils.ColorFromString(ReadString());
		}

		/// <summary>
		/// Reads enum value
		/// </summary>
		/// <param name="enumType"></param>
		/// <returns></returns>
		public object ReadEnum(Type enumType)
		{
			string s = ReadString();
            try
			{
				return Enum.Parse(enumType, s);
			}
            catch
			{
				throw new SerializerException(string.Format(Strings.InvalidString, s, enumType), m_reader);
			}
		}

		/// <summary>
		/// Reads array of enums
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public T[] ReadEnumArray<T>()
		{
			// Reads the comma-separated form written by WriteEnumArrayProp; empty text gives null,
			// not an empty array.
			string s = ReadString();
			if (string.IsNullOrEmpty(s))
				return null;

			// Items are not trimmed. Enum.Parse skips leading and trailing whitespace, so "A, B"
			// also parses.
			string[] strs = s.Split(',');
			var v = new T[strs.Length];
			for (int i = 0; i < strs.Length; i++)
			{
                try
                {
                    v[i] = (T)Enum.Parse(typeof(T), strs[i]);
                }
                catch
                {
					throw new SerializerException(string.Format(Strings.InvalidString, strs[i], typeof(T)), m_reader);
				}
			}
			return v;
		}

		/// <summary>
		/// Reads type
		/// </summary>
		/// <returns></returns>
		public Type ReadType()
		{
			string s = ReadString();
			Type t = GetTypeByTypeName(s);
			if (t == null)
				throw new SerializerException(string.Format(Strings.InvalidType, s), m_reader);
			return t;
		}

		/// <summary>
		/// Adds reference in reference pool.
		/// </summary>
		/// <param name="refPath">Value of refernce in the reference pool</param>
		/// <param name="setReferenceDelegate">Delegate to set reference. 
		/// In this delegate (parameters of which are setter object and reference object) the setter object 
		/// must be casted to specific type (referer type), and reference property must be set by recieved reference value.</param>
		public void AddRef(string refPath, SetReferenceDelegate setReferenceDelegate)
		{
			m_refs.Add(new PendingReference(refPath, setReferenceDelegate));
		}

		/// <summary>
		/// Reads reference value and delegate, which must be attach the reference to specific reference property.
		/// </summary>
		/// <param name="setReferenceDelegate"></param>
		public void ReadRef(SetReferenceDelegate setReferenceDelegate)
		{
			string s = ReadString();
			AddRef(s, setReferenceDelegate);
		}

		/// <summary>
		/// Reads object properties.
		/// </summary>
		/// <param name="obj">Serializable instance</param>
		public void ReadObject(ISerializable obj)
		{
			if (m_valueString != null)
			{
				// Inside an attribute value, only objects with a string form can be read; there
				// are no child elements to deserialize.
				ISerializableAsString sas = obj as ISerializableAsString;
				if (sas != null)
					sas.FromString(this, m_valueString);
				else
					throw new SerializerException(m_reader);
			}
			else
			{
				// The scope puts the reader on the element's end tag even if Deserialize stops
				// early.
				using (AutoElementDispose())
					Deserialize(obj);
			}
		}

		/// <summary>
		/// Reads object of declared type.
		/// </summary>
		/// <param name="objType">Declared type, if <b>null</b> type name from current reader node.</param>
		/// <returns></returns>
		public object ReadObject(Type objType)
		{
			using (AutoElementDispose())
			{
				if (m_reader.NodeType != XmlNodeType.Element && m_reader.NodeType != XmlNodeType.Attribute)
					throw new SerializerException(m_reader);

				if (m_isNull)
				{
					// Leaves the reader at the end of the null element, so the caller continues
					// from the next sibling.
					this.SkipCurrentElement();
					return null;
				}

				Type t;
				// Type is chosen in this order: the Type attribute, then the declared type, then
				// the element name.
				if (string.IsNullOrEmpty(m_type))
				{
					if (objType != null)
						t = objType;
					else
					{
						t = GetTypeByTypeName(m_name);
						if (t == null)
							throw new SerializerException(string.Format(DesignStrings.Utils.TypeNotFound, m_name), m_reader);
					}
				}
				else
				{
					t = GetTypeByTypeName(m_type);
					if (t == null)
						throw new SerializerException(string.Format(DesignStrings.Utils.TypeNotFound, m_type), m_reader);
				}

				// Interfaces are found by their full name, so a different interface with the same
				// namespace and name would match as well.
				if (t.GetInterface(c_SerializableTypeName, false) != null)
				{
					ISerializable obj = CreateObject(t) as ISerializable;
					if (obj == null)
						return null;

					// The first object created becomes the root Obj, unless Read(ISerializable,
					// ...) has already set it.
					if (m_ser == null)
						m_ser = obj;

					if (m_constName != null)
					{
						INamedSerializable inamed = obj as INamedSerializable;
						if (inamed != null)
							inamed.Name = m_constName;
					}

					Deserialize(obj);

					return obj;
				}

				if (t == typeof(int))
					return ReadInt();
				if (t == typeof(double))
					return ReadDouble();
				if (t == typeof(string))
					return ReadString();
				if (t == typeof(bool))
					return ReadBool();
				if (t.IsEnum)
					return ReadEnum(t);
				if (t == typeof(Blend))
					return ReadBlend();
				if (t == typeof(ColorBlend))
					return ReadColorBlend();
				if (t == typeof(Point))
					return ReadPoint();
				if (typeof(Image).IsAssignableFrom(t))
					return ReadImage();

				return ReadString(t);
			}
		}

		/// <summary>
		/// Reads object from current node.
		/// </summary>
		/// <returns></returns>
		public object ReadObject()
		{
			return ReadObject((Type)null);
		}

		/// <summary>
		/// Read object.
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		public object Read(XmlReader reader)
		{
			// Clears state from any earlier run, including m_ser, so ReadObject sets the new root.
			m_ser = null;
			m_reader = reader;
			m_refs.Clear();
			m_log.Clear();

			// Skips the XML declaration, comments and whitespace to reach the root element.
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
				throw new SerializerException(m_reader);

			// Reset before ReadNodeAttributes, which replaces it only if the root has a DocVersion
			// attribute.
			m_docVersion = GetDefDocVersion();
			m_isCurrentElementEmpty = reader.IsEmptyElement;
			m_name = reader.Name;
			m_depth = reader.Depth;
			ReadNodeAttributes(false);

			// Called once the root's attributes, including DocVersion, are known and before any
			// content is read.
			CheckDocVersion();

			object obj = ReadObject();
			ResolveReferences();
			return obj;
		}

		/// <summary>
		/// Read object from stream.
		/// </summary>
		/// <param name="stream"></param>
		/// <returns></returns>
		public object Read(Stream stream)
		{
			XmlTextReader reader = new XmlTextReader(stream);
			// Turns off external resource resolution, so DTDs and external entities are not
			// fetched while reading.
			reader.XmlResolver = null;
			return Read(reader);
		}

		/// <summary>
		/// Read object from stream.
		/// </summary>
		/// <param name="obj">Serializable instance</param>
		/// <param name="reader"></param>
		public void Read(ISerializable obj, XmlReader reader)
		{
			m_ser = obj;
			m_reader = reader;
			m_refs.Clear();
			m_log.Clear();

			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
				throw new SerializerException(m_reader);

			m_docVersion = GetDefDocVersion();
			m_isCurrentElementEmpty = reader.IsEmptyElement;
			m_name = reader.Name;
			m_depth = reader.Depth;
			ReadNodeAttributes(false);

			CheckDocVersion();

			// A Name attribute on the root is applied to the given instance, as ReadObject does
			// for objects it creates.
			if (m_constName != null)
			{
				INamedSerializable inamed = obj as INamedSerializable;
				if (inamed != null)
					inamed.Name = m_constName;
			}

			ReadObject(m_ser);
			ResolveReferences();
		}

		/// <summary>
		/// Read object from stream.
		/// </summary>
		/// <param name="obj">Serializable instance</param>
		/// <param name="stream"></param>
		public void Read(ISerializable obj, Stream stream)
		{
			XmlTextReader reader = new XmlTextReader(stream);
			reader.XmlResolver = null;
			Read(obj, reader);
		}

		/// <summary>
		/// Read object from file.
		/// </summary>
		/// <param name="obj">Serializable instance</param>
		/// <param name="fileName"></param>
		public void Read(ISerializable obj, string fileName)
		{
			using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
				Read(obj, fs);
		}

		#region String conversions

		string ToString(Blend value)
		{
			return Utils.Utils.BlendToString(value);
		}
		string ToString(ColorBlend value)
		{
			return Utils.Utils.ColorBlendToString(value);
		}
		string ToString(Point value)
		{
			return Utils.Utils.PointToString(value);
		}
		string ToString(bool value)
		{
			return Utils.Utils.BoolToString(value);
		}
		string ToString(int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}
		string ToString(double value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}
		string ToString(float value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}
		string ToString(Color value)
		{
			return Utils.Utils.ColorToString(value);
		}
		string ToString(Image img)
		{
			if (img == null)
				return null;

			byte[] b = Utils.Utils.SaveImageToMemory(img);
			if (b == null)
				throw new SerializerException(string.Format(Strings.CanNotWriteImageToStream, img.GetType().Name), m_reader);
			return Convert.ToBase64String(b);
		}
		string ToString(Icon icon)
		{
			if (icon == null)
				return null;

			byte[] b = Utils.Utils.SaveIconToMemory(icon);
			if (b == null)
				throw new SerializerException(string.Format(Strings.CanNotWriteIconToStream, icon.GetType().Name), m_reader);
			return Convert.ToBase64String(b);
		}
		string ToString(object obj)
		{
			Type type = obj.GetType();
			TypeConverter typeConv = TypeDescriptor.GetConverter(type);
			if (typeConv == null || !typeConv.CanConvertTo(typeof(string)))
				throw new SerializerException(string.Format(Strings.CanNotConvertToString, type), m_reader);
			string s = typeConv.ConvertTo(null, CultureInfo.InvariantCulture, obj, typeof(string)) as string;
			if (string.IsNullOrEmpty(s))
				throw new SerializerException(string.Format(Strings.CanNotConvertToString, type), m_reader);
			return s;
		}

		#endregion
		#region Write methods

		/// <summary>
		/// Write string properties, as element sequence inner element "item".
		/// </summary>
		/// <param name="propName"></param>
		/// <param name="value"></param>
		public void WriteStringsProp(string propName, IEnumerable<string> value)
		{
			// Writes an empty element, which ReadStrings reads back as null.
			if (value == null)
			{
				m_writer.WriteElementString(propName, null);
				return;
			}

			m_writer.WriteStartElement(propName);
			// This counter is never read; items are written without indexes.
			int i = 1;
			foreach (string s in value)
			{
				m_writer.WriteElementString("Item", s);
				i++;
			}
			m_writer.WriteEndElement();
		}

		/// <summary>
		/// Writes string value.
		/// </summary>
		/// <param name="propName"></param>
		/// <param name="value"></param>
		public void WriteStringProp(string propName, string value)
		{
			m_writer.WriteElementString(propName, value);
		}

		/// <summary>
		/// Wtites blend value.
		/// </summary>
		/// <param name="propName"></param>
		/// <param name="value"></param>
		public void WriteBlendProp(string propName, Blend value)
		{
			m_writer.WriteElementString(propName, ToString(value));
		}

		/// <summary>
		/// Writes ColorBlend value.
		/// </summary>
		/// <param name="propName"></param>
		/// <param name="value"></param>
		public void WriteColorBlendProp(string propName, ColorBlend value)
		{
			m_writer.WriteElementString(propName, ToString(value));
		}

		/// <summary>
		/// Writes point value.
		/// </summary>
		/// <param name="propName"></param>
		/// <param name="value"></param>
		public void WritePointProp(string propName, Point value)
		{
			m_writer.WriteElementString(propName, ToString(value));
		}

		/// <summary>
		/// Writes padding value.
		/// </summary>
		/// <param name="propName"></param>
		/// <param name="value"></param>
		public void WritePaddingProp(string propName, System.Windows.Forms.Padding value)
		{
			m_writer.WriteElementString(propName, Utils.Utils.PaddingToString(value));
		}

		/// <summary>
		/// Writes font value.
		/// </summary>
		/// <param name="propName"></param>
		/// <param name="value"></param>
		public void WriteFontProp(string propName, ThemeFont value)
		{
			// Throws NullReferenceException if value is null.
			m_writer.WriteElementString(propName, value.ToString());
		}

		/// <summary>
		/// Writes int value.
		/// </summary>
		/// <param name="propName"></param>
		/// <param name="value"></param>
		public void WriteIntProp(string propName, int value)
		{
			WriteStringProp(propName, ToString(value));
		}

		/// <summary>
		/// Writes double value.
		/// </summary>
		/// <param name="propName"></param>
		/// <param name="value"></param>
		public void WriteDoubleProp(string propName, double value)
		{
			WriteStringProp(propName, ToString(value));
		}

		/// <summary>
		/// Writes float value.
		/// </summary>
		/// <param name="propName"></param>
		/// <param name="value"></param>
		public void WriteFloatProp(string propName, float value)
		{
			WriteStringProp(propName, ToString(value));
		}

		/// <summary>
		/// Writes bool value.
		/// </summary>
		/// <param name="propName"></param>
		/// <param name="value"></param>
		public void WriteBoolProp(string propName, bool value)
		{
			WriteStringProp(propName, ToString(value));
		}

		/// <summary>
		/// Writes color value.
		/// </summary>
		/// <param name="propName"></param>
		/// <param name="value"></param>
		public void WriteColorProp(string propName, Color value)
		{
			WriteStringProp(propName, ToString(value));
		}

		/// <summary>
		/// Writes enum value.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="propName"></param>
		/// <param name="value"></param>
		public void WriteEnumProp<T>(string propName, T value) where T : struct
		{
			WriteStringProp(propName, value.ToString());
		}

		/// <summary>
		/// Writes array of enums.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="propName"></param>
		/// <param name="value"></param>
		public void WriteEnumArrayProp<T>(string propName, T[] value) where T : struct
		{
			// Null and empty arrays both become empty text, and ReadEnumArray returns null for
			// either.
			if (value == null || value.Length == 0)
			{
				WriteStringProp(propName, string.Empty);
				return;
			}

			StringBuilder sb = new StringBuilder(value[0].ToString());
			for (int i = 1; i < value.Length; i++)
			{
				sb.Append(",");
				sb.Append(value[i].ToString());
			}

			WriteStringProp(propName, sb.ToString());
		}

		/// <summary>
		/// Writes Image (BitMap) value.
		/// </summary>
		/// <param name="propName"></param>
		/// <param name="value"></param>
		public void WriteImageProp(string propName, Image value)
		{
			WriteStringProp(propName, ToString(value));
		}

		/// <summary>
		/// Writes Icon value.
		/// </summary>
		/// <param name="propName"></param>
		/// <param name="value"></param>
		public void WriteIconProp(string propName, Icon value)
		{
			WriteStringProp(propName, ToString(value));
		}

		/// <summary>
		/// Writes reference.
		/// </summary>
		/// <param name="propName"></param>
		/// <param name="refValue"></param>
		public void WriteRefProp(string propName, object refValue)
		{
			// A null path produces an empty element, which ReadRef reads back as an empty string.
			WriteStringProp(propName, GetReferencePath(refValue));
		}

		/// <summary>
		/// Writes property as sub node of type <see cref="ISerializable"/>.
		/// </summary>
		/// <param name="propName"></param>
		/// <param name="value"></param>
		/// <param name="writeType"></param>
		public void WriteObjectProp(string propName, object value, bool writeType)
		{
			WriteObject(propName, value, writeType, null);
		}

		/// <summary>
		/// Writes property as sub node of type <see cref="ISerializable"/>, with its type, so that it reads back without a declared type.
		/// </summary>
		public void WriteObjectProp(string propName, object value)
		{
			WriteObjectProp(propName, value, true);
		}

		/// <summary>
		/// Writes serializable object.
		/// </summary>
		/// <param name="name">Element name</param>
		/// <param name="obj">Object</param>
		/// <param name="writer">Writer</param>
		/// <param name="docVersion">Document version</param>
		public void Write(string name, ISerializable obj, XmlWriter writer, C1ThemeVersion docVersion)
		{
			m_ser = obj;
			m_writer = writer;
			m_docVersion = docVersion;
			m_log.Clear();

			// Only the root object gets the document version attribute; nested objects are written
			// with null.
			m_writer.WriteStartDocument();
			WriteObject(name, obj, false, docVersion);
			m_writer.WriteEndDocument();

			m_writer.Flush();
		}

		/// <summary>
		/// Writes serializable object to stream.
		/// </summary>
		/// <param name="name">Element name</param>
		/// <param name="obj">Object</param>
		/// <param name="stream">Stream</param>
		/// <param name="docVersion">Document version</param>
		public void Write(string name, ISerializable obj, Stream stream, C1ThemeVersion docVersion)
		{
			// The writer is not disposed, so the caller's stream stays open; Write flushes it
			// before returning.
			XmlWriter writer = CreateXmlWriter(stream);
			Write(name, obj, writer, docVersion);
		}

		/// <summary>
		/// Writes serializable object to file.
		/// </summary>
		/// <param name="name">Element name</param>
		/// <param name="obj">Object</param>
		/// <param name="fileName">File name</param>
		/// <param name="docVersion">Document version</param>
		public void Write(string name, ISerializable obj, string fileName, C1ThemeVersion docVersion)
		{
			// FileMode.Create truncates any existing file.
			using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
				Write(name, obj, fs, docVersion);
		}

		/// <summary>
		/// Writes serializable object.
		/// </summary>
		/// <param name="name">Element name</param>
		/// <param name="obj">Object</param>
		/// <param name="writer">Writer</param>
		public void Write(string name, ISerializable obj, XmlWriter writer)
		{
			Write(name, obj, writer, null);
		}

		/// <summary>
		/// Writes serializable object to stream.
		/// </summary>
		/// <param name="name">Element name</param>
		/// <param name="obj">Object</param>
		/// <param name="stream">Stream</param>
		public void Write(string name, ISerializable obj, Stream stream)
		{
			Write(name, obj, stream, null);
		}

		/// <summary>
		/// Writes serializable object to file.
		/// </summary>
		/// <param name="name">Element name</param>
		/// <param name="obj">Object</param>
		/// <param name="fileName">File name</param>
		public void Write(string name, ISerializable obj, string fileName)
		{
			Write(name, obj, fileName, null);
		}

		#endregion

		public event ResolveReferenceDelegate ResolveReference
		{
			add
			{
				m_ResolveReference += value;
			}
			remove
			{
				m_ResolveReference -= value;
			}
		}


		#region Methods

		/// <summary>
		/// Find the reference by reference path using the ResolveReference event handlers.
		/// </summary>
		/// <param name="dest"></param>
		/// <param name="refPath"></param>
		/// <param name="r">reference</param>
		/// <returns>true if the reference was resolved</returns>
		public bool GetReference(object dest, string refPath, out object r)
		{
			// With no handlers the lookup fails without an error; the caller must handle the false
			// result.
			if (m_ResolveReference == null)
			{
				r = null;
				return false;
			}
			else
			{
				var e = new ResolveReferenceEventArgs(dest, refPath);
				m_ResolveReference(this, e);
				r = e.Ref;
				return e.RefResolved;
			}
		}

		/// <summary>
		/// Skips all nodes and set element pointer at specified end node
		/// </summary>
		/// <param name="name"></param>
		/// <param name="depth"></param>
		/// <returns></returns>
		public void SkipToEndElement(string name, int depth)
		{
			if (m_valueString != null)
			{
				m_valueString = null;
				return;
			}

			if (m_depth == depth && m_isCurrentElementEmpty)
				return;

			if (m_reader.Depth == depth && m_reader.IsEmptyElement)
				return;

			do
				if (m_reader.Depth == depth && m_reader.NodeType == XmlNodeType.EndElement && m_reader.Name == name)
					break;
			while (ReadNode());
		}

		/// <summary>
		/// Skip current element and all child nodes.
		/// </summary>
		public void SkipCurrentElement()
		{
			SkipToEndElement(m_name, m_depth);
		}

		/// <summary>
		/// Log item
		/// </summary>
		/// <param name="category">category (source of the message)</param>
		/// <param name="source">optional source of the message</param>
		/// <param name="message">formatted message string</param>
		public SerializerLogItem AddLog(string category, string source, string message)
		{
            var item = new SerializerLogItem { Category = category, Source = source, Message = message };
			// Line and position are recorded only for XmlTextReader, which the Stream overloads
			// create; other readers give log items without a position.
			var xtReader = m_reader as System.Xml.XmlTextReader;
			if (xtReader != null)
			{
				item.XmlLineNumber = xtReader.LineNumber;
				item.XmlLinePosition = xtReader.LinePosition;
			}
			m_log.Add(item);
			return item;
		}

		/// <summary>
		/// Log item
		/// </summary>
		/// <param name="category">category (source of the message)</param>
		/// <param name="source">optional source of the message</param>
		/// <param name="messageFormat">message format</param>
		/// <param name="messageArgs">message format arguments</param>
		public SerializerLogItem AddLog(string category, string source, string messageFormat, params object[] messageArgs)
		{
			return AddLog(category, source, string.Format(messageFormat, messageArgs));
		}

		#endregion

		#region Properties

		/// <summary>
		/// Dictionary with Xml node attributes.
		/// </summary>
		public Dictionary<string, string> CurrentNodeAttrs
		{
			get { return m_currentNodeAttrs; }
		}

		/// <summary>
		/// Current writer
		/// </summary>
		public XmlWriter Writer
		{
			get { return m_writer; }
		}

		/// <summary>
		/// Current reader
		/// </summary>
		public XmlReader Reader
		{
			get { return m_reader; }
		}

		/// <summary>
		/// Current reader element name
		/// </summary>
		public string ReaderName
		{
			get
			{
				return m_reader.Name;
			}
		}

		/// <summary>
		/// Current serializing object.
		/// </summary>
		public ISerializable Obj
		{
			get { return m_ser; }
		}

		/// <summary>
		/// Document version.
		/// </summary>
		public C1ThemeVersion DocVersion
		{
			get { return m_docVersion; }
		}

		/// <summary>
		/// Log
		/// </summary>
		public SerializerLog Log
		{
			get { return m_log; }
		}

		#endregion

		/// <summary>
		/// Helper method to criate XmlTextWriter.
		/// </summary>
		/// <param name="stream"></param>
		/// <returns></returns>
		public static XmlWriter CreateXmlWriter(Stream stream)
		{
			// Uses UTF-8 with indentation of two spaces per level. The XmlTextWriter UTF-8
			// encoding also writes a byte order mark.
			XmlTextWriter sw = new XmlTextWriter(stream, Encoding.UTF8);
			sw.Formatting = Formatting.Indented;
			sw.Indentation = 2;
			return sw;
		}
	}
}
