/*
 * Holds the state and conversions used while writing and reading an XML serialization format. The
 * writer context assigns names to shared objects, exported file blobs and imported types, and the
 * reader context maps those names back to objects and types. Either context can be chained to an
 * outer one, so a lookup that misses locally falls through to the enclosing scope. The two helper
 * classes write raw fragments, skip whitespace and check qualified element names. XmlConverter
 * decides whether a value can become text, bytes or a file and performs the conversion, trying
 * DataContractSerializer first and BinaryFormatter second.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Xml.Serialization
{
	#region class XmlWriterContext

    /// <summary>
    /// Write-side registry for one serialization scope; nested scopes pass their parent as outer so
    /// names already given out above are reused rather than reissued.
    /// </summary>
    internal sealed class XmlWriterContext
    {
        public XmlWriterContext() { }
        /// <summary>
        /// A context created with an outer one defers Converter and Helper to it until they are set
        /// locally, and consults it before issuing any new name.
        /// </summary>
        public XmlWriterContext(XmlWriterContext outer)
        {
            _outer = outer;
        }

        private XmlWriterContext _outer;
        /// <summary>
        /// Counter per type name, shared by ReferObject and ExportFile, so ids and file names for
        /// the same type draw from one sequence: a Bitmap referenced first gets "Bitmap1", and a
        /// different Bitmap exported next gets "Bitmap2.bmp".
        /// </summary>
        private System.Collections.Generic.Dictionary<string, int> _nameNumbers = new System.Collections.Generic.Dictionary<string,int>();
        private XmlConverter _converter;
        private XmlWriterHelper _helper;

        /// <summary>
        /// 指示在序列化对象的时候，是否尝试将对象产生为元素，前提是
        /// 对象必须支持产生为元素（比如，一个字符串对象就无法被序列化为一个元素）。
        /// 默认为False。
        /// </summary>
        public bool TryToSerializeAsElement;

        //----------Refer object--------
        private System.Collections.Generic.Dictionary<object, string> _refIds = new System.Collections.Generic.Dictionary<object,string>();
        /// <summary>
        /// Referenced objects not yet handed to EnumerateReferencedObjects; ReferObject appends to
        /// it so objects found while writing earlier ones are still visited.
        /// </summary>
        private System.Collections.Generic.List<object> _unhandledRrefObjs = new System.Collections.Generic.List<object>();
        /// <summary>
        /// Returns the id for o, creating "TypeName" plus a counter on first sight; because the
        /// dictionary uses the default comparer, two objects that are Equal share one id.
        /// </summary>
        public string ReferObject(object o)
        {
            if (_refIds.ContainsKey(o))
                return _refIds[o];

            // An object already named by an enclosing scope keeps that name and is not registered
            // here, so it is not queued for output again in this scope.
            if (_outer != null && _outer.IsReferencedObject(o))
                return _outer.GetReferencedObjectId(o);

            // Example: the first distinct Font seen gets "Font1", the second "Font2"; the counter
            // is per context and keyed by the short type name only.
            string id = o.GetType().Name;
            int i = 0;
            if (_nameNumbers.ContainsKey(id))
                i = _nameNumbers[id];
            i++;
            _nameNumbers[id] = i;

            id += i;
            _refIds.Add(o, id);
            _unhandledRrefObjs.Add(o);

            return id;
        }

        /// <summary>
        /// True if o has an id in this context or any outer one.
        /// </summary>
        public bool IsReferencedObject(object o)
        {
            return _refIds.ContainsKey(o) ||
                (_outer != null && _outer.IsReferencedObject(o));
        }
        /// <summary>
        /// Searches this context then the outer chain; throws ArgumentException when no context in
        /// the chain knows o.
        /// </summary>
        public string GetReferencedObjectId(object o)
        {
            if (_refIds.ContainsKey(o))
                return _refIds[o];
            else if (_outer != null)
                return _outer.GetReferencedObjectId(o);
            else
                throw new ArgumentException("Is not a referenced object.");
        }

        /// <summary>
        /// Calls action on every referenced object, including ones that action itself registers
        /// through ReferObject; returns at once if nothing is referenced or action is null.
        /// </summary>
        public void EnumerateReferencedObjects(Action<object> action)
        {
            if (_refIds.Count == 0 || action == null)
                return;

            // If everything was already enumerated, the queue is refilled with all local ids so a
            // repeat call visits them again.
            if (_unhandledRrefObjs.Count == 0)
            {
                foreach (object o in _refIds.Keys)
                    _unhandledRrefObjs.Add(o);
            }
            // Repeats until a whole round registers nothing new, so chains of references
            // discovered during writing are fully drained.
            while (_unhandledRrefObjs.Count != 0)
            {
                // Snapshot then clear: action may call ReferObject and append to the list, which
                // would break a foreach over the live list; new entries are picked up in the next
                // round.
                object[] buffer = _unhandledRrefObjs.ToArray();
                _unhandledRrefObjs.Clear();
                foreach (object o in buffer)
                        action(o);
            }
        }

        //----------Export file--------
        private System.Collections.Generic.Dictionary<object, string> _files = new System.Collections.Generic.Dictionary<object,string>();
        /// <summary>
        /// Gives o a file name built like an id plus an optional extension, e.g. a first Icon with
        /// "ico" becomes "Icon1.ico"; repeat calls for the same object return the same name.
        /// </summary>
        public string ExportFile(object o, string extension)
        {
            if (_files.ContainsKey(o))
                return _files[o];

            // Names already issued by an outer scope are returned without adding o to this
            // context's file list.
            if (_outer != null && _outer.IsExportedFileObject(o))
                return _outer.GetExportedFileName(o);

            string name = o.GetType().Name;
            int i = 0;
            if (_nameNumbers.ContainsKey(name))
                i = _nameNumbers[name];
            i++;
            _nameNumbers[name] = i;

            name += i;
            // A null or empty extension leaves the name without a dot.
            if (extension != null && extension != string.Empty)
                name = name + "." + extension;
            _files.Add(o, name);

            return name;
        }

        public bool IsExportedFileObject(object o)
        {
            if (_files.ContainsKey(o))
                return true;
            if (_outer != null)
                return _outer.IsExportedFileObject(o);
            return false;
        }

        /// <summary>
        /// Throws a plain Exception, not ArgumentException, when no context in the chain has
        /// exported o.
        /// </summary>
        public string GetExportedFileName(object o)
        {
            if (_files.ContainsKey(o))
                return _files[o];
            if (_outer != null)
                return _outer.GetExportedFileName(o);
            throw new Exception("Is not a exported file.");
        }
        
        /// <summary>
        /// Visits only files exported in this context, not those of outer scopes.
        /// </summary>
        public void EnumerateExportedFileObjects(Action<object> action)
        {
            if (action == null)
                return;
            foreach (var f in _files)
                action(f.Key);
        }

        //----------Import type--------
        private System.Collections.Generic.Dictionary<System.Type, string> _typeNames = new System.Collections.Generic.Dictionary<Type,string>();
        /// <summary>
        /// Keeps import order, which the dictionary alone would not preserve for
        /// EnumerateImportedTypes.
        /// </summary>
        private System.Collections.Generic.List<System.Type> _importedTypes = new System.Collections.Generic.List<Type>();
        /// <summary>
        /// Returns the element name used for type, reusing a name from this or an outer context,
        /// otherwise deriving one and making it unique within this context.
        /// </summary>
        public string ImportType(System.Type type)
        {
            if (_typeNames.ContainsKey(type))
                return _typeNames[type];

            if (_outer != null && _outer.IsImportedType(type))
                return _outer.GetImportedTypeName(type);

            string name = type.Name;
            // Only a non-inherited XmlTypeAttribute whose Type is set changes the name: its
            // TypeName wins if non-empty, else the short name of its Type.
            object[] xmlTypes = type.GetCustomAttributes(typeof(XmlTypeAttribute), false);
            if (xmlTypes != null && xmlTypes.Length != 0 && (xmlTypes[0] as XmlTypeAttribute).Type != null)
            {
                if ((xmlTypes[0] as XmlTypeAttribute).TypeName != null && (xmlTypes[0] as XmlTypeAttribute).TypeName != string.Empty)
                    name = (xmlTypes[0] as XmlTypeAttribute).TypeName;
                else
                    name = (xmlTypes[0] as XmlTypeAttribute).Type.Name;
            }

            int i = 0;
            // Collisions are resolved from type.Name, not from the attribute name; e.g. two types
            // both named Cell become "Cell" and then "Cell1". Uniqueness is checked against this
            // context only.
            while (_typeNames.ContainsValue(name))
            {
                i++;
                name = type.Name + i;
            }
            _typeNames.Add(type, name);

            _importedTypes.Add(type);
            
            return name;
        }

        public bool IsImportedType(System.Type type)
        {
            return _typeNames.ContainsKey(type) ||
                (_outer != null && _outer.IsImportedType(type));
        }
        public string GetImportedTypeName(System.Type type)
        {
            if (_typeNames.ContainsKey(type))
                return _typeNames[type];
            if (_outer != null)
                return _outer.GetImportedTypeName(type);
            throw new ArgumentException("Is not a imported type.");
        }

        /// <summary>
        /// Visits types imported in this context in the order ImportType first saw them.
        /// </summary>
        public void EnumerateImportedTypes(Action<Type> action)
        {
            if (action == null) return;
            for (int i = 0; i < _importedTypes.Count; i++)
                action(_importedTypes[i]);
        }

        public bool SupportExportedFile = true;
        /// <summary>
        /// Prefix combined with local names through MakeXmlName, e.g. "gc" and "Ref" give "gc:Ref".
        /// </summary>
        public string XmlKeywordPrefix = "gc";
        /// <summary>
        /// When no converter is set locally, a chained context returns the outer converter on each
        /// call without storing it, so later changes to the outer one are seen; a root context
        /// creates and keeps a default XmlConverter.
        /// </summary>
        public XmlConverter Converter
        {
            get
            {
                if (_converter == null)
                {
                    if (_outer != null)
                        return _outer.Converter;
                    _converter = new XmlConverter();
                }
                return _converter;
            }
            set
            {
                _converter = value;
            }
        }
        /// <summary>
        /// Follows the same rule as Converter: local value if set, else the outer helper, else a
        /// new XmlWriterHelper kept by the root.
        /// </summary>
        public XmlWriterHelper Helper
        {
            get
            {
                if (_helper == null)
                {
                    if (_outer != null)
                        return _outer.Helper;
                    _helper = new XmlWriterHelper();
                }
                return _helper;
            }
            set
            {
                _helper = value;
            }
        }
    }
    #endregion

    #region class XmlReaderContext

    /// <summary>
    /// Read-side counterpart of XmlWriterContext: ids, file names and element names are registered
    /// as they are read and resolved through the outer chain.
    /// </summary>
    internal sealed class XmlReaderContext
    {
        public XmlReaderContext() { }
        public XmlReaderContext(XmlReaderContext outer)
        {
            _outer = outer;
        }

        private XmlReaderContext _outer;
        private XmlConverter _converter;
        private XmlReaderHelper _helper = new XmlReaderHelper();

        //----------Refer object--------
        private System.Collections.Generic.Dictionary<string, object> _refObjs = new System.Collections.Generic.Dictionary<string, object>();
        /// <summary>
        /// A repeated id replaces the earlier object instead of throwing.
        /// </summary>
        public void AddReference(string id, object o)
        {
            _refObjs[id] = o;
        }
        public bool IsReferencedObjectId(string id)
        {
            return _refObjs.ContainsKey(id) ||
                (_outer != null && _outer.IsReferencedObjectId(id));
        }
        /// <summary>
        /// Throws ArgumentException when neither this nor any outer context has the id.
        /// </summary>
        public object GetReferencedObject(string id)
        {
            if (_refObjs.ContainsKey(id))
                return _refObjs[id];
            else if (_outer != null)
                return _outer.GetReferencedObject(id);
            else
                throw new ArgumentException("Is not a referenced object id.");
        }

        //----------Export file--------
        private System.Collections.Generic.Dictionary<string, object> _files = new System.Collections.Generic.Dictionary<string, object>();
        /// <summary>
        /// A repeated file name replaces the earlier object.
        /// </summary>
        public void AddExportedFile(string fileName, object o)
        {
            _files[fileName] = o;
        }
        public bool IsExportedFileName(string fileName)
        {
            return _files.ContainsKey(fileName) ||
                (_outer != null && _outer.IsExportedFileName(fileName));
        }
        public object GetExportedFileObject(string fileName)
        {
            if (_files.ContainsKey(fileName))
                return _files[fileName];
            else if (_outer != null)
                return _outer.GetExportedFileObject(fileName);
            else
                throw new ArgumentException("Is not a exported file name.");
        }

        //----------Resource--------
        public bool IsResourceKey(string key)
        {
            // A key is a resource if it is either a reference id or an exported file name anywhere
            // in the chain.
            return IsReferencedObjectId(key) || IsExportedFileName(key);
        }
        public object GetResourceObject(string key)
        {
            // Reference ids take precedence; a key that is neither ends in the ArgumentException
            // thrown by GetExportedFileObject.
            if (IsReferencedObjectId(key))
                return GetReferencedObject(key);
            return GetExportedFileObject(key);
        }

        //----------Import type--------
        private System.Collections.Generic.Dictionary<string, System.Type> _nameTypes = new System.Collections.Generic.Dictionary<string,Type>();
        /// <summary>
        /// A repeated element name replaces the earlier mapping.
        /// </summary>
        public void AddImportedType(string elementName, System.Type type)
        {
            _nameTypes[elementName] = type;
        }
        /// <summary>
        /// Unlike the other lookups this returns null for an unknown name, so callers must test the
        /// result.
        /// </summary>
        public System.Type GetImportedType(string elementName)
        {
            if (_nameTypes.ContainsKey(elementName))
                return _nameTypes[elementName];
            else if (_outer != null)
                return _outer.GetImportedType(elementName);
            else
                return null;
        }

        //----------Xml element action--------
        private System.Collections.Generic.List<object> _actions = new System.Collections.Generic.List<object>();
        /// <summary>
        /// Queues action to run with a null parameter when DoActions is called.
        /// </summary>
        public void AddAction(Action<object> action)
        {
            AddAction(action, null);
        }
        public void AddAction(Action<object> action, object parameter)
        {
            // Stored as a flat pair, action at an even index and its parameter right after, which
            // DoActions relies on.
            _actions.Add(action);
            _actions.Add(parameter);
        }
        /// <summary>
        /// Runs queued actions in the order added; the list is not cleared, so a second call runs
        /// them all again.
        /// </summary>
        public void DoActions()
        {
            for (int i = 0; i < _actions.Count; i += 2)
            {
                ((Action<object>)_actions[i]).Invoke(_actions[i+1]);
            }
        }
       
        public string XmlKeywordPrefix = "gc";
        /// <summary>
        /// Does not fall back to the outer context; each reader context lazily creates its own
        /// converter unless one is set.
        /// </summary>
        public XmlConverter Converter
        {
            get
            {
                if( _converter == null )
                    _converter = new XmlConverter();
                return _converter;
            }
            set
            {
                _converter = value;
            }
        }
        /// <summary>
        /// Created with the context and read-only, so every reader context has its own helper.
        /// </summary>
        public XmlReaderHelper Helper
        {
            get
            {
                return _helper;
            }
        }
    }
    #endregion

    #region class XmlHelper

    /// <summary>
    /// Base for both helpers, giving them qualified-name building.
    /// </summary>
    internal class XmlHelper
    {
        #region Make xml name
        /// <summary>
        /// Joins prefix and local name with a colon, e.g. "gc" and "Cell" give "gc:Cell"; a null or
        /// empty prefix returns localName unchanged.
        /// </summary>
        public string MakeXmlName(string prefix, string localName)
        {
            if (prefix != null && prefix != string.Empty)
                return prefix + ":" + localName;
            else
                return localName;
        }
        #endregion
    }
    #endregion

    #region class XmlWriterHelper

    internal class XmlWriterHelper : XmlHelper
    {
        /// <summary>
        /// Copies formatting, indentation and indent character from standard so a nested writer
        /// matches it; does nothing unless both are XmlTextWriter.
        /// </summary>
        public void ConfigXmlWriter(XmlWriter writer, XmlWriter standard)
        {
            if (writer is XmlTextWriter && standard is XmlTextWriter)
            {
                (writer as XmlTextWriter).Formatting = (standard as XmlTextWriter).Formatting;
                (writer as XmlTextWriter).Indentation = (standard as XmlTextWriter).Indentation;
                (writer as XmlTextWriter).IndentChar = (standard as XmlTextWriter).IndentChar;
            }
        }
        /// <summary>
        /// Writes each string unescaped, so each must already be well-formed XML; a null array
        /// writes nothing.
        /// </summary>
        public void WriteInnerXml(XmlWriter writer, params string[] xmls)
        {
            if (xmls == null)
                return;
            // With indented output each fragment is surrounded by CRLF whitespace so it starts on
            // its own line.
            if (writer is XmlTextWriter && (writer as XmlTextWriter).Formatting == Formatting.Indented)
            {
                for (int i = 0; i < xmls.Length; i++)
                {
                    writer.WriteWhitespace("\r\n");
                    writer.WriteRaw(xmls[i]);
                    writer.WriteWhitespace("\r\n");
                }
            }
            else
            {
                for (int i = 0; i < xmls.Length; i++)
                {
                    writer.WriteRaw(xmls[i]);
                }
            }
        }
    }
    #endregion

    #region class XmlReaderHelper
    internal class XmlReaderHelper : XmlHelper
    {
        /// <summary>
        /// Always advances at least once and stops at the first node that is not whitespace,
        /// including the end of input, where NodeType is None.
        /// </summary>
        public void SkipWhitespaceAndRead(XmlReader reader)
        {
            do
            {
                reader.Read();
            }
            while (reader.NodeType == XmlNodeType.Whitespace);
        }

        /// <summary>
        /// Compares the qualified name, prefix included, and throws FormatException on any
        /// mismatch.
        /// </summary>
        public void XmlNameCheck(XmlReader reader, string correctName)
        {
            if (reader.Name != correctName)
                throw new FormatException("[GrapeCity Xml Serialization] : Xml format is wrong.");
        }
        public void XmlNameCheck(XmlReader reader, string perfix, string localName)
        {
            XmlNameCheck(reader, MakeXmlName(perfix, localName));
        }
    }
    #endregion

    #region class XmlConverter

    /// <summary>
    /// Methods are virtual so a context can be given a converter with different rules through its
    /// Converter property.
    /// </summary>
    internal class XmlConverter
    {
        #region ** Methods

        #region ** Binary
        /// <summary>
        /// Null counts as convertible because ConvertToBinary and ConvertFromBinary turn null into
        /// null; otherwise only the type's IsSerializable flag decides.
        /// </summary>
        public virtual bool CanConvertToAndFromBinary(object o, TypeAnalysis typeAnalysis, AttributeAnalysis customAttributeAnalysis)
        {
            if (o == null)
            {
                return true;
            }

            if (typeAnalysis == null)
                typeAnalysis = TypeAnalysis.GetTypeAnalysis(o.GetType());
            return typeAnalysis.Type.IsSerializable;
        }
        /// <summary>
        /// Returns null for null input or a non-serializable type; otherwise the bytes from
        /// DataContractSerializer, or BinaryFormatter output if that fails.
        /// </summary>
        public virtual byte[] ConvertToBinary(object o, TypeAnalysis typeAnalysis, AttributeAnalysis customAttributeAnalysis)
        {
            if (o == null)
                return null;
            if (typeAnalysis == null)
                typeAnalysis = TypeAnalysis.GetTypeAnalysis(o.GetType());
            if (typeAnalysis.Type.IsSerializable)
            {
                MemoryStream stream = new MemoryStream();
                bool success = false;
                // The root type is object so the stream records the actual type, resolved through
                // the shared DataContractResolver on both write and read.
                DataContractSerializer df = new DataContractSerializer(typeof(object),
                                                                        new DataContractSerializerSettings
                                                                            {
                                                                                DataContractResolver = Spreadsheet.SpreadSerializerHelper.DataContractResolver
                                                                            });
                try
                {
                    df.WriteObject(stream, o);
                    success = true;
                }
                catch (Exception)
                {
                    // Truncates whatever the failed attempt wrote so the fallback output starts at
                    // byte zero.
                    stream.SetLength(0);
                }
                if (success == false)
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter f = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    f.Serialize(stream, o);
                }
                // MemoryStream.ToArray still returns the contents after Close.
                stream.Close();
                return stream.ToArray();
            }
            return null;
        }
        /// <summary>
        /// typeAnalysis is required because the expected type cannot be taken from the bytes; null
        /// or empty input returns null before that check.
        /// </summary>
        public virtual object ConvertFromBinary(byte[] b, TypeAnalysis typeAnalysis, AttributeAnalysis customAttributeAnalysis)
        {
            if (b == null || b.Length == 0)
                return null;
            // Throws ArgumentNullException when typeAnalysis is null.
            if (typeAnalysis == null)
                throw new ArgumentNullException();
            if (typeAnalysis.Type.IsSerializable)
            {
                MemoryStream stream = new MemoryStream(b);
                object o = null;
                bool success = false;
                DataContractSerializer df = new DataContractSerializer(typeof(object),
                                                                        new DataContractSerializerSettings
                                                                            {
                                                                                DataContractResolver = Spreadsheet.SpreadSerializerHelper.DataContractResolver
                                                                            });
                try
                {
                    o = df.ReadObject(stream);
                    success = true;
                }
                catch (Exception)
                {
                    stream.Seek(0, SeekOrigin.Begin);
                }
                if (success == false)
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter f = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    // The binder limits the types the fallback may create to those
                    // ExpectedTypeBinder accepts for the expected type.
                    f.Binder = new ExpectedTypeBinder(typeAnalysis.Type);
                    o = f.Deserialize(stream);
                }
                // A decoded object of another type is rejected with an exception rather than
                // returned.
                if (!typeAnalysis.Type.IsInstanceOfType(o))
                    throw new ArgumentNullException();
                return o;
            }
            return null;
        }
        #endregion

        #region ** String
        /// <summary>
        /// Strings, primitives, DateTime and enums always qualify; other types need a converter
        /// that can go both to and from string.
        /// </summary>
        public virtual bool CanConvertToAndFromString(object o, TypeAnalysis typeAnalysis, AttributeAnalysis customAttributeAnalysis)
        {
            if (o == null)
            {
                return true;
            }

            if (typeAnalysis == null)
                typeAnalysis = TypeAnalysis.GetTypeAnalysis(o.GetType());
            Type type = typeAnalysis.Type;
            if (type == typeof(string))
                return true;
            if (type.IsPrimitive || type == typeof(DateTime) || type.IsEnum)
                return true;
            // A converter given on the member's attribute takes priority over the one declared for
            // the type.
            TypeConverter converter = (customAttributeAnalysis != null && customAttributeAnalysis.TypeConverter != null) ? customAttributeAnalysis.TypeConverter : typeAnalysis.TypeConverter;
            if (converter != null)
            {
                if (converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null for null input and when no rule applies, so callers cannot tell those cases
        /// apart by the result.
        /// </summary>
        public virtual string ConvertToString(object o, TypeAnalysis typeAnalysis, AttributeAnalysis customAttributeAnalysis)
        {
            if (o == null)
                return null;

            if (typeAnalysis == null)
                typeAnalysis = TypeAnalysis.GetTypeAnalysis(o.GetType());
            Type type = typeAnalysis.Type;
            if (type == typeof(string))
                return (string)o;
            if (type.IsPrimitive || type == typeof(DateTime))
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // Formats through XmlWriter.WriteValue so numbers, booleans and dates use XML
                // schema text, e.g. true becomes "true".
                XmlWriter writer = new XmlTextWriter(new StringWriter(sb));
                // A char is written as a character reference, e.g. 'A' becomes "&#x41;", so even
                // control characters survive in text.
                if (type == typeof(char))
                    writer.WriteCharEntity((char)o);
                else
                writer.WriteValue(o);
                writer.Close();
                return sb.ToString();
            }
            // Enum.ToString gives the member name, or a comma-separated list for combined flags,
            // both of which Enum.Parse accepts.
            if (type.IsEnum)
                return o.ToString();
            TypeConverter converter = (customAttributeAnalysis != null && customAttributeAnalysis.TypeConverter != null) ? customAttributeAnalysis.TypeConverter : typeAnalysis.TypeConverter;
            if (converter != null)
            {
                if (converter.CanConvertTo(typeof(string)))
                {
                    return (string)converter.ConvertTo(o, typeof(string));
                }
            }
            return null;
        }
        /// <summary>
        /// Reverses ConvertToString; typeAnalysis is required to know the target type, and a null
        /// string returns null.
        /// </summary>
        public virtual object ConvertFromString(string s, TypeAnalysis typeAnalysis, AttributeAnalysis customAttributeAnalysis)
        {
            if (s == null)
                return null;

            if (typeAnalysis == null)
                throw new ArgumentNullException();
            Type type = typeAnalysis.Type;
            if (type == typeof(string))
                return s;
            if (type.IsPrimitive || type == typeof(DateTime))
            {
                // Wrapping the text in an element lets the reader decode character references and
                // parse the value with the XML schema rules used on write.
                XmlReader reader = new XmlTextReader(new StringReader("<v>" + s + "</v>"));
                reader.Read();
                // The reader decodes the char reference to a one-character string, which
                // char.Parse then converts.
                if (type == typeof(char))
                    return char.Parse(reader.ReadElementContentAsString());
            else
                    return reader.ReadElementContentAs(type, null);
            }
            if (type.IsEnum)
                return Enum.Parse(type, s);
            TypeConverter converter = (customAttributeAnalysis != null && customAttributeAnalysis.TypeConverter != null) ? customAttributeAnalysis.TypeConverter : typeAnalysis.TypeConverter;
            if (converter != null)
            {
                if (converter.CanConvertFrom(typeof(string)))
                {
                    return converter.ConvertFrom(s);
                }
            }
            return null;
        }
        #endregion

        #region ** File
        /// <summary>
        /// Unlike the binary check, null cannot be saved to a file.
        /// </summary>
        public virtual bool CanSaveToAndLoadFromFile(object o, AttributeAnalysis customAttributeAnalysis)
        {
            if (o == null)
                return false;
            Type type = o.GetType();
            return type.IsSerializable;
        }

        /// <summary>
        /// Chooses the extension from the runtime type: images "bmp", icons "ico", cursors "cur",
        /// everything else "bin".
        /// </summary>
        public virtual string GetFileExtension(object o, AttributeAnalysis customAttributeAnalysis)
        {
            if (o is System.Drawing.Image)
                return "bmp";
            if (o is System.Drawing.Icon)
                return "ico";
            if (o is System.Windows.Forms.Cursor)
                return "cur";
            return "bin";
        }
        /// <summary>
        /// Writes o with DataContractSerializer, falling back to BinaryFormatter; throws
        /// ArgumentException for a type that is not serializable.
        /// </summary>
        public virtual void SaveToFile(object o, Stream stream, AttributeAnalysis customAttributeAnalysis)
        {
            Type type = o.GetType();
            if (type.IsSerializable)
            {
                DataContractSerializer df = new DataContractSerializer(typeof(object),
                                                                       new DataContractSerializerSettings
                                                                           {
                                                                               DataContractResolver = Spreadsheet.SpreadSerializerHelper.DataContractResolver
                                                                           });
                try
                {
                    df.WriteObject(stream, o);
                }
                catch (Exception)
                {
                    // The fallback requires a stream that supports SetLength, since the failed
                    // attempt's output is discarded first.
                    stream.SetLength(0);
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter f = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    f.Serialize(stream, o);
                }
            }
            else
                throw new ArgumentException("Can not be saved to file.");
        }
        /// <summary>
        /// Reads back what SaveToFile wrote, with no expected type, trying DataContractSerializer
        /// first and then BinaryFormatter.
        /// </summary>
        public virtual object LoadFromFile(Stream stream, AttributeAnalysis customAttributeAnalysis)
        {
            object o = null;
             bool success = false;
            DataContractSerializer df = new DataContractSerializer(typeof(object),
                                                                    new DataContractSerializerSettings
                                                                        {
                                                                            DataContractResolver = Spreadsheet.SpreadSerializerHelper.DataContractResolver
                                                                        });
            try
            {
                o = df.ReadObject(stream);
                success = true;
            }
            catch (Exception)
            {
                // Rewinds for the fallback, so the stream must be seekable and positioned at the
                // start of the data.
                stream.Seek(0, SeekOrigin.Begin);
            }
            if (success == false)
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter f = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                o = f.Deserialize(stream);
            }
            return o;
        }
        #endregion

        /// <summary>
        /// Accepts a type named in the binary stream only if it is a simple value type, or is
        /// assignable to the expected type, or comes from the expected type's assembly.
        /// </summary>
        private sealed class ExpectedTypeBinder : System.Runtime.Serialization.SerializationBinder
        {
            private readonly Type _expected;
            public ExpectedTypeBinder(Type expected) { _expected = expected; }
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Resolves the assembly-qualified name; a type that cannot be found is rejected
                // rather than bound to null.
                Type t = Type.GetType(typeName + ", " + assemblyName);
                if (t == null || !IsAllowed(t))
                    throw new System.Runtime.Serialization.SerializationException("Type is not allowed: " + typeName);
                return t;
            }
            /// <summary>
            /// Array types are judged by their element type, e.g. int[][] is judged as int.
            /// </summary>
            private bool IsAllowed(Type t)
            {
                while (t.IsArray) t = t.GetElementType();
                // Primitives, enums, string, decimal and DateTime are allowed from any assembly.
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)) return true;
                // Every generic argument must pass on its own, then the open definition is
                // checked; e.g. with expected type Foo in assembly A, List<int> passes for int but
                // List<> is neither assignable to Foo nor in A, so it is refused.
                if (t.IsGenericType)
                {
                    foreach (Type a in t.GetGenericArguments())
                    {
                        if (!IsAllowed(a)) return false;
                    }
                    t = t.GetGenericTypeDefinition();
                }
                // The final rule accepts subclasses of the expected type or any type defined in
                // the same assembly.
                return _expected.IsAssignableFrom(t) || t.Assembly == _expected.Assembly;
            }
        }

        #region ** Static
        /// <summary>
        /// Base64 helpers for putting binary values into XML text and back; Convert throws on null
        /// input and FromBase64String throws FormatException on malformed text.
        /// </summary>
        public static string ConvertBinaryToString(byte[] b)
        {
            return Convert.ToBase64String(b);
        }
        public static byte[] ConvertStringToBinary(string s)
        {
            return Convert.FromBase64String(s);
        }
        #endregion

        #endregion
    }
    #endregion
}
