/*
 * Keeps the bookkeeping for writing and reading an object graph as XML, and turns single values
 * into strings, bytes or files. While writing, SerializationContext hands out per-type ids for
 * referenced objects, file names for values stored outside the XML, and short aliases for types. A
 * nested context checks its host chain before minting a new name. While reading,
 * DeserializationContext resolves the ids, file names and aliases that callers register back to
 * objects and types, and queues actions to run later. ObjectConverter chooses how a value is
 * encoded (plain string, TypeConverter string, BinaryFormatter bytes, with static Base64 helpers,
 * or a separate file), while XmlWriterHelper and XmlReaderHelper build prefixed names, write raw
 * inner XML and check element names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Windows.Forms.ComponentModel;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using System.Drawing;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

    #region G1XmlEngine

    /// <summary>
    /// Write-side registry. Lookups fall through to _host when a value is not found here, but new
    /// ids, file names and aliases are always recorded in this instance, so a child context reuses
    /// its host's names without adding to the host.
    /// </summary>
    internal sealed class SerializationContext
        {
            private SerializationContext _host = null;
            /// <summary>
            /// Shared by ReferObject and ExportFile, with one counter per simple type name, so
            /// numbers never repeat for a type within this context: referring a Bitmap yields
            /// "Bitmap1", then exporting another Bitmap yields "Bitmap2.bmp".
            /// </summary>
            private Dictionary<string, int> _idCountTable = new Dictionary<string, int>();  // 不同类型对象使用的计数表
            private Dictionary<object, string> _idTable = new Dictionary<object, string>(); // 存储对象及其对应的身份ID
            /// <summary>
            /// Objects referred to since the last round of EnumerateReferencedObjects; that method
            /// drains it, so objects added during a callback are picked up in a later round.
            /// </summary>
            private List<object> _tmpIdList = new List<object>();       // 临时 id 列表
            private Dictionary<Type, string> _importTable = new Dictionary<Type, string>();
            /// <summary>
            /// Keeps types in first-import order, which the dictionary does not guarantee, so
            /// EnumerateImportedTypes can visit them in that order.
            /// </summary>
            private List<Type> _importList = new List<Type>();
            private Dictionary<object, string> _fileTable = new Dictionary<object, string>();

            public bool SupportExportedFile = true;
            public bool TryToSerializeAsElement = false;
            public string XmlKeywordPrefix = "gc";
            public SerializationContext() { }
            /// <summary>
            /// Nested context: ids, file names, type aliases, the converter and the writer helper
            /// are taken from host when not known locally.
            /// </summary>
            public SerializationContext(SerializationContext host) { _host = host; }

            /// <summary>
            /// Returns c's id, minting one only if no context in the chain knows it. The id is the
            /// simple type name plus a count from 1, so two distinct strings become "String1" and
            /// "String2". Keys use default equality, so values that are Equals share one id; c must
            /// not be null.
            /// </summary>
            public string ReferObject(object c)
            {
                if (_idTable.ContainsKey(c))
                {
                    return _idTable[c];
                }
                else if ((_host != null) && _host.IsReferencedObject(c))
                {
                    return _host.GetReferencedObjectId(c);
                }
                else
                {
                    string sType = c.GetType().Name;
                    int iUse = 0;
                    if (_idCountTable.ContainsKey(sType))
                    {
                        iUse = _idCountTable[sType];
                    }
                    iUse++;
                    _idCountTable[sType] = iUse;

                    sType += iUse.ToString();

                    // Also queuing the object in _tmpIdList lets an enumeration in progress visit
                    // it in its next round.
                    _idTable.Add(c, sType);
                    _tmpIdList.Add(c);

                    return sType;
                }
            }
            public bool IsReferencedObject(object obj)
            {
                return (_idTable.ContainsKey(obj) || ((_host != null) && _host.IsReferencedObject(obj)));
            }
            /// <summary>
            /// Same lookup order as ReferObject but never mints; throws ArgumentException when no
            /// context in the chain knows the object, so check IsReferencedObject first when
            /// unsure.
            /// </summary>
            public string GetReferencedObjectId(object obj)
            {
                if (_idTable.ContainsKey(obj))
                {
                    return _idTable[obj];
                }
                else if (_host != null)
                {
                    return _host.GetReferencedObjectId(obj);
                }

                throw new ArgumentException("Is not a referenced object.");
            }
            /// <summary>
            /// Calls func for every local referenced object, including ones referred to while func
            /// runs: each round snapshots and clears _tmpIdList, ReferObject calls inside func
            /// refill it, and the loop ends once a round adds nothing. Host objects are not
            /// visited.
            /// </summary>
            public void EnumerateReferencedObjects( Action<object> func )
            {
                if ((_idTable.Count == 0) || (func == null)) return;

                // If nothing is pending, for example after an earlier full enumeration, every
                // local key is queued, so a repeat call still visits all objects.
                if (_tmpIdList.Count == 0)
                {
                    foreach (object obj in _idTable.Keys)
                    {
                        _tmpIdList.Add(obj);
                    }
                }

                do
                {
                    // The snapshot is needed because func may add to _tmpIdList, and changing a
                    // List during foreach would throw.
                    object[] ary = _tmpIdList.ToArray();
                    _tmpIdList.Clear();
                    foreach (object obj in ary)
                    {
                        func.Invoke(obj);
                    }
                } while (_tmpIdList.Count > 0);
            }

            /// <summary>
            /// Returns value's file name, minting one if unknown in the chain. The name is the type
            /// name, the shared per-type counter and an optional extension: a first Icon with ext
            /// "ico" becomes "Icon1.ico"; a null or empty ext gives "Icon1" with no dot.
            /// </summary>
            public string ExportFile(object value, string ext)
            {
                if (_fileTable.ContainsKey(value))
                {
                    return _fileTable[value];
                }
                else if ((_host != null) && _host.IsExportedFileObject(value))
                {
                    return _host.GetExportedFileName(value);
                }
                else
                {
                    string sType = value.GetType().Name;
                    int iUse = 0;
                    if (_idCountTable.ContainsKey(sType))
                    {
                        iUse = _idCountTable[sType];
                    }
                    iUse++;
                    _idCountTable[sType] = iUse;

                    sType += iUse.ToString();
                    if ((ext != null) && (ext != string.Empty)) sType = sType + "." + ext;

                    _fileTable.Add(value, sType);

                    return sType;
                }
            }
            public bool IsExportedFileObject(object value)
            {
                if (_fileTable.ContainsKey(value))
                {
                    return true;
                }
                else if (_host != null)
                {
                    return _host.IsExportedFileObject(value);
                }

                return false;
            }
            /// <summary>
            /// Throws System.Exception, not ArgumentException, when no context in the chain
            /// exported the value.
            /// </summary>
            public string GetExportedFileName(object value)
            {
                if (_fileTable.ContainsKey(value))
                {
                    return _fileTable[value];
                }
                else if (_host != null)
                {
                    return _host.GetExportedFileName(value);
                }

                throw new System.Exception("Is not a exported file.");
            }
            /// <summary>
            /// Visits only this context's exported objects, in dictionary order; a null func does
            /// nothing.
            /// </summary>
            public void EnumerateExportedFileObjects(Action<object> func)
            {
                if (func == null) return;

                foreach( KeyValuePair<object, string> kvp in _fileTable )
                {
                    func.Invoke(kvp.Key);
                }
            }

            /// <summary>
            /// Returns a short alias for type, minting one if unknown in the chain. The alias
            /// starts as type.Name, or, when a SerializationTypeAttribute declared on the type has
            /// a non-null Type, as its TypeName if non-empty or else that Type's Name.
            /// </summary>
            public string ImportType(Type type)
            {
                if (_importTable.ContainsKey(type))
                {
                    return _importTable[type];
                }
                else if ((_host != null) && _host.IsImportedType(type))
                {
                    return _host.GetImportedTypeName(type);
                }
                else
                {
                    string s = type.Name;
                    // inherit is false, so attributes declared only on base types are ignored.
                    object[] objs = type.GetCustomAttributes(typeof(SerializationTypeAttribute), false);
                    if ((objs != null) && (objs.Length > 0) && ((objs[0] as SerializationTypeAttribute).Type != null))
                    {
                        if (((objs[0] as SerializationTypeAttribute).TypeName != null) && ((objs[0] as SerializationTypeAttribute).TypeName != string.Empty))
                        {
                            s = (objs[0] as SerializationTypeAttribute).TypeName;
                        }
                        else
                        {
                            s = (objs[0] as SerializationTypeAttribute).Type.Name;
                        }
                    }

                    int iCount = 0;
                    // On a clash with a local alias, the fallback is type.Name plus a counter, not
                    // the attribute's name: a second type named Item becomes "Item1", a third
                    // "Item2". Host aliases are not checked here.
                    while (_importTable.ContainsValue(s))
                    {
                        iCount++;
                        s = type.Name + iCount.ToString();
                    }

                    _importTable.Add(type, s);
                    _importList.Add(type);

                    return s;
                }
            }
            public bool IsImportedType(Type type)
            {
                return _importTable.ContainsKey(type) || ((_host != null) && _host.IsImportedType(type));
            }
            public string GetImportedTypeName(Type type)
            {
                if (_importTable.ContainsKey(type))
                {
                    return _importTable[type];
                }
                else if (_host != null)
                {
                    return _host.GetImportedTypeName(type);
                }

                throw new ArgumentException("Is not a imported type.");
            }
            /// <summary>
            /// Visits only local types, in first-import order; a null func does nothing.
            /// </summary>
            public void EnumerateImportedTypes( Action<Type> func )
            {
                if (func == null) return;

                for (int i = 0; i < _importList.Count; i++)
                {
                    func(_importList[i]);
                }
            }

            /// <summary>
            /// With nothing set locally and a host present, the host's converter is returned on
            /// each call without being cached here, so a converter assigned to the host later is
            /// still seen. A root context creates one default ObjectConverter lazily. Assigning
            /// null restores the fallback.
            /// </summary>
            public ObjectConverter Converter
            {
                get
                {
                    if (_converterInstance == null)
                    {
                        if (_host != null)
                        {
                            return _host.Converter;
                        }
                        else
                        {
                            _converterInstance = new ObjectConverter();
                        }
                    }
                    return _converterInstance;
                }
                set
                {
                    _converterInstance = value;
                }
            }
            private ObjectConverter _converterInstance;

            /// <summary>
            /// Same fallback and lazy creation as Converter, applied to the XmlWriterHelper.
            /// </summary>
            public XmlWriterHelper Helper
            {
                get
                {
                    if (_helperInstance == null)
                    {
                        if (_host != null)
                        {
                            return _host.Helper;
                        }
                        else
                        {
                            _helperInstance = new XmlWriterHelper();
                        }
                    }
                    return _helperInstance;
                }
                set
                {
                    _helperInstance = value;
                }
            }
            private XmlWriterHelper _helperInstance;
        }
        /// <summary>
        /// Read-side counterpart: stores ids, file names and type aliases registered by the reader
        /// and resolves them, checking this context before the host chain, and collects deferred
        /// actions.
        /// </summary>
        internal sealed class DeserializationContext
        {
            private DeserializationContext _host = null;
            /// <summary>
            /// Id to object; AddReference overwrites an entry with the same id instead of throwing.
            /// </summary>
            private Dictionary<string, object> _refTable = new Dictionary<string, object>();
            private Dictionary<string, Type> _importTable = new Dictionary<string, Type>();
            /// <summary>
            /// Flat list of pairs: each even index holds an Action&lt;object&gt; and the next index
            /// holds its argument. AddAction always appends both items, so the indices stay
            /// aligned.
            /// </summary>
            private List<object> _actionObjsList = new List<object>();

            private Dictionary<string, object> _fileTable = new Dictionary<string, object>();

            public string XmlKeywordPrefix = "gc";
            /// <summary>
            /// Created eagerly and never taken from the host, unlike Converter; it has no setter.
            /// </summary>
            private XmlReaderHelper _helperInstance = new XmlReaderHelper();

            public DeserializationContext() { }
            public DeserializationContext(DeserializationContext host) { _host = host; }

            public void AddReference(string id, object refObj)
            {
                _refTable[id] = refObj;
            }
            public bool IsReferencedObjectId(string id)
            {
                return _refTable.ContainsKey(id) || ((_host != null) && _host.IsReferencedObjectId(id));
            }
            /// <summary>
            /// Throws ArgumentException when no context in the chain has the id.
            /// </summary>
            public object GetReferencedObject(string id)
            {
                if (_refTable.ContainsKey(id))
                {
                    return _refTable[id];
                }
                else if (_host != null)
                {
                    return _host.GetReferencedObject(id);
                }

                throw new ArgumentException("Is not a referenced object id.");
            }

            public void AddExportedFile(string fileName, object obj)
            {
                _fileTable[fileName] = obj;
            }
            public bool IsExportedFileName(string fileName)
            {
                return _fileTable.ContainsKey(fileName) || ((_host != null) && _host.IsExportedFileName(fileName));
            }
            public object GetExportedFileObject(string fileName)
            {
                if (_fileTable.ContainsKey(fileName))
                {
                    return _fileTable[fileName];
                }
                else if (_host != null)
                {
                    return _host.GetExportedFileObject(fileName);
                }

                throw new ArgumentException("Is not a exported file name.");
            }

            /// <summary>
            /// True when key is known anywhere in the chain as either a reference id or an exported
            /// file name.
            /// </summary>
            public bool IsResourceKey(string key)
            {
                return IsReferencedObjectId(key) || IsExportedFileName(key);
            }
            /// <summary>
            /// Reference ids win when a key is both; when it is neither, GetExportedFileObject
            /// throws ArgumentException.
            /// </summary>
            public object GetResourceObject(string key)
            {
                if (IsReferencedObjectId(key))
                {
                    return GetReferencedObject(key);
                }
                else
                {
                    return GetExportedFileObject(key);
                }
            }

            public void AddImportedType( string name, Type type )
            {
                _importTable[name] = type;
            }
            /// <summary>
            /// Returns null instead of throwing when no context knows the alias, so callers must
            /// check the result.
            /// </summary>
            public Type GetImportedType( string name )
            {
                if (_importTable.ContainsKey(name))
                {
                    return _importTable[name];
                }
                else if (_host != null)
                {
                    return _host.GetImportedType(name);
                }

                return null;
            }

            public void AddAction( Action<object> action )
            {
                AddAction(action, null);
            }
            /// <summary>
            /// obj may be null; it is stored anyway to keep the pair intact.
            /// </summary>
            public void AddAction( Action<object> action, object obj)
            {
                _actionObjsList.Add(action);
                _actionObjsList.Add(obj);
            }
            public void DoActions()
            {
                // Runs actions in the order added, each with its paired object. Count is re-read
                // on every step, so actions queued by a running action also run in this call. The
                // list is not cleared, so a second call runs every action again.
                for (int i = 0; i < _actionObjsList.Count; i += 2)
                {
                    (_actionObjsList[i] as Action<object>).Invoke(_actionObjsList[i + 1]);
                }
            }
            
            /// <summary>
            /// Unlike the write side, this never falls back to the host; each context lazily
            /// creates its own default unless one is assigned.
            /// </summary>
            public ObjectConverter Converter
            {
                get
                {
                    if (_converterInstance == null)
                    {
                        _converterInstance = new ObjectConverter();
                    }
                    return _converterInstance;
                }
                set
                {
                    _converterInstance = value;
                }
            }
            private ObjectConverter _converterInstance;
            public XmlReaderHelper Helper
            {
                get
                {
                    return _helperInstance;
                }
            }
        }
    #endregion

    #region Common

    internal class XmlHelperBase
    {
        /// <summary>
        /// Joins with a colon only when prefix is non-empty: ("gc", "Item") gives "gc:Item", and
        /// (null, "Item") gives "Item".
        /// </summary>
        public string MakeXmlName(string prefix, string name)
        {
            if (prefix != null && prefix != string.Empty)
                return prefix + ":" + name;
            else
                return name;
        }
    }

    internal class XmlWriterHelper : XmlHelperBase
    {
        /// <summary>
        /// Copies Formatting, Indentation and IndentChar from host so a nested writer's output
        /// matches; nothing changes unless both writers are XmlTextWriter.
        /// </summary>
        public void ConfigXmlWriter(XmlWriter writer, XmlWriter host)
        {
            if (writer is XmlTextWriter && host is XmlTextWriter)
            {
                (writer as XmlTextWriter).Formatting = (host as XmlTextWriter).Formatting;
                (writer as XmlTextWriter).Indentation = (host as XmlTextWriter).Indentation;
                (writer as XmlTextWriter).IndentChar = (host as XmlTextWriter).IndentChar;
            }
        }
        /// <summary>
        /// Each fragment goes through WriteRaw, so it is written unescaped and must already be
        /// well-formed XML. A null array does nothing.
        /// </summary>
        public void WriteInnerXml(XmlWriter writer, params string[] innerXmlStrs)
        {
            if (innerXmlStrs == null) return;

            // In indented mode each fragment is framed by CRLF before and after, so two fragments
            // are separated by two line breaks.
            if (writer is XmlTextWriter && (writer as XmlTextWriter).Formatting == Formatting.Indented)
            {
                for (int j = 0; j < innerXmlStrs.Length; j++)
                {
                    writer.WriteWhitespace("\r\n");
                    writer.WriteRaw(innerXmlStrs[j]);
                    writer.WriteWhitespace("\r\n");
                }
            }
            else
            {
                for (int j = 0; j < innerXmlStrs.Length; j++)
                {
                    writer.WriteRaw(innerXmlStrs[j]);
                }
            }
        }
    }

    internal class XmlReaderHelper : XmlHelperBase
    {
        /// <summary>
        /// Always advances at least one node, then keeps reading while the current node is
        /// insignificant whitespace; comments and significant whitespace stop it. At end of input
        /// the node type becomes None, which also ends the loop.
        /// </summary>
        public void SkipWhitespaceAndRead(XmlReader reader)
        {
            do
            {
                reader.Read();
            } while (reader.NodeType == XmlNodeType.Whitespace);
        }
        public void XmlNameCheck(XmlReader reader, string name)
        {
            // Compares the qualified Name, prefix included, so "gc:Item" does not match "Item"; a
            // mismatch throws FormatException.
            if (reader.Name != name)
                throw new System.FormatException("[GrapeCity Xml Serialization] : Xml format is wrong.");
        }
        public void XmlNameCheck(XmlReader reader, string prefix, string name)
        {
            XmlNameCheck(reader, MakeXmlName(prefix, name));
        }
    }

    /// <summary>
    /// Encodes single values. Every method is virtual so a subclass can change encodings; a
    /// TypeConverter in option takes precedence over the one from analysis.
    /// </summary>
    internal class ObjectConverter
    {
        /// <summary>
        /// Null counts as convertible; otherwise only IsSerializable decides. When analysis is null
        /// it is built from the value's runtime type.
        /// </summary>
        public virtual bool CanConvertToAndFromBinary(object value, TypeAnalysis analysis, SerializationOptions option)
        {
            if (value == null) return true;

            if (analysis == null) analysis = TypeAnalysis.GetTypeAnalysis(value.GetType());

            Type type = analysis.Type;

            return type.IsSerializable;
        }
        /// <summary>
        /// Serializes the whole object graph with BinaryFormatter. Returns null for null or
        /// non-serializable values. MemoryStream.ToArray still works after Close.
        /// </summary>
        public virtual byte[] ConvertToBinary(object value, TypeAnalysis analysis, SerializationOptions option)
        {
            if (value == null) return null;

            if (analysis == null) analysis = TypeAnalysis.GetTypeAnalysis(value.GetType());

            Type type = analysis.Type;

            if (type.IsSerializable)
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                binaryFormatter.Serialize(ms, value);
                ms.Close();

                return ms.ToArray();
            }

            return null;
        }
        /// <summary>
        /// analysis is required because the bytes alone do not tell the expected type; null or
        /// empty bytes give null. ExpectedTypeBinder limits which types the stream may name, and a
        /// result that is not an instance of analysis.Type raises ArgumentNullException.
        /// </summary>
        public virtual object ConvertFromBinary(byte[] value, TypeAnalysis analysis, SerializationOptions option)
        {
            if (value == null || value.Length == 0) return null;

            if (analysis == null) throw new ArgumentNullException();

            Type type = analysis.Type;

            if (type.IsSerializable)
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream(value);
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Binder = new ExpectedTypeBinder(type);
                object obj = binaryFormatter.Deserialize(ms);
                if (!type.IsInstanceOfType(obj))
                {
                    throw new ArgumentNullException();
                }
                return obj;

            }

            return null;
        }
        /// <summary>
        /// True for null, string, primitives, DateTime and enums. Any other type needs a
        /// TypeConverter that converts both to and from string; decimal is not primitive, so it
        /// takes that path.
        /// </summary>
        public virtual bool CanConvertToAndFromString(object value, TypeAnalysis analysis, SerializationOptions option)
        {
            if (value == null) return true;

            if (analysis == null) analysis = TypeAnalysis.GetTypeAnalysis(value.GetType());

            Type type = analysis.Type;

            if (type == typeof(string))
            {
                return true;
            }
            else if (type.IsPrimitive || type == typeof(DateTime) || type.IsEnum)
            {
                return true;
            }
            else
            {
                TypeConverter converter = (option != null && option.TypeConverter != null) ? option.TypeConverter : analysis.TypeConverter;
                if (converter != null)
                {
                    if (converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        public virtual string ConvertToString(object value, TypeAnalysis analysis, SerializationOptions option)
        {
            if (value == null) return null;

            if (analysis == null) analysis = TypeAnalysis.GetTypeAnalysis(value.GetType());

            Type type = analysis.Type;

            if (type == typeof(string))
            {
                return (string)value;
            }
            else if (type.IsPrimitive || type == typeof(DateTime))
            {
                StringBuilder sb = new StringBuilder();
                XmlWriter writer = new XmlTextWriter(new StringWriter(sb));
                // WriteCharEntity writes a numeric entity, so 'A' becomes "&#x41;" and even
                // control characters stay representable; ConvertFromString decodes it again.
                if (type == typeof(char))
                {
                    writer.WriteCharEntity((char)value);
                }
                else
                {
                    // WriteValue uses culture-independent XML Schema formats: true becomes "true"
                    // and 1.5 becomes "1.5".
                    writer.WriteValue(value);
                }
                writer.Close();
                return sb.ToString();
            }
            else if (type.IsEnum)
            {
                // Gives the member name; flag combinations come out comma-separated, which
                // Enum.Parse accepts back.
                return value.ToString();
            }
            else
            {
                // Only ConvertTo is needed here, although CanConvertToAndFromString also requires
                // ConvertFrom.
                TypeConverter converter = (option != null && option.TypeConverter != null) ? option.TypeConverter : analysis.TypeConverter;
                if (converter != null)
                {
                    if (converter.CanConvertTo(typeof(string)))
                    {
                        return (string)converter.ConvertTo(value, typeof(string));
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Inverse of ConvertToString; analysis must be given because the target type cannot be
        /// inferred from text.
        /// </summary>
        public virtual object ConvertFromString(string value, TypeAnalysis analysis, SerializationOptions option)
        {
            if (value == null) return null;

            if (analysis == null) throw new ArgumentNullException();

            Type type = analysis.Type;

            if (type == typeof(string))
            {
                return value;
            }
            else if (type.IsPrimitive || type == typeof(DateTime))
            {
                // The text is placed inside a <v> element so the XML reader decodes entities and
                // parses schema formats, which means value must be valid element content, as
                // ConvertToString produces. Read moves onto the element, and the
                // ReadElementContent calls read its text.
                XmlReader reader = new XmlTextReader(new StringReader("<v>" + value + "</v>"));
                reader.Read();
                if (type == typeof(char))
                {
                    // After the reader decodes the entity, the text is a single character, which
                    // char.Parse requires.
                    return char.Parse(reader.ReadElementContentAsString());
                }
                else
                {
                    return reader.ReadElementContentAs(type, null);
                }
            }
            else if (type.IsEnum)
            {
                // Enum.Parse is case-sensitive here and accepts a name, a comma list of names or
                // numeric text.
                return Enum.Parse(type, value);
            }
            else
            {
                TypeConverter converter = (option != null && option.TypeConverter != null) ? option.TypeConverter : analysis.TypeConverter;
                if (converter != null)
                {
                    if (converter.CanConvertFrom(typeof(string)))
                    {
                        return converter.ConvertFrom(value);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Null is never saved to a file; otherwise the type must be serializable.
        /// </summary>
        public virtual bool CanSaveToAndLoadFromFile(object value, SerializationOptions option)
        {
            if (value == null) return false;

            return value.GetType().IsSerializable;
        }
        /// <summary>
        /// Picks an extension from the runtime type, so Bitmap counts as Image; anything else gets
        /// "bin". The extension does not change the format, because SaveToFile always writes
        /// BinaryFormatter data.
        /// </summary>
        public virtual string GetFileExtension(object value, SerializationOptions option)
        {
            if (value is Image)
            {
                return "bmp";
            }
            else if (value is Icon)
            {
                return "ico";
            }
            else if (value is Cursor)
            {
                return "cur";
            }
            else
            {
                return "bin";
            }
        }
        /// <summary>
        /// Writes into the caller's stream and leaves it open. value must not be null;
        /// non-serializable types throw ArgumentException.
        /// </summary>
        public virtual void SaveToFile(object value, Stream stream, SerializationOptions option)
        {
            if (value.GetType().IsSerializable)
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(stream, value);
            }
            else
            {
                throw new ArgumentException("Can not be saved to file.");
            }
        }
        /// <summary>
        /// Reads one graph from the stream's current position. No binder is set, so the returned
        /// type is whatever the stream recorded, and callers cast it.
        /// </summary>
        public virtual object LoadFromFile(Stream stream, SerializationOptions option)
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            return binaryFormatter.Deserialize(stream);
        }

        /// <summary>
        /// Restricts which types BinaryFormatter may create while reading bytes for an expected
        /// type.
        /// </summary>
        private sealed class ExpectedTypeBinder : System.Runtime.Serialization.SerializationBinder
        {
            private readonly Type _expected;
            public ExpectedTypeBinder(Type expected) { _expected = expected; }
            /// <summary>
            /// Resolves the type by its assembly-qualified name; an unresolved or disallowed type
            /// throws SerializationException, which stops Deserialize.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type t = Type.GetType(typeName + ", " + assemblyName);
                if (t == null || !IsAllowed(t))
                    throw new System.Runtime.Serialization.SerializationException("Type is not allowed: " + typeName);
                return t;
            }
            /// <summary>
            /// Arrays are judged by their element type. Primitives, enums, string, decimal and
            /// DateTime always pass. A generic type needs every argument to pass, and then its
            /// definition must be assignable to the expected type or come from the expected type's
            /// assembly. For expected Font, List&lt;string&gt; fails, because List&lt;&gt; is
            /// neither a Font nor in Font's assembly.
            /// </summary>
            private bool IsAllowed(Type t)
            {
                while (t.IsArray) t = t.GetElementType();
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)) return true;
                if (t.IsGenericType)
                {
                    foreach (Type a in t.GetGenericArguments())
                    {
                        if (!IsAllowed(a)) return false;
                    }
                    t = t.GetGenericTypeDefinition();
                }
                return _expected.IsAssignableFrom(t) || t.Assembly == _expected.Assembly;
            }
        }

        /// <summary>
        /// Base64 encoding, so {1, 2, 3} becomes "AQID"; a null array throws.
        /// </summary>
        public static string ConvertBinaryToString(byte[] value)
        {
            return System.Convert.ToBase64String(value);
        }
        /// <summary>
        /// Throws FormatException when the text is not valid Base64.
        /// </summary>
        public static byte[] ConvertStringToBinary(string value)
        {
            return System.Convert.FromBase64String(value);
        }
    }

    #endregion
