/*
 * Converts an object graph to and from an XML document made of three sections: a table of imported
 * types, a resources section of shared objects and embedded files, and the tree of the root
 * object. Serialization first writes the root into a scratch writer, because walking the graph
 * fills the SerializationContext with imported types, referenced objects and exported files. The
 * resources and clr sections are then written from that context, and all three fragments are
 * joined under one document element. Deserialization reads in the same order: it registers types,
 * rebuilds resources, runs deferred reference assignments, then reads the root. Both directions
 * pick a serializer per type, falling back to array, list and dictionary serializers and then to
 * this class's reflection-based member walk over a cached, sorted member list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

internal class ObjectSerializer
{
	/// <summary>
	/// Shorthand with no indentation, no preference for elements and no exported-file support.
	/// </summary>
	public string ObjectToXml (object obj)
	{
		return ObjectToXml (obj, false, false, false);
	}

	public string ObjectToXml (object obj, bool indented, bool tryToSerializeAsElement, bool supportExportedFile)
	{
		// The whole document is built in memory and returned as one string.
		StringBuilder sb = new StringBuilder ();
		XmlTextWriter writer = new XmlTextWriter (new StringWriter (sb));
		if (indented)
			writer.Formatting = Formatting.Indented;
		Serialize (obj, writer, tryToSerializeAsElement, supportExportedFile);
		// Closing the writer flushes what it buffered, so the builder holds the complete text
		// before ToString reads it.
		writer.Close ();
		return sb.ToString ();
	}

	public void Serialize (object obj, XmlWriter writer)
	{
		Serialize (obj, writer, false, false);
	}

	public void Serialize(object obj, XmlWriter writer, bool tryToSerializeAsElement, bool supportExportedFile)
	{
		// A fresh context per call collects the types, referenced objects and exported files met
		// while the core is written, and later sections are generated from it.
		SerializationContext context = new SerializationContext();
		context.SupportExportedFile = supportExportedFile;
		context.TryToSerializeAsElement = tryToSerializeAsElement;

		// The core must be written first: it is this pass that registers imported types,
		// referenced objects and exported files, which the resources and clr sections then
		// enumerate.
		StringBuilder coreSb = new StringBuilder();
		XmlTextWriter coreWriter = new XmlTextWriter(new StringWriter(coreSb));
		context.Helper.ConfigXmlWriter(coreWriter, writer);
		this.Serialize(obj, coreWriter, context, null, null);
		coreWriter.Close();

		// Serializing the content of a referenced object can import further types, which is why
		// the clr fragment is built only after the resources fragment.
		StringBuilder resourcesSb = new StringBuilder();
		XmlTextWriter resourcesWriter = new XmlTextWriter(new StringWriter(resourcesSb));
		context.Helper.ConfigXmlWriter(resourcesWriter, writer);
		resourcesWriter.WriteStartElement(context.Helper.MakeXmlName("gc", "resources"));
		this.SerializeResources(resourcesWriter, context, null);
		resourcesWriter.WriteEndElement();
		resourcesWriter.Close();

		StringBuilder clrSb = new StringBuilder();
		XmlTextWriter clrWriter = new XmlTextWriter(new StringWriter(clrSb));
		context.Helper.ConfigXmlWriter(clrWriter, writer);
		clrWriter.WriteStartElement(context.Helper.MakeXmlName("gc", "clr"));
		this.SerializeClr(clrWriter, context);
		clrWriter.WriteEndElement();
		clrWriter.Close();

		// Passing true writes standalone="yes" in the XML declaration.
		writer.WriteStartDocument (true);
		writer.WriteStartElement("gc", "coxs-document", "http://schemas.vendor.example/xml/serialization");
		// The fragments are emitted in clr, resources, core order, the order Deserialize reads
		// them back, so type names and resource ids are known before the root element refers to
		// them.
		context.Helper.WriteInnerXml(writer, new string[] { clrSb.ToString (), resourcesSb.ToString (), coreSb.ToString () });
		writer.WriteEndElement();
		writer.WriteEndDocument();
	}

	/// <summary>
	/// When typeAnalysis is null it comes from the runtime type of obj, so obj must then be
	/// non-null. A serializer registered for the type and options wins, then a default collection
	/// serializer, and only then this instance.
	/// </summary>
	public virtual void Serialize(object obj, XmlWriter writer, SerializationContext context, TypeAnalysis typeAnalysis, SerializationOptions attrAnalysis)
	{
		if (typeAnalysis == null)
			typeAnalysis = TypeAnalysis.GetTypeAnalysis(obj.GetType ());
		ObjectSerializer xs = TypeAnalysis.GetXmlSerializer(typeAnalysis, attrAnalysis);
		if (xs == null)
			xs = this.DefaultXmlSerializer (typeAnalysis, attrAnalysis);
		if (xs == null)
			xs = this;
		xs.ImplementSerialize (obj, writer, context, typeAnalysis, attrAnalysis);
	}

	/// <summary>
	/// Same dispatch as Serialize, but only the attributes and children are written, into an
	/// element the caller has already opened.
	/// </summary>
	public virtual void SerializeContent(object obj, XmlWriter writer, SerializationContext context, TypeAnalysis typeAnalysis, SerializationOptions attrAnalysis)
	{
		if (typeAnalysis == null)
			typeAnalysis = TypeAnalysis.GetTypeAnalysis (obj.GetType ());
		ObjectSerializer xs = TypeAnalysis.GetXmlSerializer (typeAnalysis, attrAnalysis);
		if (xs == null)
			xs = this.DefaultXmlSerializer (typeAnalysis, attrAnalysis);
		if (xs == null)
			xs = this;
		xs.ImplementSerializeContent (obj, writer, context, typeAnalysis, attrAnalysis);
	}

	/// <summary>
	/// Non-primitive value types and types with a default constructor are written member by member,
	/// since the reader can recreate them with Activator.CreateInstance. Other types need string or
	/// binary conversion; with neither, an exception is thrown. For example an int is primitive and
	/// takes the string branch, while a struct takes the member branch.
	/// </summary>
	protected virtual void ImplementSerialize(object obj, XmlWriter writer, SerializationContext context, TypeAnalysis typeAnalysis, SerializationOptions attrAnalysis)
	{
		if (typeAnalysis == null)
			typeAnalysis = TypeAnalysis.GetTypeAnalysis(obj.GetType ());

		if (!typeAnalysis.Type.IsPrimitive && (typeAnalysis.Type.IsValueType || typeAnalysis.HasDefaultConstructor))
		{
			writer.WriteStartElement (context.ImportType(typeAnalysis.Type));
			this.ImplementSerializeContent(obj, writer, context, typeAnalysis, attrAnalysis);
			writer.WriteEndElement();
		}
		else if (context.Converter.CanConvertToAndFromString(obj, typeAnalysis, attrAnalysis))
		{
			writer.WriteStartElement (context.ImportType(typeAnalysis.Type));
			writer.WriteValue(context.Converter.ConvertToString(obj, typeAnalysis, attrAnalysis));
			writer.WriteEndElement ();
		}
		else if (context.Converter.CanConvertToAndFromBinary(obj, typeAnalysis, attrAnalysis))
		{
			writer.WriteStartElement (context.ImportType(typeAnalysis.Type));
			// Binary data is turned into text and written as CDATA; ImplementDeserialize
			// recognises the CDATA node and converts it back.
			writer.WriteCData(ObjectConverter.ConvertBinaryToString(context.Converter.ConvertToBinary(obj, typeAnalysis, attrAnalysis)));
			writer.WriteEndElement ();
		}
		else
			throw new Exception ("The type " + typeAnalysis.Type.FullName + " can not be serialized to xml.");
	}

	protected virtual void ImplementSerializeContent(object obj, XmlWriter writer, SerializationContext context, TypeAnalysis typeAnalysis, SerializationOptions attrAnalysis)
	{
		// Objects that handle their own XML write their whole content here and skip the member
		// walk.
		if (obj is ICustomXmlSerializable)
		{
			(obj as ICustomXmlSerializable).Serialize(writer, context, attrAnalysis);
			return;
		}

		if (typeAnalysis == null)
			typeAnalysis = TypeAnalysis.GetTypeAnalysis (obj.GetType());
		// Members are split before anything is written because XmlWriter cannot add attributes to
		// an element once a child has started, so every attribute has to come first.
		List<KeyValuePair<MemberAnalysis, object>> listAttrToBeSerialized = new List<KeyValuePair<MemberAnalysis, object>> ();
		List<KeyValuePair<MemberAnalysis, object>> listElmToBeSerialized = new List<KeyValuePair<MemberAnalysis, object>> ();
		MemberAnalysis[] memberAnalysises = this.GetValidMembers(typeAnalysis);
		for (int i = 0; i < memberAnalysises.Length; i++)
		{
			if (!this.ShouldSerialize(obj, memberAnalysises[i], context))
				continue;
			// GetValue yields null when a property getter throws, so a failing getter is written
			// like a null value.
			object memberValue = this.GetValue(obj, memberAnalysises[i].MemberInfo);
			if (this.ToSerializeAsXmlAttribute(obj, memberAnalysises[i], memberValue, context))
				listAttrToBeSerialized.Add (new KeyValuePair<MemberAnalysis, object>(memberAnalysises[i], memberValue));
			else
				listElmToBeSerialized.Add (new KeyValuePair<MemberAnalysis, object>(memberAnalysises[i], memberValue));
		}
		for (int i = 0; i < listAttrToBeSerialized.Count; i++)
			this.WriteXmlAttribute(obj, listAttrToBeSerialized[i].Key, listAttrToBeSerialized[i].Value, writer, context);
		for (int i = 0; i < listElmToBeSerialized.Count; i++)
		{
			// The content member is written straight into the parent with no wrapping element;
			// GetValidMembers allows at most one per type.
			if (listElmToBeSerialized[i].Key.AttributeAnalysis.XmlContentAttribute != null)
				this.WriteXmlContent (obj, listElmToBeSerialized[i].Key, listElmToBeSerialized[i].Value, writer, context);
			else
				this.WriteXmlElement(obj, listElmToBeSerialized[i].Key, listElmToBeSerialized[i].Value, writer, context);
		}
	}

	/// <summary>
	/// The attribute value takes one of four forms: the prefixed null keyword, a converted string,
	/// the ref keyword plus a space plus an exported file name, or the ref keyword plus a space
	/// plus a referenced object id.
	/// </summary>
	protected virtual void WriteXmlAttribute (object obj, MemberAnalysis memberAnalysis, object memberValue, XmlWriter writer, SerializationContext context)
	{
		// With a null value the declared member type is analysed, since there is no runtime type.
		TypeAnalysis memberTypeAnalysis = TypeAnalysis.GetTypeAnalysis(memberValue == null ? memberAnalysis.Type : memberValue.GetType());
		writer.WriteStartAttribute(memberAnalysis.MemberInfo.Name);
		if (memberValue == null)
			writer.WriteValue(context.Helper.MakeXmlName (context.XmlKeywordPrefix, "null"));
		else if (context.Converter.CanConvertToAndFromString(memberValue, memberTypeAnalysis, memberAnalysis.AttributeAnalysis))
		{
			string str = context.Converter.ConvertToString(memberValue, memberTypeAnalysis, memberAnalysis.AttributeAnalysis);
			// A converted string that itself starts with the ref or val keyword and a space would
			// be read back as a reference or escape, so one more val keyword is put in front;
			// ReadXmlAttribute strips exactly one.
			if (str.StartsWith (context.Helper.MakeXmlName (context.XmlKeywordPrefix, "ref") + " ") || str.StartsWith (context.Helper.MakeXmlName (context.XmlKeywordPrefix, "val") + " "))
				str = context.Helper.MakeXmlName (context.XmlKeywordPrefix, "val") + " " + str;
			writer.WriteValue(str);
		}
		else if(context.SupportExportedFile && context.Converter.CanSaveToAndLoadFromFile(memberValue, memberAnalysis.AttributeAnalysis))
			writer.WriteValue(context.Helper.MakeXmlName (context.XmlKeywordPrefix, "ref") + " " + context.ExportFile(memberValue, context.Converter.GetFileExtension(memberValue, memberAnalysis.AttributeAnalysis)));
		else
			writer.WriteValue(context.Helper.MakeXmlName (context.XmlKeywordPrefix, "ref") + " " + context.ReferObject(memberValue));
		// Exactly one attribute is always opened and closed here, whichever branch wrote the
		// value.
		writer.WriteEndAttribute ();
	}

	protected virtual void WriteXmlElement (object obj, MemberAnalysis memberAnalysis, object memberValue, XmlWriter writer, SerializationContext context)
	{
		this.WriteXmlElementOrContent(obj, memberAnalysis, memberValue, writer, context, false);
	}

	protected virtual void WriteXmlContent (object obj, MemberAnalysis memberAnalysis, object memberValue, XmlWriter writer, SerializationContext context)
	{
		this.WriteXmlElementOrContent(obj, memberAnalysis, memberValue, writer, context, true);
	}

	/// <summary>
	/// With writeContent false the value goes inside an element named after the member; with true
	/// it goes directly into the parent element.
	/// </summary>
	private void WriteXmlElementOrContent (object obj, MemberAnalysis memberAnalysis, object memberValue, XmlWriter writer, SerializationContext context, bool writeContent)
	{
		MemberInfo memberInfo = memberAnalysis.MemberInfo;
		Type memberValueType = memberValue == null ? memberAnalysis.Type : memberValue.GetType();
		TypeAnalysis memberValueTypeAnalysis = TypeAnalysis.GetTypeAnalysis(memberValueType);
		if (!writeContent)
			writer.WriteStartElement(memberAnalysis.MemberInfo.Name);

		// The runtime type differs from the declared one only for a non-null value of a derived or
		// boxed type. A value type is then written as a nested element named by its own type, and
		// a reference type becomes a ref attribute pointing at a resource entry that records the
		// real type.
		if (memberValueType != memberAnalysis.Type)
		{
			if (memberValueType.IsValueType)
				this.Serialize(memberValue, writer, context, null, null);
			else
			{
				writer.WriteStartAttribute(context.Helper.MakeXmlName(context.XmlKeywordPrefix, "ref"));
				// Strings are never exported to files here, even when the converter could save
				// them.
				if (memberValueType != typeof(string) && context.SupportExportedFile && context.Converter.CanSaveToAndLoadFromFile(memberValue, memberAnalysis.AttributeAnalysis))
					writer.WriteValue(context.Helper.MakeXmlName (context.XmlKeywordPrefix, "ref") + " " + context.ExportFile(memberValue, context.Converter.GetFileExtension(memberValue, memberAnalysis.AttributeAnalysis)));
				else
					writer.WriteValue(context.Helper.MakeXmlName (context.XmlKeywordPrefix, "ref") + " " + context.ReferObject(memberValue));
				writer.WriteEndAttribute();
			}
		}
		else if (memberValueType.IsArray && memberValue != null)
			this.Serialize(memberValue, writer, context, null, null);
		else if (memberValue == null)
			writer.WriteValue(context.Helper.MakeXmlName(context.XmlKeywordPrefix, "null"));
		else if (context.Converter.CanConvertToAndFromString(memberValue, memberValueTypeAnalysis, memberAnalysis.AttributeAnalysis))
			writer.WriteString(context.Converter.ConvertToString(memberValue, memberValueTypeAnalysis, memberAnalysis.AttributeAnalysis));
		else if (memberValueType.IsValueType)
			this.Serialize(memberValue, writer, context, null, null);
		else if (this.ToSerializeContent(memberAnalysis, memberValue, context.Converter))
			this.SerializeContent(memberValue, writer, context, null, null);
		else
		{
			// Remaining reference types are stored once in resources and pointed to by id, so an
			// object reached from several members is written a single time.
			writer.WriteStartAttribute(context.Helper.MakeXmlName (context.XmlKeywordPrefix, "ref"));
			if (context.SupportExportedFile && context.Converter.CanSaveToAndLoadFromFile(memberValue, memberAnalysis.AttributeAnalysis))
				writer.WriteValue(context.Helper.MakeXmlName (context.XmlKeywordPrefix, "ref") + " " + context.ExportFile(memberValue, context.Converter.GetFileExtension(memberValue, memberAnalysis.AttributeAnalysis)));
			else
				writer.WriteValue(context.Helper.MakeXmlName (context.XmlKeywordPrefix, "ref") + " " + context.ReferObject(memberValue));
			writer.WriteEndAttribute();
		}

		if (!writeContent)
			writer.WriteEndElement();
	}

	/// <summary>
	/// Fields are always written. A property is written only if it has a PropertyDescriptor, whose
	/// ShouldSerializeValue applies ShouldSerialize methods or DefaultValueAttribute comparisons
	/// and so can leave out default values.
	/// </summary>
	protected virtual bool ShouldSerialize(object obj, MemberAnalysis memberAnalysis, SerializationContext context)
	{
		if (memberAnalysis.MemberInfo is FieldInfo)
			return true;
		if (memberAnalysis.PropertyDescriptor == null)
			return false;
		return memberAnalysis.PropertyDescriptor.ShouldSerializeValue (obj);
	}

	/// <summary>
	/// Explicit markers decide first, content then element then attribute; then
	/// TryToSerializeAsElement forces elements. Otherwise derived-type and array values go to
	/// elements, string-convertible values to attributes, other value types to elements, and
	/// remaining reference types to a ref attribute unless they must be filled in place. For
	/// example a string member holding a string becomes an attribute, while a get-only list
	/// property becomes an element.
	/// </summary>
	protected virtual bool ToSerializeAsXmlAttribute(object obj, MemberAnalysis memberAnalysis, object memberValue, SerializationContext context)
	{
		if (memberAnalysis.AttributeAnalysis.XmlContentAttribute != null)
			return false;
		if (memberAnalysis.AttributeAnalysis.XmlElementAttribute != null)
			return false;
		if (memberAnalysis.AttributeAnalysis.XmlAttributeAttribute != null)
			return true;

		if (context.TryToSerializeAsElement)
			return false;

		Type memberValueType = memberValue == null ? memberAnalysis.Type : memberValue.GetType();
		if (memberValueType != memberAnalysis.Type)
			return false;
		if (memberValueType.IsArray)
			return false;
		if (context.Converter.CanConvertToAndFromString(memberValue, TypeAnalysis.GetTypeAnalysis(memberValueType), memberAnalysis.AttributeAnalysis))
			return true;
		if (memberValueType.IsValueType)
			return false;
		return !this.ToSerializeContent(memberAnalysis, memberValue, context.Converter);
	}

	private bool ToSerializeContent(MemberAnalysis memberAnalysis, object memberValue, ObjectConverter converter)
	{
		// A null value is never filled in place, because there is no instance to fill.
		if (memberValue == null)
			return false;
		Type memberValueType = memberValue.GetType();

		// A property without a setter can only be restored by filling the instance it already
		// returns.
		if ((memberAnalysis.MemberInfo is PropertyInfo) && !(memberAnalysis.MemberInfo as PropertyInfo).CanWrite)
			return true;
		if (memberAnalysis.AttributeAnalysis.XmlElementAttribute != null && memberAnalysis.AttributeAnalysis.XmlElementAttribute.ForceAsReadOnly)
			return true;
		if (memberAnalysis.AttributeAnalysis.DesignerSerializationVisibilityAttribute != null && memberAnalysis.AttributeAnalysis.DesignerSerializationVisibilityAttribute.Visibility == DesignerSerializationVisibility.Content)
			return true;

		// Beyond the explicit cases, in-place filling is the last resort: it is chosen only when
		// the type has no default constructor and the converter can neither convert it to and from
		// a string or binary nor save it to a file.
		if (TypeAnalysis.GetTypeAnalysis (memberValueType).HasDefaultConstructor)
			return false;
		if (converter.CanConvertToAndFromString(memberValue, null, memberAnalysis.AttributeAnalysis))
			return false;
		if (converter.CanConvertToAndFromBinary(memberValue, null, memberAnalysis.AttributeAnalysis))
			return false;
		if (converter.CanSaveToAndLoadFromFile(memberValue, memberAnalysis.AttributeAnalysis))
			return false;
		return true;
	}

	/// <summary>
	/// Writes each referenced object as an element named by its type import name with an id
	/// attribute. Serialize passes null for filesDirectory, so exported files are embedded as
	/// CDATA; with a directory they are written there as separate files joined with a backslash.
	/// </summary>
	protected void SerializeResources(XmlWriter writer, SerializationContext context, string filesDirectory)
	{
		context.EnumerateReferencedObjects (
			delegate (object referencedObj)
			{
				Type importedType = referencedObj.GetType ();
				TypeAnalysis objTypeAnalysis = TypeAnalysis.GetTypeAnalysis (importedType);
				writer.WriteStartElement(context.ImportType (importedType));
				writer.WriteStartAttribute(context.Helper.MakeXmlName (context.XmlKeywordPrefix, "id"));
				writer.WriteValue(context.GetReferencedObjectId(referencedObj));
				writer.WriteEndAttribute();
				// A referenced object with no default constructor and neither conversion gets an
				// element holding only its id.
				if (objTypeAnalysis.HasDefaultConstructor)
					this.SerializeContent (referencedObj, writer, context, null, null);
				else if (context.Converter.CanConvertToAndFromString(referencedObj, objTypeAnalysis, null))
					writer.WriteValue(context.Converter.ConvertToString(referencedObj, objTypeAnalysis, null));
				else if (context.Converter.CanConvertToAndFromBinary(referencedObj, objTypeAnalysis, null))
					writer.WriteCData(ObjectConverter.ConvertBinaryToString(context.Converter.ConvertToBinary(referencedObj, objTypeAnalysis, null)));
				writer.WriteEndElement();
			}
		);
		if (filesDirectory == null)
		{
			context.EnumerateExportedFileObjects(
				delegate (object exportedFileObj)
				{
					writer.WriteStartElement(context.Helper.MakeXmlName (context.XmlKeywordPrefix, "embedded-file"));
					writer.WriteStartAttribute(context.Helper.MakeXmlName (context.XmlKeywordPrefix, "name"));
					writer.WriteValue(context.GetExportedFileName(exportedFileObj));
					writer.WriteEndAttribute();
					// Each exported object is saved into memory and its bytes written as CDATA
					// text; DeserializeResources reverses this with LoadFromFile.
					MemoryStream ms = new MemoryStream();
					context.Converter.SaveToFile(exportedFileObj, ms, null);
					writer.WriteCData(ObjectConverter.ConvertBinaryToString(ms.ToArray()));
					ms.Close();
					writer.WriteEndElement();
				}
			);
		}
		else
		{
			context.EnumerateExportedFileObjects (
				delegate (object exportedFileObj)
				{
					FileStream fs = new FileStream (filesDirectory + "\\" + context.GetExportedFileName (exportedFileObj), FileMode.Create, FileAccess.Write);
					context.Converter.SaveToFile (exportedFileObj, fs, null);
					fs.Close ();
				}
			);
		}
	}

	/// <summary>
	/// Writes one import element per imported type, pairing the import name used as element name in
	/// the other sections with an assembly-qualified CLR type name.
	/// </summary>
	protected void SerializeClr(XmlWriter writer, SerializationContext context)
	{
		context.EnumerateImportedTypes (
			delegate (Type type)
			{
				writer.WriteStartElement (context.Helper.MakeXmlName (context.XmlKeywordPrefix, "import"));
				writer.WriteStartAttribute (context.Helper.MakeXmlName (context.XmlKeywordPrefix, "name"));
				writer.WriteValue (context.GetImportedTypeName (type));
				writer.WriteEndAttribute ();
				writer.WriteStartAttribute (context.Helper.MakeXmlName (context.XmlKeywordPrefix, "clr-type"));
				// A SerializationTypeAttribute declared directly on the type (inherited ones are
				// not looked up) replaces the recorded CLR type, so the reader creates the
				// substitute type for elements with this import name.
				object[] xmlTypeAttributes = type.GetCustomAttributes (typeof(SerializationTypeAttribute), false);
				if (xmlTypeAttributes != null && xmlTypeAttributes.Length > 0 && (xmlTypeAttributes [0] as SerializationTypeAttribute).Type != null)
					writer.WriteValue ((xmlTypeAttributes [0] as SerializationTypeAttribute).Type.AssemblyQualifiedName);
				else
				writer.WriteValue(type.AssemblyQualifiedName);
				writer.WriteEndAttribute();
				writer.WriteEndElement();
			}
		);
	}

	public object XmlToObject(string xml)
	{
		XmlTextReader r = new XmlTextReader (new StringReader (xml));
		// With no resolver the reader loads no external entities or DTDs referenced by the text.
		r.XmlResolver = null;
		object obj = Deserialize (r);
		r.Close ();
		return obj;
	}

	public object Deserialize(XmlReader reader)
	{
		DeserializationContext context = new DeserializationContext();

		// Two reads are expected to reach the document element, matching the declaration-then-root
		// layout that Serialize writes.
		context.Helper.SkipWhitespaceAndRead(reader);
		context.Helper.SkipWhitespaceAndRead(reader);
		// The keyword prefix is taken from the document when its prefix is bound to the
		// serialization namespace, so keyword lookups below follow whatever prefix the writer
		// used.
		if (reader.Prefix != null && reader.Prefix.Length > 0 && reader.LookupNamespace(reader.Prefix) == "http://schemas.vendor.example/xml/serialization")
			context.XmlKeywordPrefix = reader.Prefix;
		context.Helper.XmlNameCheck(reader, context.XmlKeywordPrefix, "coxs-document");

		context.Helper.SkipWhitespaceAndRead (reader);
		context.Helper.XmlNameCheck(reader, context.XmlKeywordPrefix, "clr");
		this.DeserializeClr(reader, context);

		context.Helper.XmlNameCheck(reader, context.XmlKeywordPrefix, "resources");
		this.DeserializeResources(reader, context, null);

		// Deferred reference assignments queued while resources were read run here, once every
		// resource id has been registered, and before the root element is read.
		context.DoActions ();
		return this.Deserialize(reader, context, null);
	}

	public virtual object Deserialize(XmlReader reader, DeserializationContext context, SerializationOptions attrAnalysis)
	{
		// The element name is resolved to a type only to choose a serializer; an element named
		// with the array keyword maps to int[], which DefaultXmlSerializer routes to the array
		// serializer.
		Type type = this.GetTypeInXmlReader(reader, context);
		TypeAnalysis typeAnalysis = TypeAnalysis.GetTypeAnalysis(type);
		ObjectSerializer xs = TypeAnalysis.GetXmlSerializer(typeAnalysis, attrAnalysis);
		if (xs == null)
			xs = this.DefaultXmlSerializer(typeAnalysis, attrAnalysis);
		if (xs == null)
			xs = this;
		return xs.ImplementDeserialize(reader, context, attrAnalysis);
	}

	public virtual void DeserializeContent(object obj, XmlReader reader, DeserializationContext context, SerializationOptions attrAnalysis)
	{
		Type type = obj.GetType ();
		ObjectSerializer xs = TypeAnalysis.GetXmlSerializer(TypeAnalysis.GetTypeAnalysis(type), attrAnalysis);
		// A registered serializer takes priority; only without one does an object that handles its
		// own XML read its content itself.
		if (xs == null && obj is ICustomXmlSerializable)
			(obj as ICustomXmlSerializable).Deserialize(reader, context, attrAnalysis);
		else
		{
			if (xs == null)
				xs = this.DefaultXmlSerializer (TypeAnalysis.GetTypeAnalysis (type), attrAnalysis);
			if (xs == null)
				xs = this;
			xs.ImplementDeserializeContent (obj, reader, context, attrAnalysis);
		}
	}

	protected virtual object ImplementDeserialize(XmlReader reader, DeserializationContext context, SerializationOptions attrAnalysis)
	{
		// The element name is the import name registered from the clr section, so the reader must
		// be positioned on a typed element.
		Type type = context.GetImportedType(reader.Name);
		TypeAnalysis typeAnalysis = TypeAnalysis.GetTypeAnalysis(type);

		// Mirrors ImplementSerialize: a constructible type is created and filled member by member.
		// If construction throws, the whole element is skipped and null is returned.
		if (!type.IsPrimitive && (type.IsValueType || typeAnalysis.HasDefaultConstructor))
		{
			object res;
			try { res = Activator.CreateInstance (type); }
			catch { reader.Skip (); return null; }
			this.ImplementDeserializeContent(res, reader, context, attrAnalysis);
			context.Helper.SkipWhitespaceAndRead(reader);
			return res;
		}
		// Otherwise the first child decides the format: CDATA is binary, Text is a string, and an
		// empty element or any other node yields null.
		if (!reader.IsEmptyElement)
		{
			context.Helper.SkipWhitespaceAndRead(reader);
			if (reader.NodeType == XmlNodeType.CDATA)
			{
				object res = context.Converter.ConvertFromBinary(ObjectConverter.ConvertStringToBinary(reader.Value), TypeAnalysis.GetTypeAnalysis(type), attrAnalysis);
				// The two reads move past the value node and the closing tag.
				context.Helper.SkipWhitespaceAndRead(reader);
				context.Helper.SkipWhitespaceAndRead(reader);
				return res;
			}
			if (reader.NodeType == XmlNodeType.Text)
			{
				object res = context.Converter.ConvertFromString(reader.Value, TypeAnalysis.GetTypeAnalysis(type), attrAnalysis);
				context.Helper.SkipWhitespaceAndRead(reader);
				context.Helper.SkipWhitespaceAndRead(reader);
				return res;
			}
		}
		context.Helper.SkipWhitespaceAndRead(reader);
		return null;
	}

	protected virtual void ImplementDeserializeContent(object obj, XmlReader reader, DeserializationContext context, SerializationOptions attrAnalysis)
	{
		Type type = obj.GetType ();
		// Member names must be unique per type, since Dictionary.Add throws on a repeated name.
		Dictionary<string, MemberAnalysis> nameMemberMapping = new Dictionary<string, MemberAnalysis> ();
		MemberAnalysis[] memberAnalysises = this.GetValidMembers(TypeAnalysis.GetTypeAnalysis(type));
		MemberAnalysis contentMemberAnalysis = null;
		for (int i = 0; i < memberAnalysises.Length; i++)
		{
			nameMemberMapping.Add(memberAnalysises[i].MemberInfo.Name, memberAnalysises[i]);
			if (memberAnalysises[i].AttributeAnalysis.XmlContentAttribute != null)
				contentMemberAnalysis = memberAnalysises[i];
		}
		// Attributes whose names match no member, such as keyword attributes, are passed over.
		for (int i = 0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);
			if (nameMemberMapping.ContainsKey(reader.Name))
				this.ReadXmlAttribute(obj, nameMemberMapping[reader.Name], reader, context);
		}
		// Moving back to the element is required before IsEmptyElement and Name refer to the
		// element again rather than its last attribute.
		reader.MoveToElement();

		if (reader.IsEmptyElement)
			return;

		// The loop ends at the closing tag carrying the same name as the element being read.
		string currNodeName = reader.Name;
		context.Helper.SkipWhitespaceAndRead(reader);
		while (true)
		{
			if (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == currNodeName))
			{
				if (reader.NodeType != XmlNodeType.Element && reader.NodeType != XmlNodeType.Text && reader.NodeType != XmlNodeType.CDATA)
					context.Helper.SkipWhitespaceAndRead(reader);

				// Child elements named after a member are read into it; text or CDATA goes to the
				// content member when the type has one, and anything else is skipped.
				if (reader.NodeType == XmlNodeType.Element && nameMemberMapping.ContainsKey(reader.Name))
					this.ReadXmlElement(obj, nameMemberMapping[reader.Name], reader, context);
				else if (contentMemberAnalysis != null)
				{
					if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
						this.ReadXmlElement(obj, contentMemberAnalysis, reader, context);
				}
				context.Helper.SkipWhitespaceAndRead(reader);
			}
			else
				break;
		}
	}

	/// <summary>
	/// Reverses WriteXmlAttribute. A reference whose id is already registered is assigned at once;
	/// any other is queued as an action that DoActions runs once all resources exist.
	/// </summary>
	protected virtual void ReadXmlAttribute(object obj, MemberAnalysis memberAnalysis, XmlReader reader, DeserializationContext context)
	{
		if (reader.Value == context.Helper.MakeXmlName (context.XmlKeywordPrefix, "null"))
			this.SetValue(obj, memberAnalysis.MemberInfo, null);
		else if (reader.Value.StartsWith (context.Helper.MakeXmlName (context.XmlKeywordPrefix, "ref") + " "))
		{
			string key = reader.Value.Substring ((context.Helper.MakeXmlName ("gc", "ref") + " ").Length);
			if (context.IsResourceKey(key))
				this.SetValue(obj, memberAnalysis.MemberInfo, context.GetResourceObject(key));
			else
				context.AddAction(
					delegate (object o)
					{
						this.SetValue(obj, memberAnalysis.MemberInfo, context.GetResourceObject(key));
					}
				);
		}
		else
		{
			// One leading val keyword is removed, undoing the escape WriteXmlAttribute adds; the
			// string is then converted using the declared member type.
			string str = reader.Value;
			if (str.StartsWith (context.Helper.MakeXmlName ("gc", "val") + " "))
				str = str.Substring ((context.Helper.MakeXmlName ("gc", "val") + " ").Length);
			Type type = memberAnalysis.Type;
			this.SetValue(obj, memberAnalysis.MemberInfo, context.Converter.ConvertFromString(str, TypeAnalysis.GetTypeAnalysis(type), memberAnalysis.AttributeAnalysis));
		}
	}

	/// <summary>
	/// If the current value must be filled in place, its content is read into that instance. When
	/// the reader is not on an element named after the member, the node is read as a
	/// self-describing typed value. Otherwise the member element holds either a ref attribute or a
	/// single child: null keyword text, a string, CDATA binary, or a nested typed element.
	/// </summary>
	protected virtual void ReadXmlElement(object obj, MemberAnalysis memberAnalysis, XmlReader reader, DeserializationContext context)
	{
		MemberInfo memberInfo = memberAnalysis.MemberInfo;
		object memberValue = this.GetValue(obj, memberInfo);
		if (this.ToSerializeContent(memberAnalysis, memberValue, context.Converter))
			this.DeserializeContent(memberValue, reader, context, null);
		else if (reader.Name != memberInfo.Name)
			this.SetValue(obj, memberInfo, this.Deserialize(reader, context, null));
		else
		{
			string refKey = reader.GetAttribute(context.Helper.MakeXmlName (context.XmlKeywordPrefix, "ref"));
			if (refKey != null)
			{
				// The ref attribute carries the ref keyword plus a space before the id, as the
				// writer produced it, so that prefix is cut off before the id lookup.
				if (refKey.StartsWith (context.Helper.MakeXmlName (context.XmlKeywordPrefix, "ref") + " "))
					refKey = refKey.Substring ((context.Helper.MakeXmlName ("gc", "ref") + " ").Length);
				if (context.IsResourceKey(refKey))
					this.SetValue(obj, memberInfo, context.GetResourceObject(refKey));
				else
				{
					context.AddAction(
						delegate
						{
							this.SetValue(obj, memberInfo, context.GetResourceObject(refKey));
						}
					);
				}
			}
			else
			{
				context.Helper.SkipWhitespaceAndRead (reader);
				if (reader.NodeType == XmlNodeType.Text)
				{
					if (reader.Value == context.Helper.MakeXmlName (context.XmlKeywordPrefix, "null"))
						this.SetValue(obj, memberInfo, null);
					else
					{
						object[] memberAttributes = memberInfo.GetCustomAttributes(true);
						Type type = memberAnalysis.Type;
						this.SetValue(obj, memberInfo, context.Converter.ConvertFromString(reader.Value, TypeAnalysis.GetTypeAnalysis(type), memberAnalysis.AttributeAnalysis));
					}
				}
				else if (reader.NodeType == XmlNodeType.CDATA)
				{
					object[] memberAttributes = memberInfo.GetCustomAttributes(true);
					Type type = memberAnalysis.Type;
					this.SetValue(obj, memberInfo, context.Converter.ConvertFromBinary(ObjectConverter.ConvertStringToBinary(reader.Value), TypeAnalysis.GetTypeAnalysis(type), memberAnalysis.AttributeAnalysis));
				}
				else
				{
					object[] memberAttributes = memberInfo.GetCustomAttributes(true);
					this.SetValue(obj, memberInfo, this.Deserialize(reader, context, memberAnalysis.AttributeAnalysis));
				}
			}
		}
	}

	/// <summary>
	/// Text is trimmed before conversion and CDATA is treated as binary; on any other node type the
	/// member is left unchanged.
	/// </summary>
	protected virtual void ReadXmlContent(object obj, MemberAnalysis memberAnalysis, XmlReader reader, DeserializationContext context)
	{
		if (reader.NodeType == XmlNodeType.Text)
		{
			Type type = memberAnalysis.Type;
			this.SetValue(obj, memberAnalysis.MemberInfo, context.Converter.ConvertFromString(reader.Value.Trim(), TypeAnalysis.GetTypeAnalysis(type), memberAnalysis.AttributeAnalysis));
		}
		else if (reader.NodeType == XmlNodeType.CDATA)
		{
			Type type = memberAnalysis.Type;
			this.SetValue(obj, memberAnalysis.MemberInfo, context.Converter.ConvertFromBinary(ObjectConverter.ConvertStringToBinary(reader.Value), TypeAnalysis.GetTypeAnalysis(type), memberAnalysis.AttributeAnalysis));
		}
	}

	/// <summary>
	/// Each import element registers its name with the type loaded from the assembly-qualified
	/// name; Type.GetType returns null for a type it cannot load. The loop stops at the first node
	/// that is not an import, and the final read is expected to leave the reader on the resources
	/// element.
	/// </summary>
	protected void DeserializeClr(XmlReader reader, DeserializationContext context)
	{
		context.Helper.SkipWhitespaceAndRead (reader);
		while (reader.Name == context.Helper.MakeXmlName (context.XmlKeywordPrefix, "import"))
		{
			string name = reader.GetAttribute(context.Helper.MakeXmlName (context.XmlKeywordPrefix, "name"));
			string clrTypeName = reader.GetAttribute(context.Helper.MakeXmlName (context.XmlKeywordPrefix, "clr-type"));
			context.AddImportedType(name, Type.GetType(clrTypeName));
			context.Helper.SkipWhitespaceAndRead (reader);
		}
		context.Helper.SkipWhitespaceAndRead (reader);
	}

	protected void DeserializeResources(XmlReader reader, DeserializationContext context, string filesDirectory)
	{
		if (filesDirectory != null)
		{
			string[] fileNames = Directory.GetFiles (filesDirectory);
		}
		// An empty resources element holds nothing to register.
		if (!reader.IsEmptyElement)
		{
			context.Helper.SkipWhitespaceAndRead(reader);
			while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == context.Helper.MakeXmlName("gc", "resources")))
			{
				// If an item left the reader on a closing tag, it is moved past before the next
				// item is checked.
				if (reader.NodeType == XmlNodeType.EndElement)
					context.Helper.SkipWhitespaceAndRead(reader);

				// An embedded file is a name attribute and a CDATA child; its bytes are loaded
				// through the converter and registered under that name.
				if (reader.Name == context.Helper.MakeXmlName (context.XmlKeywordPrefix, "embedded-file"))
				{
					string fileName = reader.GetAttribute(context.Helper.MakeXmlName (context.XmlKeywordPrefix, "name"));
					context.Helper.SkipWhitespaceAndRead(reader);
					MemoryStream ms = new MemoryStream (ObjectConverter.ConvertStringToBinary(reader.Value));
					context.Helper.SkipWhitespaceAndRead (reader);
					object fileObj = context.Converter.LoadFromFile (ms, null);
					context.AddExportedFile (fileName, fileObj);
					context.Helper.SkipWhitespaceAndRead (reader);
				}
				else
				{
					Type importedType = context.GetImportedType(reader.Name);
					string id = reader.GetAttribute(context.Helper.MakeXmlName (context.XmlKeywordPrefix, "id"));
					// Any other child is a typed resource element, deserialized and registered
					// under its id so references can resolve to it.
					object resourceObj = this.Deserialize(reader, context, null);
					context.AddReference(id, resourceObj);
				}
			}
		}
		context.Helper.SkipWhitespaceAndRead(reader);
	}

	// a MemberAnalysis can occur in 5 layers
	// 1, whether a member is ignored(never seen by the serializer)
	// 2, whether a member is xml serializable(with make sense to the process of serialization and deserialization)
	// 3, whether a xml serializable member is xml content (some members should be serialized into xml content, and others)
	// 	  must to be xml attribute/xml element)
	// 4, whether a xml serializable, not xml content is xml attribute
	// 5, whether a xml serializable, not xml content nor xml attribute is xml element

	protected MemberAnalysis[] GetValidMembers(TypeAnalysis typeAnalysis)
	{
		// Results are cached per type in this serializer instance, because IsValidMember is
		// virtual and may differ between serializers. The first call filters the members, allows
		// at most one content member (FormatException otherwise) and sorts them.
		if (this.members.ContainsKey(typeAnalysis))
			return this.members[typeAnalysis];

		MemberAnalysis[] memberAnalysises = typeAnalysis.MembersAnalysis;
		List<MemberAnalysis> result = new List<MemberAnalysis> ();
		for (int i = 0; i < memberAnalysises.Length; i++)
		{
			if (this.IsValidMember(memberAnalysises[i]))
				result.Add(memberAnalysises[i]);
		}

		bool hasXmlContent = false;
		for (int i = 0; i < result.Count; i++)
		{
			if (result[i].AttributeAnalysis.XmlContentAttribute != null)
			{
				if (hasXmlContent)
					throw new FormatException ("More than one xml content in " + typeAnalysis.Type.Name + ".");
				hasXmlContent = true;
			}
		}
		// Lower Order comes first and equal orders fall back to string.Compare on the member name.
		// For example B and A at order 0 and C at order -1 sort as C, A, B.
		result.Sort(
			delegate (MemberAnalysis analysisA, MemberAnalysis analysisB)
			{
				int orderA = analysisA.Order;
				int orderB = analysisB.Order;
				if (orderA == orderB)
					return string.Compare(analysisA.MemberInfo.Name, analysisB.MemberInfo.Name);
				if (orderA > orderB)
					return 1;
				return -1;
			}
		);
		this.members[typeAnalysis] = result.ToArray ();

		return this.members[typeAnalysis];
	}
	/// <summary>
	/// Filtered, sorted member lists keyed by type analysis, filled on first use by
	/// GetValidMembers.
	/// </summary>
	private Dictionary<TypeAnalysis, MemberAnalysis[]> members = new Dictionary<TypeAnalysis, MemberAnalysis[]>();

	/// <summary>
	/// Checks run in precedence order: XmlInclude includes, XmlIgnore excludes, Hidden visibility
	/// excludes, Content visibility and ForceAsReadOnly include. After that a field counts unless
	/// marked NonSerialized, and a property counts if it can be read.
	/// </summary>
	protected virtual bool IsValidMember(MemberAnalysis memberAnalysis)
	{
		if (memberAnalysis.AttributeAnalysis.XmlIncludeAttribute != null)
			return true;
		if (memberAnalysis.AttributeAnalysis.XmlIgnoreAttribute != null)
			return false;

		if (memberAnalysis.AttributeAnalysis.DesignerSerializationVisibilityAttribute != null)
		{
			if (memberAnalysis.AttributeAnalysis.DesignerSerializationVisibilityAttribute.Visibility == DesignerSerializationVisibility.Hidden)
				return memberAnalysis.AttributeAnalysis.XmlIncludeAttribute != null;
			if (memberAnalysis.AttributeAnalysis.DesignerSerializationVisibilityAttribute.Visibility == DesignerSerializationVisibility.Content)
				return true;
		}

		if (memberAnalysis.AttributeAnalysis.XmlElementAttribute != null && memberAnalysis.AttributeAnalysis.XmlElementAttribute.ForceAsReadOnly)
			return true;
		if (memberAnalysis.MemberInfo is FieldInfo)
			return !(memberAnalysis.MemberInfo as FieldInfo).IsNotSerialized;
		if (memberAnalysis.MemberInfo is PropertyInfo)
			return (memberAnalysis.MemberInfo as PropertyInfo).CanRead;

		return false;
	}

	/// <summary>
	/// Errors from setting a field propagate, while any failure setting a property, including a
	/// missing setter, is swallowed and the old value stays.
	/// </summary>
	protected virtual void SetValue(object obj, MemberInfo memberInfo, object memberValue)
	{
		if (memberInfo is FieldInfo)
			(memberInfo as FieldInfo).SetValue(obj, memberValue);
		else
		{
			try { (memberInfo as PropertyInfo).SetValue(obj, memberValue, null); }
			catch {}
		}
	}

	/// <summary>
	/// A property getter that throws yields null, and the caller cannot tell this apart from a real
	/// null value.
	/// </summary>
	protected virtual object GetValue(object obj, MemberInfo memberInfo)
	{
		if (memberInfo is FieldInfo)
			return (memberInfo as FieldInfo).GetValue(obj);
		else
			try { return (memberInfo as PropertyInfo).GetValue(obj, null);}
			catch {}
		return null;
	}

	/// <summary>
	/// Arrays are tested before IList because arrays implement IList. When this instance is already
	/// the matching collection serializer, null is returned so dispatch falls back to this instance
	/// instead of handing the type to another collection serializer.
	/// </summary>
	private ObjectSerializer DefaultXmlSerializer(TypeAnalysis typeAnalysis, SerializationOptions attrAnalysis)
	{
		Type type = typeAnalysis.Type;
		if (type.IsArray)
		{
			if (!(this is ArraySerializer))
			{
				if (this.xmlArraySerialization == null)
					this.xmlArraySerialization = new ArraySerializer();
				return this.xmlArraySerialization;
			}
			else
				return null;
		}
		if (typeof(IList).IsAssignableFrom(type))
		{
			if (!(this is ListSerializer))
			{
				if (this.xmlListSerialization == null)
					this.xmlListSerialization = new ListSerializer();
				return this.xmlListSerialization;
			}
			else
				return null;
		}
		if (typeof(IDictionary).IsAssignableFrom(type))
		{
			if (!(this is DictionarySerializer))
			{
				if (this.xmlDictionarySerialization == null)
					this.xmlDictionarySerialization = new DictionarySerializer();
				return this.xmlDictionarySerialization;
			}
			else
				return null;
		}
		return null;
	}
	/// <summary>
	/// Collection serializers are created on first need and reused for the lifetime of this
	/// serializer.
	/// </summary>
	private ListSerializer xmlListSerialization;
	private DictionarySerializer xmlDictionarySerialization;
	private ArraySerializer xmlArraySerialization;

	private Type GetTypeInXmlReader(XmlReader reader, DeserializationContext context)
	{
		if (reader.Name == context.Helper.MakeXmlName (context.XmlKeywordPrefix, "array"))
			return typeof (int[]);
		return context.GetImportedType(reader.Name);
	}

	/// <summary>
	/// Names of the elements, attributes and keywords that make up the document format, with the
	/// serialization namespace and its default prefix.
	/// </summary>
	internal static class SerializationConstants
	{
		public const string XmlNamespace = "http://schemas.vendor.example/xml/serialization";
		public const string Prefix = "gc";
		public const string DocumentElement = "coxs-document";
		public const string ClrElement = "clr";
		public const string ImportElement = "import";
		public const string NameAttribute = "name";
		public const string ClrTypeAttribute = "clr-type";
		public const string ResourcesElement = "resources";
		public const string EmbeddedFileElement = "embedded-file";
		public const string IdAttribute = "id";
		public const string RefAttribute = "ref";
		public const string RefKeyword = "ref";
		public const string ValKeyword = "val";
		public const string NullValue = "null";
		public const string Space = " ";
	}
}
