/*
 * Converts an object graph to an XML document and back by reflecting over fields and properties.
 * On the write side, the object is written to a buffer first. While that happens, an
 * XmlWriterContext gathers the CLR types it imports, the objects it refers to by id and the values
 * it exports as files. Those become a clr section and a resources section, and the three parts are
 * merged under one root element in the order clr, resources, object. Reading follows the same
 * order: it registers imported types, rebuilds resources, runs deferred reference assignments,
 * then reads the object. Every dispatch step picks a custom serializer from type analysis, else a
 * built-in array, list or dictionary serializer, else this instance.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Xml.Serialization {
	using System;
	using System.Text;
	using System.Xml;
	using System.IO;
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;


	// Gets called when the serializer's Serialize or Deserialize methods are called.
	// The serializer may also call itself again to do the serialization or derialization.

	internal class XmlSerializer {
		#region Implementation

		/// <summary>
		/// Uses the defaults: no indentation, plain members allowed as XML attributes, and no
		/// exported files, so file-capable values are referenced by id instead.
		/// </summary>
		public string ObjectToXml(object o) {
			return ObjectToXml(o, false, false, false);
		}


		/// <summary>
		/// Builds the whole document in memory and returns it as a string. tryToSerializeAsElement
		/// pushes members without an explicit attribute marker into child elements.
		/// supportEmbededFile lets values the converter can save as files go into the resources
		/// section as embedded files.
		/// </summary>
		public string ObjectToXml(object o, bool indented, bool tryToSerializeAsElement, bool supportEmbededFile) {

			StringBuilder objectBuilder = new StringBuilder();
			XmlTextWriter objectWriter = new XmlTextWriter(new StringWriter(objectBuilder));
			if (indented)
				objectWriter.Formatting = Formatting.Indented;
			Serialize(o, objectWriter, tryToSerializeAsElement, supportEmbededFile);
			// Closing flushes the text writer, so the builder holds the complete document before
			// ToString reads it.
			objectWriter.Close();

			return objectBuilder.ToString();
		}



		/// <summary>
		/// Same defaults as the one-argument ObjectToXml, but writes to a caller-supplied writer.
		/// </summary>
		public void Serialize(object o, XmlWriter writer) {
			Serialize(o, writer, false, false);
		}

		// Gets called by the ObjectToXml method.

		public void Serialize(object o, XmlWriter writer, bool tryToSerializeAsElement, bool supportEmbededFile) {

			// One context is shared by every recursive call of this run; it accumulates the
			// imported types, referenced objects and exported files that the later sections
			// enumerate.
			XmlWriterContext context = new XmlWriterContext();
			context.SupportExportedFile = supportEmbededFile;
			context.TryToSerializeAsElement = tryToSerializeAsElement;

			// this stringbuilder gets the xml represent the object

			StringBuilder objectBuilder = new StringBuilder();
			// The object part is written first because writing it is what fills the context that
			// the resources and clr parts are built from.
			XmlTextWriter objectWriter = new XmlTextWriter(new StringWriter(objectBuilder));
			context.Helper.ConfigXmlWriter(objectWriter, writer);

			Serialize(o, objectWriter, context, null, null);


			objectWriter.Close();

			// this stringbuilder gets the xml represent the referenced files

			StringBuilder resourcesBuilder = new StringBuilder();
			// Resources are written before the clr part because serializing each referenced object
			// calls ImportType and may add types the clr part must list.
			XmlTextWriter resourcesWriter = new XmlTextWriter(new StringWriter(resourcesBuilder));
			context.Helper.ConfigXmlWriter(resourcesWriter, writer);

			resourcesWriter.WriteStartElement(context.Helper.MakeXmlName(XmlSerializer.Keywords.xml_default_prefix, XmlSerializer.Keywords.xml_resources_element_name));
			// A null directory makes exported files go inline as embedded-file elements inside the
			// resources section rather than onto disk.
			SerializeResources(resourcesWriter, context, null);
			resourcesWriter.WriteEndElement();


			resourcesWriter.Close();

			// this stringbuilder gets the xml represent the clr types

			StringBuilder clrBuilder = new StringBuilder();
			// Built last so it lists every type imported while writing both the object part and
			// the resources part, even though it comes first in the merged document.
			XmlTextWriter clrWriter = new XmlTextWriter(new StringWriter(clrBuilder));
			context.Helper.ConfigXmlWriter(clrWriter, writer);

			clrWriter.WriteStartElement(context.Helper.MakeXmlName(XmlSerializer.Keywords.xml_default_prefix, XmlSerializer.Keywords.xml_clr_element_name));
			SerializeClr(clrWriter, context);
			clrWriter.WriteEndElement();

			clrWriter.Close();
			// Passing true writes an XML declaration marked standalone.
			writer.WriteStartDocument(true);

			// write the "root" element of the xml file: gc:coxs-document, which is defined in the document itself.
			writer.WriteStartElement(
			              XmlSerializer.Keywords.xml_default_prefix,
			              XmlSerializer.Keywords.xml_default_doucment_element_name,
			              XmlSerializer.Keywords.xml_namesapce);

			// merge the 3 parts together
			context.Helper.WriteInnerXml(writer, clrBuilder.ToString(), resourcesBuilder.ToString(), objectBuilder.ToString());

			writer.WriteEndElement();

			writer.WriteEndDocument();
		}

		/// <summary>
		/// Computes the type analysis if absent, which needs o to be non-null, then picks the
		/// serializer: a custom one from the type and custom attribute analysis first, then a
		/// built-in collection serializer, then this instance, and lets it write the full element.
		/// </summary>
		public virtual void Serialize(object o, XmlWriter writer, XmlWriterContext context, TypeAnalysis typeAnalysis, AttributeAnalysis customAttributeAnalysis) {

			if (typeAnalysis == null)
				typeAnalysis = TypeAnalysis.GetTypeAnalysis(o.GetType());

			// Always prefer the custom serializer passed in.
			XmlSerializer serializer = TypeAnalysis.GetXmlSerializer(typeAnalysis, customAttributeAnalysis);

			if (serializer == null)
				serializer = GetBuildInXmlSerializer(typeAnalysis, customAttributeAnalysis);

			if (serializer == null) // default serializer
				serializer = this;

			serializer.ImplementSerialize(o, writer, context, typeAnalysis, customAttributeAnalysis);
		}


		/// <summary>
		/// Same serializer choice as Serialize, but the chosen serializer writes only attributes
		/// and child content into an element the caller has already opened, as used for members
		/// filled in place.
		/// </summary>
		public virtual void SerializeContent(object o, XmlWriter writer, XmlWriterContext context, TypeAnalysis typeAnalysis, AttributeAnalysis customAttributeAnalysis) {

			if (typeAnalysis == null)
				typeAnalysis = TypeAnalysis.GetTypeAnalysis(o.GetType());

			// Always prefer the custom serializer passed in.
			XmlSerializer serializer = TypeAnalysis.GetXmlSerializer(typeAnalysis, customAttributeAnalysis);

			if (serializer == null)
				serializer = GetBuildInXmlSerializer(typeAnalysis, customAttributeAnalysis);

			if (serializer == null) // default serializer
				serializer = this;

			serializer.ImplementSerializeContent(o, writer, context, typeAnalysis, customAttributeAnalysis);
		}

		// Gets called to serialize an object.

		protected virtual void ImplementSerialize(object o, XmlWriter writer, XmlWriterContext context, TypeAnalysis typeAnalysis, AttributeAnalysis customAttributeAnalysis) {

			// Computed again because subclasses may call this directly with a null analysis.
			if (typeAnalysis == null)
				typeAnalysis = TypeAnalysis.GetTypeAnalysis(o.GetType());

			// Non-primitive structs and classes with a parameterless constructor become an element
			// named by the type's imported alias with their members inside, since the reader can
			// recreate them with Activator.CreateInstance. For example, a struct takes this path,
			// while an int, being primitive, falls through to string conversion.
			if (!typeAnalysis.Type.IsPrimitive)
				if (typeAnalysis.Type.IsValueType || typeAnalysis.HasDefaultConstructor) {

					writer.WriteStartElement(context.ImportType(typeAnalysis.Type));
					ImplementSerializeContent(o, writer, context, typeAnalysis, customAttributeAnalysis);
					writer.WriteEndElement();

					return;
				}

			// Types that cannot be constructed empty are stored whole: as text if the converter
			// can round-trip a string, otherwise as binary in a CDATA section.
			if (context.Converter.CanConvertToAndFromString(o, typeAnalysis, customAttributeAnalysis)) {

				writer.WriteStartElement(context.ImportType(typeAnalysis.Type));
				writer.WriteValue(context.Converter.ConvertToString(o, typeAnalysis, customAttributeAnalysis));
				writer.WriteEndElement();

				return;
			}

			if (context.Converter.CanConvertToAndFromBinary(o, typeAnalysis, customAttributeAnalysis)) {

				writer.WriteStartElement(context.ImportType(typeAnalysis.Type));
				writer.WriteCData(XmlConverter.ConvertBinaryToString(context.Converter.ConvertToBinary(o, typeAnalysis, customAttributeAnalysis)));
				writer.WriteEndElement();

				return;
			}

			// Reached when the type is neither constructible nor convertible to string or binary.
			throw new Exception("The type " + typeAnalysis.Type.FullName + " can not be serialized to xml.");
		}

		// Gets called to serialize the content of an object.

		protected virtual void ImplementSerializeContent(object o, XmlWriter writer, XmlWriterContext context, TypeAnalysis typeAnalysis, AttributeAnalysis customAttributeAnalysis) {

			// Objects implementing IXmlSerializable write their own content and bypass the member
			// reflection below.
			if (o is IXmlSerializable) {
				((IXmlSerializable)o).Serialize(writer, context, customAttributeAnalysis);
				return;
			}

			if (typeAnalysis == null)
				typeAnalysis = TypeAnalysis.GetTypeAnalysis(o.GetType());

			// Members are split into two lists because XmlWriter accepts attributes only before
			// any child content of the open element, so every attribute is written before any
			// child element.
			List<KeyValuePair<MemberAnalysis, object>> attributeMembers = new List<KeyValuePair<MemberAnalysis, object>>();
			List<KeyValuePair<MemberAnalysis, object>> elementMembers = new List<KeyValuePair<MemberAnalysis, object>>();

			// The member list is cached per type and sorted by Order then name, so the output
			// order is stable between runs.
			MemberAnalysis[] members = GetValidMembers(typeAnalysis);

			for (int i = 0; i < members.Length; i++) {
				if (ShouldSerialize(o, members[i], context)) {

					// GetValue yields null for a property whose getter throws, so such a member is
					// written as null.
					object value = GetValue(o, members[i].MemberInfo);

					if (ToSerializeAsXmlAttribute(o, members[i], value, context))
						attributeMembers.Add(new KeyValuePair<MemberAnalysis, object>(members[i], value));
					else
						elementMembers.Add(new KeyValuePair<MemberAnalysis, object>(members[i], value));
				}
			}

			for (int i = 0; i < attributeMembers.Count; i++)
				WriteXmlAttribute(o, attributeMembers[i].Key, attributeMembers[i].Value, writer, context);


			// The single member marked as XML content is written as bare text or CDATA inside the
			// parent element rather than in its own child element.
			for (int i = 0; i < elementMembers.Count; i++)
				if (elementMembers[i].Key.AttributeAnalysis.XmlContentAttribute != null)
					WriteXmlContent(o, elementMembers[i].Key, elementMembers[i].Value, writer, context);
				else
					WriteXmlElement(o, elementMembers[i].Key, elementMembers[i].Value, writer, context);

		}



		#region Serialization

		/// <summary>
		/// Writes one XML attribute named after the member. Its value is the null keyword for null,
		/// the converted string when the converter can round-trip it, a ref keyword plus exported
		/// file name when files are supported, or a ref keyword plus the object's reference id
		/// otherwise.
		/// </summary>
		protected virtual void WriteXmlAttribute(object o, MemberAnalysis memberAnalysis, object value, XmlWriter writer, XmlWriterContext context) {

			// For null the declared member type stands in, because there is no runtime type to
			// inspect.
			Type valueType = value == null ? memberAnalysis.Type : value.GetType();

			TypeAnalysis valueTypeAnalysis = TypeAnalysis.GetTypeAnalysis(valueType);

			writer.WriteStartAttribute(memberAnalysis.MemberInfo.Name);

			if (value == null)
				writer.WriteValue(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_null));

			else if (context.Converter.CanConvertToAndFromString(value, valueTypeAnalysis, memberAnalysis.AttributeAnalysis)) {


				string xml = context.Converter.ConvertToString(value, valueTypeAnalysis, memberAnalysis.AttributeAnalysis);

				// A attribute that starts with "ref" or "val" also need to be prefixed with "val",
				// so that when deserializing, the "ref" and "val" could be disambiguated.
				if (xml.StartsWith(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_ref) + " ")
				    || xml.StartsWith(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_val) + " ")) {
					// The reader strips exactly one leading val marker, so a string that itself
					// begins with the val marker and a space, say VAL x, is written as VAL VAL x
					// and read back as VAL x.
					xml = context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_val) + " " + xml;
				}
				writer.WriteValue(xml);
			} else if (context.SupportExportedFile && context.Converter.CanSaveToAndLoadFromFile(value, memberAnalysis.AttributeAnalysis)) {

				// ExportFile records the value in the context, so SerializeResources writes it out
				// later under the returned name.
				writer.WriteValue(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_ref) + " " + context.ExportFile(value, context.Converter.GetFileExtension(value, memberAnalysis.AttributeAnalysis)));
			} else
				writer.WriteValue(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_ref) + " " + context.ReferObject(value));
			writer.WriteEndAttribute();

		}

		/// <summary>
		/// Writes the member inside its own child element named after the member.
		/// </summary>
		protected virtual void WriteXmlElement(object o, MemberAnalysis memberAnalysis, object value, XmlWriter writer, XmlWriterContext context) {

			InternalWriteXmlElementOrXmlContent(o, memberAnalysis, value, writer, context, false);
		}

		/// <summary>
		/// Writes the member directly into the parent element, without a wrapping element.
		/// </summary>
		protected virtual void WriteXmlContent(object o, MemberAnalysis memberAnalysis, object value, XmlWriter writer, XmlWriterContext context) {


			InternalWriteXmlElementOrXmlContent(o, memberAnalysis, value, writer, context, true);

		}


		#region Write Element or Content

		/// <summary>
		/// Handles a member whose value goes into an element. When the runtime type differs from
		/// the declared type, a value type is nested as a typed element so the reader learns its
		/// real type, and a reference type becomes a ref attribute pointing into resources. When
		/// the types match, the value is written in one of several forms: arrays nested, null as
		/// the null keyword, convertible values as text, structs nested, in-place objects as bare
		/// content, and anything else as a ref attribute.
		/// </summary>
		private void InternalWriteXmlElementOrXmlContent(object o, MemberAnalysis memberAnalysis, object value, XmlWriter writer, XmlWriterContext context, bool isContent) {

			MemberInfo m = memberAnalysis.MemberInfo;
			Type valueType = value == null ? memberAnalysis.Type : value.GetType();

			TypeAnalysis valueTypeAnalysis = TypeAnalysis.GetTypeAnalysis(valueType);

			if (!isContent)
				writer.WriteStartElement(memberAnalysis.MemberInfo.Name);

			// For example, a member declared as object holding an int is written as a nested
			// element named by the int alias. The same member holding a string gets a ref
			// attribute instead, and strings are never exported as files.
			if (valueType != memberAnalysis.Type) {

				if (valueType.IsValueType)
					Serialize(value, writer, context, null, null);
				else {
					writer.WriteStartAttribute(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_ref));

					if (valueType != typeof(string) && context.SupportExportedFile && context.Converter.CanSaveToAndLoadFromFile(value, memberAnalysis.AttributeAnalysis))
						writer.WriteValue(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_ref) + " " + context.ExportFile(value, context.Converter.GetFileExtension(value, memberAnalysis.AttributeAnalysis)));
					else
						writer.WriteValue(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_ref) + " " + context.ReferObject(value));

					writer.WriteEndAttribute();
				}
			} else

																						#region Value is of same type as field
			if (valueType.IsArray && value != null)
				Serialize(value, writer, context, null, null);
			else if (value == null)
				writer.WriteValue(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_null));
			else if (context.Converter.CanConvertToAndFromString(value, valueTypeAnalysis, memberAnalysis.AttributeAnalysis))
				writer.WriteString(context.Converter.ConvertToString(value, valueTypeAnalysis, memberAnalysis.AttributeAnalysis));
			else if (valueType.IsValueType)
				Serialize(value, writer, context, null, null);
			else if (IsContentSerialization(memberAnalysis, value, context.Converter))
				SerializeContent(value, writer, context, null, null);
			else {
				// The attribute value repeats the ref keyword before the id; ReadXmlElement
				// removes that prefix before looking the id up.
				writer.WriteStartAttribute(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_ref));

				if (context.SupportExportedFile && context.Converter.CanSaveToAndLoadFromFile(value, memberAnalysis.AttributeAnalysis))
					writer.WriteValue(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_ref) + " " + context.ExportFile(value, context.Converter.GetFileExtension(value, memberAnalysis.AttributeAnalysis)));
				else
					writer.WriteValue(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_ref) + " " + context.ReferObject(value));

				writer.WriteEndAttribute();
			}
			#endregion

			// Only the element form opened a wrapping element, so only it closes one.
			if (!isContent)
				writer.WriteEndElement();
		}
		#endregion




		// Gets called to test whether a member of an object
		// should be serialized

		protected virtual bool ShouldSerialize(object o, MemberAnalysis memberAnalysis, XmlWriterContext context) {


			// A field that passed member validation is always written; a property is written only
			// when its PropertyDescriptor reports ShouldSerializeValue, which consults
			// ShouldSerialize methods and DefaultValueAttribute.
			if (memberAnalysis.MemberInfo is FieldInfo)
				return true;


			if (memberAnalysis.PropertyDescriptor == null)
				return false;

			return memberAnalysis.PropertyDescriptor.ShouldSerializeValue(o);
		}



		/// <summary>
		/// Decides attribute versus element in priority order. Explicit content or element markers
		/// force an element, and an explicit attribute marker forces an attribute. Then the
		/// TryToSerializeAsElement option forces an element. After that, only values of exactly the
		/// declared, non-array type that the converter can turn into a string, or plain reference
		/// types that end up as a ref id, go to attributes. Structs and in-place objects need child
		/// content.
		/// </summary>
		protected virtual bool ToSerializeAsXmlAttribute(object o, MemberAnalysis memberAnalysis, object value, XmlWriterContext context) {

			if (memberAnalysis.AttributeAnalysis.XmlContentAttribute != null)
				return false;


			if (memberAnalysis.AttributeAnalysis.XmlElementAttribute != null)
				return false;

			if (memberAnalysis.AttributeAnalysis.XmlAttributeAttribute != null)
				return true;

			if (context.TryToSerializeAsElement)
				return false;

			Type valueType = value == null ? memberAnalysis.Type : value.GetType();

			if (valueType != memberAnalysis.Type)
				return false;

			if (valueType.IsArray)
				return false;

			if (context.Converter.CanConvertToAndFromString(value, TypeAnalysis.GetTypeAnalysis(valueType), memberAnalysis.AttributeAnalysis))
				return true;

			if (valueType.IsValueType)
				return false;

			if (IsContentSerialization(memberAnalysis, value, context.Converter))
				return false;

			return true;
		}


		/// <summary>
		/// True when the member's existing object should be filled in place instead of being
		/// replaced. That holds for a non-writable property, ForceAsReadOnly,
		/// DesignerSerializationVisibility.Content, or a type with no parameterless constructor
		/// that the converter cannot handle as string, binary or file. A null value gives false
		/// because there is nothing to fill. ReadXmlElement applies the same test to the value
		/// present after construction, so both sides must reach the same answer.
		/// </summary>
		bool IsContentSerialization(MemberAnalysis memberAnalysis, object value, XmlConverter converter) {

			if (value == null)
				return false;

			Type type = value.GetType();

			if ((memberAnalysis.MemberInfo is System.Reflection.PropertyInfo) && !(memberAnalysis.MemberInfo as System.Reflection.PropertyInfo).CanWrite)
				return true;

			if (memberAnalysis.AttributeAnalysis.XmlElementAttribute != null && memberAnalysis.AttributeAnalysis.XmlElementAttribute.ForceAsReadOnly)
				return true;

			if (memberAnalysis.AttributeAnalysis.DesignerSerializationVisibilityAttribute != null && memberAnalysis.AttributeAnalysis.DesignerSerializationVisibilityAttribute.Visibility == System.ComponentModel.DesignerSerializationVisibility.Content)
				return true;



			// Such an object cannot be recreated on read, so only its members are written and
			// later read into the instance the owner already holds.
			if (!TypeAnalysis.GetTypeAnalysis(type).HasDefaultConstructor)
				if (converter.CanConvertToAndFromString(value, null, memberAnalysis.AttributeAnalysis) == false &&
						converter.CanConvertToAndFromBinary(value, null, memberAnalysis.AttributeAnalysis) == false &&
						converter.CanSaveToAndLoadFromFile(value, memberAnalysis.AttributeAnalysis) == false)
					return true;

			return false;
		}








		/// <summary>
		/// Writes each referenced object as an element named by its imported type, with an id
		/// attribute; constructible types get their members and others get string text or binary
		/// CDATA. If neither applies, the element stays empty. Exported files follow, either
		/// embedded as CDATA elements or, when a directory is given, written there as separate
		/// files.
		/// </summary>
		protected void SerializeResources(XmlWriter writer, XmlWriterContext context, string filesDirectory) {
			context.EnumerateReferencedObjects(delegate (object o) {

				Type type = o.GetType();
				TypeAnalysis typeAnalysis = TypeAnalysis.GetTypeAnalysis(type);

				// ImportType here can register new types after the object part was written, which
				// is why the clr part is built afterwards.
				writer.WriteStartElement(context.ImportType(type));

				writer.WriteStartAttribute(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_id_attribute_name));
				writer.WriteValue(context.GetReferencedObjectId(o));
				writer.WriteEndAttribute();

				if (typeAnalysis.HasDefaultConstructor)
					SerializeContent(o, writer, context, null, null);

				else if (context.Converter.CanConvertToAndFromString(o, typeAnalysis, null)) {
					writer.WriteValue(context.Converter.ConvertToString(o, typeAnalysis, null));
				} else if (context.Converter.CanConvertToAndFromBinary(o, typeAnalysis, null)) {
					writer.WriteCData(XmlConverter.ConvertBinaryToString(context.Converter.ConvertToBinary(o, typeAnalysis, null)));
				}

				writer.WriteEndElement();
			});
		   
			if (filesDirectory == null) {
				context.EnumerateExportedFileObjects(delegate (object o) {

					writer.WriteStartElement(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_embeddedfile_element_name));
					writer.WriteStartAttribute(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_name_attribute_name));
					writer.WriteValue(context.GetExportedFileName(o));
					writer.WriteEndAttribute();

					// The converter saves into memory, and the bytes are turned into text with
					// ConvertBinaryToString so they fit inside CDATA.
					MemoryStream stream = new MemoryStream();
					context.Converter.SaveToFile(o, stream, null);

					writer.WriteCData(XmlConverter.ConvertBinaryToString(stream.ToArray()));
					stream.Close();

					writer.WriteEndElement();
				});

			} else {

				context.EnumerateExportedFileObjects(delegate (object o) {

					// FileMode.Create overwrites an existing file of the same name, and the path
					// is joined with a backslash separator.
					FileStream stream = new FileStream(filesDirectory + "\\" + context.GetExportedFileName(o), FileMode.Create, FileAccess.Write);
					context.Converter.SaveToFile(o, stream, null);
					stream.Close();
				});
			}
		}

		/// <summary>
		/// Writes one import element per imported type, pairing the alias used as element names
		/// with an assembly-qualified type name. An XmlTypeAttribute declared directly on the type
		/// (inherited ones are not searched) with a non-null Type replaces the recorded type, so
		/// the reader instantiates that type instead.
		/// </summary>
		protected void SerializeClr(XmlWriter writer, XmlWriterContext context) {

			context.EnumerateImportedTypes(delegate(System.Type type) {

				writer.WriteStartElement(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_import_element_name));

				writer.WriteStartAttribute(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_name_attribute_name));
				writer.WriteValue(context.GetImportedTypeName(type));
				writer.WriteEndAttribute();

				writer.WriteStartAttribute(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_clrtype_attribute_name));

				object[] attributes = type.GetCustomAttributes(typeof(XmlTypeAttribute), false);

				if (attributes != null && attributes.Length > 0 && ((XmlTypeAttribute)attributes[0]).Type != null)
					writer.WriteValue(((XmlTypeAttribute)attributes[0]).Type.AssemblyQualifiedName);
				else
					writer.WriteValue(type.AssemblyQualifiedName);

				writer.WriteEndAttribute();



				writer.WriteEndElement();

			});
		}

		#endregion





		#region Deserialization

		/// <summary>
		/// Setting XmlResolver to null stops the reader from resolving external DTDs or entities
		/// while parsing.
		/// </summary>
		public object XmlToObject(string xml) {
			XmlTextReader reader = new XmlTextReader(new StringReader(xml));
			reader.XmlResolver = null;
			object o = this.Deserialize(reader);
			reader.Close();
			return o;
		}

		// This method gets called by the XmlToObject method.
		// The method is required.

		public object Deserialize(XmlReader reader) {

			// Reads the sections in the order Serialize writes them; the context collects the type
			// aliases, resources and deferred actions the object part needs.
			XmlReaderContext context = new XmlReaderContext();

			// read root element
			context.Helper.SkipWhitespaceAndRead(reader);

			// The second read is expected to reach the root element, after the declaration written
			// by WriteStartDocument.
			context.Helper.SkipWhitespaceAndRead(reader);
			// The prefix the root binds to the serializer namespace becomes the keyword prefix for
			// all later name checks, so documents using a prefix other than the default still
			// match.
			if (reader.Prefix != null && reader.Prefix.Length > 0 && reader.LookupNamespace(reader.Prefix) == Keywords.xml_namesapce)
				context.XmlKeywordPrefix = reader.Prefix;
			context.Helper.XmlNameCheck(reader, context.XmlKeywordPrefix, Keywords.xml_default_doucment_element_name);

			// read clr
			context.Helper.SkipWhitespaceAndRead(reader);
			context.Helper.XmlNameCheck(reader, context.XmlKeywordPrefix, Keywords.xml_clr_element_name);
			DeserializeClr(reader, context);

			// read resources
			context.Helper.XmlNameCheck(reader, context.XmlKeywordPrefix, Keywords.xml_resources_element_name);
			// Resources must be registered before the object part is read, so that ref ids in it
			// can be resolved immediately.
			DeserializeResources(reader, context, null);

			// Runs the assignments queued while reading resources for ids that were not yet
			// registered at that point; by now every resource id is known.
			context.DoActions();

			// read object
			object o = this.Deserialize(reader, context, null);

			return o;
		}

		/// <summary>
		/// Expects the reader on an element named by an imported type alias, resolves it to a type
		/// and dispatches in the same order as the write side: custom, built-in, then this
		/// instance.
		/// </summary>
		public virtual object Deserialize(XmlReader reader, XmlReaderContext context, AttributeAnalysis customAttributeAnalysis) {

			Type type = GetImportedType(reader, context);
			TypeAnalysis typeAnalysis = TypeAnalysis.GetTypeAnalysis(type);

			// Always prefer custom serializer passed in.
			XmlSerializer serializer = TypeAnalysis.GetXmlSerializer(typeAnalysis, customAttributeAnalysis);

			if (serializer == null)
				serializer = GetBuildInXmlSerializer(typeAnalysis, customAttributeAnalysis);

			if (serializer == null)
				serializer = this;

			return serializer.ImplementDeserialize(reader, context, customAttributeAnalysis);
		}

		/// <summary>
		/// Fills an existing object from the current element. A custom serializer wins, then
		/// IXmlSerializable, then the built-in collection serializers, then this instance's member
		/// reading.
		/// </summary>
		public virtual void DeserializeContent(object o, XmlReader reader, XmlReaderContext context, AttributeAnalysis customAttributeAnalysis) {

			XmlSerializer serializer = null;
			Type type = o.GetType();


			serializer = TypeAnalysis.GetXmlSerializer(TypeAnalysis.GetTypeAnalysis(type), customAttributeAnalysis);

			if (serializer == null)
				if (o is IXmlSerializable) {

					((IXmlSerializable)o).Deserialize(reader, context, customAttributeAnalysis);
					return;
				} else
					serializer = GetBuildInXmlSerializer(TypeAnalysis.GetTypeAnalysis(type), customAttributeAnalysis);

			// default serializer
			if (serializer == null)
				serializer = this;

			serializer.ImplementDeserializeContent(o, reader, context, customAttributeAnalysis);

		}

		// Gets called to deserialize an object.
		protected virtual object ImplementDeserialize(XmlReader reader, XmlReaderContext context, AttributeAnalysis customAttributeAnalysis) {

			// Mirrors ImplementSerialize: a struct or class with a parameterless constructor is
			// created and filled from attributes and children, while other types are rebuilt from
			// CDATA as binary or from text as a string.
			Type type = context.GetImportedType(reader.Name);
			TypeAnalysis typeAnalysis = TypeAnalysis.GetTypeAnalysis(type);

			if (!type.IsPrimitive)
				if (type.IsValueType || typeAnalysis.HasDefaultConstructor) {
					object o;
					try {
						// If construction throws, the whole element is skipped and null is
						// returned rather than failing the document.
						o = System.Activator.CreateInstance(type);
					} catch {
						reader.Skip();
						return null;
					}
					ImplementDeserializeContent(o, reader, context, customAttributeAnalysis);

					// Moves off the element's end tag, or off the element itself if it was empty,
					// so the caller continues at the next sibling.
					context.Helper.SkipWhitespaceAndRead(reader);
					return o;
				}

			if (reader.IsEmptyElement == false) {

				context.Helper.SkipWhitespaceAndRead(reader);

				// deserialize from binary content
				if (reader.NodeType == XmlNodeType.CDATA) {
					object o = context.Converter.ConvertFromBinary(XmlConverter.ConvertStringToBinary(reader.Value), TypeAnalysis.GetTypeAnalysis(type), customAttributeAnalysis);
					// The first read leaves the CDATA node and the second leaves the end tag.
					context.Helper.SkipWhitespaceAndRead(reader);
					context.Helper.SkipWhitespaceAndRead(reader);
					return o;
				}

				// for string and embeded files
				if (reader.NodeType == XmlNodeType.Text) {
					object o = context.Converter.ConvertFromString(reader.Value, TypeAnalysis.GetTypeAnalysis(type), customAttributeAnalysis);
					context.Helper.SkipWhitespaceAndRead(reader);
					context.Helper.SkipWhitespaceAndRead(reader);
					return o;
				}
			}

			// An empty element or unexpected content yields null after stepping past the current
			// node.
			context.Helper.SkipWhitespaceAndRead(reader);

			return null;
		}

		// Gets called to deserialize the content of an object.

		protected virtual void ImplementDeserializeContent(object o, XmlReader reader, XmlReaderContext context, AttributeAnalysis customAttributeAnalysis) {

			// Maps valid member names to their analysis, applies attributes whose names match a
			// member, then walks the child nodes until the end tag bearing the element's own name.
			// Matching child elements go to ReadXmlElement, and text or CDATA goes to the single
			// content member; attributes that match no member are ignored.
			Type type = o.GetType();

			// create a members dictionary of the current type
			Dictionary<string, MemberAnalysis> validMembers = new Dictionary<string, MemberAnalysis>();

			// there's a assumption, there's only one XmlContent in a type

			MemberAnalysis[] members = GetValidMembers(TypeAnalysis.GetTypeAnalysis(type));

			MemberAnalysis memberWithXmlContent = null;
			for (int i = 0; i < members.Length; i++) {
				// Dictionary.Add throws ArgumentException if two valid members share a name.
				validMembers.Add(members[i].MemberInfo.Name, members[i]);

				if (members[i].AttributeAnalysis.XmlContentAttribute != null)
					memberWithXmlContent = members[i];
			}

			// read attributes
			for (int i = 0; i < reader.AttributeCount; i++) {
				reader.MoveToAttribute(i);

				if (validMembers.ContainsKey(reader.Name))
					ReadXmlAttribute(o, validMembers[reader.Name], reader, context);
			}



			// Returns from the attribute nodes to the element, so IsEmptyElement and Name below
			// describe the element itself.
			reader.MoveToElement();

			if (reader.IsEmptyElement)
				return;


			// read child elements

			string startElementName = reader.Name;
			context.Helper.SkipWhitespaceAndRead(reader);




			// Each member read leaves the reader on the last node it consumed; the read at the
			// bottom of the loop then advances to the next node.
			while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == startElementName)) {

				// Whitespace, comments and end tags of nested elements are stepped over without
				// being treated as members.
				if (reader.NodeType != XmlNodeType.Element && reader.NodeType != XmlNodeType.Text && reader.NodeType != XmlNodeType.CDATA) {
					context.Helper.SkipWhitespaceAndRead(reader);
					continue;
				}


				// update members analysis
				if (reader.NodeType == XmlNodeType.Element && validMembers.ContainsKey(reader.Name))
					ReadXmlElement(o, validMembers[reader.Name], reader, context);
				else if (memberWithXmlContent != null)
					if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA) {
						ReadXmlContent(o, memberWithXmlContent, reader, context);
					}


				context.Helper.SkipWhitespaceAndRead(reader);
			}
		}

		/// <summary>
		/// Reverses WriteXmlAttribute. The null keyword sets null. A ref value is assigned at once
		/// if its id is already a registered resource, otherwise it is queued as a deferred action.
		/// Anything else is converted from string to the member's declared type.
		/// </summary>
		protected virtual void ReadXmlAttribute(object o, MemberAnalysis memberAnalysis, XmlReader reader, XmlReaderContext context) {

			if (reader.Value == context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_null)) {
				SetValue(o, memberAnalysis.MemberInfo, null);

			} else if (reader.Value.StartsWith(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_ref) + " ")) {

				string refkey = reader.Value.Substring((context.Helper.MakeXmlName(Keywords.xml_default_prefix, Keywords.xml_ref) + " ").Length);

				if (context.IsResourceKey(refkey))
					SetValue(o, memberAnalysis.MemberInfo, context.GetResourceObject(refkey));
				else
					context.AddAction(delegate (object p) {
						SetValue(o, memberAnalysis.MemberInfo, context.GetResourceObject(refkey));
					});

			} else { //elimiate val or not

				string value = reader.Value;
				// Removes the one val marker the writer adds to escape strings that begin with a
				// keyword.
				if (value.StartsWith(context.Helper.MakeXmlName(Keywords.xml_default_prefix, Keywords.xml_val) + " ")) {
					value = value.Substring((context.Helper.MakeXmlName(Keywords.xml_default_prefix, Keywords.xml_val) + " ").Length);
				}

				Type type = memberAnalysis.Type;
				SetValue(o, memberAnalysis.MemberInfo, context.Converter.ConvertFromString(value, TypeAnalysis.GetTypeAnalysis(type), memberAnalysis.AttributeAnalysis));
			}
		}

		/// <summary>
		/// Reads one member element. If the current value qualifies for content serialization, it
		/// is filled in place. An element not named after the member is read as a typed object.
		/// Otherwise a ref attribute resolves to a resource, now or deferred, and without one the
		/// element's first child decides: text, CDATA, or a nested typed element.
		/// </summary>
		protected virtual void ReadXmlElement(object o, MemberAnalysis memberAnalysis, XmlReader reader, XmlReaderContext context) {

			MemberInfo memberInfo = memberAnalysis.MemberInfo;
			// On a freshly constructed object this is the instance made by its constructor, which
			// IsContentSerialization inspects and in-place reading fills.
			object value = GetValue(o, memberInfo);

			if (IsContentSerialization(memberAnalysis, value, context.Converter)) {

				DeserializeContent(value, reader, context, null);

			} else if (reader.Name != memberInfo.Name) {

				SetValue(o, memberInfo, Deserialize(reader, context, null));

			} else {

				string refKey = reader.GetAttribute(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_ref));


				// refkey in attribute, but it might be written in <gc:ref/>
				if (refKey != null) {
					// for refkey written as an attribute of the element
					if (refKey.StartsWith(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_ref) + " ")) {
						refKey = refKey.Substring((context.Helper.MakeXmlName(Keywords.xml_default_prefix, Keywords.xml_ref) + " ").Length);
					}

					if (context.IsResourceKey(refKey))
						SetValue(o, memberInfo, context.GetResourceObject(refKey));
					else {
						context.AddAction(delegate (object p) {
							SetValue(o, memberInfo, context.GetResourceObject(refKey));
						});
					}

				} else {
					// Steps into the element to see its first child node.
					context.Helper.SkipWhitespaceAndRead(reader);

					// serialize from as text node

					if (reader.NodeType == XmlNodeType.Text) {
						if (reader.Value == context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_null))
							SetValue(o, memberInfo, null);
						else {
							object[] attributes = memberInfo.GetCustomAttributes(true);

							Type type = memberAnalysis.Type;
							SetValue(o, memberInfo, context.Converter.ConvertFromString(reader.Value, TypeAnalysis.GetTypeAnalysis(type), memberAnalysis.AttributeAnalysis));
						}
					}

					// serialize as cdata
					else if (reader.NodeType == XmlNodeType.CDATA) {
						object[] attributes = memberInfo.GetCustomAttributes(true);

						Type type = memberAnalysis.Type;
						SetValue(o, memberInfo, context.Converter.ConvertFromBinary(XmlConverter.ConvertStringToBinary(reader.Value), TypeAnalysis.GetTypeAnalysis(type), memberAnalysis.AttributeAnalysis));
					}

					// serialize as nested object
					else {
						object[] attributes = memberInfo.GetCustomAttributes(true);
						// A nested child element names its own type, so it goes through the full
						// dispatch with the member's attribute analysis.
						SetValue(o, memberInfo, Deserialize(reader, context, memberAnalysis.AttributeAnalysis));
					}
				}
			}
		}

		/// <summary>
		/// Text is trimmed before conversion, so whitespace around the content inside its parent,
		/// such as from indented output, does not reach the converter; CDATA is passed on
		/// unchanged.
		/// </summary>
		protected virtual void ReadXmlContent(object o, MemberAnalysis memberAnalysis, XmlReader reader, XmlReaderContext context) {

			if (reader.NodeType == XmlNodeType.Text) {
				Type type = memberAnalysis.Type;
				SetValue(o, memberAnalysis.MemberInfo, context.Converter.ConvertFromString(reader.Value.Trim(), TypeAnalysis.GetTypeAnalysis(type), memberAnalysis.AttributeAnalysis));

			} else if (reader.NodeType == XmlNodeType.CDATA) {
				Type type = memberAnalysis.Type;
				SetValue(o, memberAnalysis.MemberInfo, context.Converter.ConvertFromBinary(XmlConverter.ConvertStringToBinary(reader.Value), TypeAnalysis.GetTypeAnalysis(type), memberAnalysis.AttributeAnalysis));
			} else
				return;
		}

		/// <summary>
		/// Registers each consecutive import element as an alias to a type resolved by Type.GetType
		/// from the assembly-qualified name, which gives null if the type cannot be found. The
		/// final read steps past the clr end tag onto the resources element.
		/// </summary>
		protected void DeserializeClr(XmlReader reader, XmlReaderContext context) {

			context.Helper.SkipWhitespaceAndRead(reader);

			while (reader.Name == context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_import_element_name)) {

				string name = reader.GetAttribute(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_name_attribute_name));
				string clrType = reader.GetAttribute(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_clrtype_attribute_name));


				context.AddImportedType(name, System.Type.GetType(clrType));
				context.Helper.SkipWhitespaceAndRead(reader);
			}

			context.Helper.SkipWhitespaceAndRead(reader);
		}

		/// <summary>
		/// Reads the resources section until its end tag: embedded-file elements are loaded through
		/// the converter and registered by name, and every other element is read as an object and
		/// registered under its id attribute.
		/// </summary>
		protected void DeserializeResources(XmlReader reader, XmlReaderContext context, string filesDirectory) {

			string[] files = null;

			if (filesDirectory != null) {
				files = System.IO.Directory.GetFiles(filesDirectory);
			}

			if (reader.IsEmptyElement == false) {
				context.Helper.SkipWhitespaceAndRead(reader);

				while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == context.Helper.MakeXmlName(Keywords.xml_default_prefix, Keywords.xml_resources_element_name))) {
					// A stray end tag left by a previous entry is stepped over before the next
					// entry is examined.
					if (reader.NodeType == XmlNodeType.EndElement)
						context.Helper.SkipWhitespaceAndRead(reader);

					// embeded file
					if (reader.Name == context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_embeddedfile_element_name)) {

						string fileName = reader.GetAttribute(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_name_attribute_name));

						// The read moves onto the CDATA node holding the file bytes; the next read
						// reaches the end tag and the one after it moves past it.
						context.Helper.SkipWhitespaceAndRead(reader);

						MemoryStream stream = new MemoryStream(XmlConverter.ConvertStringToBinary(reader.Value));

						context.Helper.SkipWhitespaceAndRead(reader);
						object o = context.Converter.LoadFromFile(stream, null);

						context.AddExportedFile(fileName, o);

						context.Helper.SkipWhitespaceAndRead(reader);

					} else  // ingore file, just deserializer it as a object
					{

						System.Type type = context.GetImportedType(reader.Name);
						string key = reader.GetAttribute(context.Helper.MakeXmlName(context.XmlKeywordPrefix, Keywords.xml_id_attribute_name));

						// Deserialize leaves the reader after this element, and registering the
						// object under its id lets later ref values resolve to it.
						object o = Deserialize(reader, context, null);

						context.AddReference(key, o);
					}
				}

			}

			// Steps past the resources end tag so the reader sits on the object element.
			context.Helper.SkipWhitespaceAndRead(reader);
		}


		#endregion





		// Get the SerializerMembers for the specified type from the cache or create new.

		protected MemberAnalysis[] GetValidMembers(TypeAnalysis typeAnalysis) {

			// The cache belongs to this serializer instance and is keyed by type analysis, so each
			// built-in serializer keeps its own cache.
			if (_typeMembers.ContainsKey(typeAnalysis))
				return _typeMembers[typeAnalysis];

			MemberAnalysis[] allMembers = typeAnalysis.MembersAnalysis;

			List<MemberAnalysis> members = new List<MemberAnalysis>();


			// remove all invalids members from allMembers
			for (int i = 0; i < allMembers.Length; i++)
				if (IsValidMember(allMembers[i]))
					members.Add(allMembers[i]);


			// There can be only one member with XmlContent local on each type
			bool hasXmlContent = false;
			// A second content member throws FormatException the first time the type is used in
			// either direction.
			for (int i = 0; i < members.Count; i++)
				if (members[i].AttributeAnalysis.XmlContentAttribute != null) {
					if (hasXmlContent)
						throw new FormatException("More than one xml content in " + typeAnalysis.Type.Name + ".");
					hasXmlContent = true;
				}

			// Sorts by Order and then by member name; string.Compare is culture-sensitive. For
			// example, members B with order 1, Z with order 0 and A with order 1 come out as Z, A,
			// B.
			members.Sort(delegate (MemberAnalysis x, MemberAnalysis y) {
				int a = x.Order;
				int b = y.Order;


				if (a == b)
					return string.Compare(x.MemberInfo.Name, y.MemberInfo.Name);
				else if (a > b)
					return 1;
				else
					return -1;
			});

			_typeMembers[typeAnalysis] = members.ToArray();

			return _typeMembers[typeAnalysis];
		}


		/// <summary>
		/// Membership rules in priority order: XmlInclude includes and XmlIgnore excludes.
		/// DesignerSerializationVisibility Hidden excludes, while Content includes. ForceAsReadOnly
		/// includes. After those, fields count unless marked NonSerialized, and properties count
		/// when readable, even without a setter.
		/// </summary>
		protected virtual bool IsValidMember(MemberAnalysis memberAnalysis) {

			if (memberAnalysis.AttributeAnalysis.XmlIncludeAttribute != null)
				return true;

			if (memberAnalysis.AttributeAnalysis.XmlIgnoreAttribute != null)
				return false;

			if (memberAnalysis.AttributeAnalysis.DesignerSerializationVisibilityAttribute != null) {
				if (memberAnalysis.AttributeAnalysis.DesignerSerializationVisibilityAttribute.Visibility == System.ComponentModel.DesignerSerializationVisibility.Hidden)
					return memberAnalysis.AttributeAnalysis.XmlIncludeAttribute != null;
				else if (memberAnalysis.AttributeAnalysis.DesignerSerializationVisibilityAttribute.Visibility == System.ComponentModel.DesignerSerializationVisibility.Content)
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
		/// Field assignment errors propagate, but any exception from a property setter, including a
		/// property without a setter, is swallowed and leaves the old value in place.
		/// </summary>
		protected virtual void SetValue(object o, MemberInfo memberInfo, object value) {

			if (memberInfo is FieldInfo)
				(memberInfo as FieldInfo).SetValue(o, value);
			else
				try {
					(memberInfo as PropertyInfo).SetValue(o, value, null);
				} catch {

				}
		}

		/// <summary>
		/// An exception from a property getter is swallowed and reported as null.
		/// </summary>
		protected virtual object GetValue(object o, MemberInfo memberInfo) {

			if (memberInfo is FieldInfo)
				return (memberInfo as FieldInfo).GetValue(o);

			try {
				return (memberInfo as PropertyInfo).GetValue(o, null);
			} catch {

			}
			return null;
		}






		/// <summary>
		/// Chooses among arrays, IList and IDictionary in that order. Arrays come first because
		/// they also implement IList; for example, int[] would otherwise get the list serializer.
		/// When this instance already is the matching serializer, null is returned so it handles
		/// the type through its own Implement methods instead of dispatching to another instance.
		/// The serializers are created on first need and reused.
		/// </summary>
		XmlSerializer GetBuildInXmlSerializer(TypeAnalysis typeAnalysis, AttributeAnalysis customAttributeAnalysis) {

			Type type = typeAnalysis.Type;

			// Arrays use a special serializer.
			if (type.IsArray) {
				if (!(this is ArrayXmlSerializer)) {
					if (_arrayXmlSerializer == null)
						_arrayXmlSerializer = new ArrayXmlSerializer();

					return _arrayXmlSerializer;
				}
				return null;
			}

			// ILists use a special serializer.
			if (typeof(IList).IsAssignableFrom(type)) {
				if (!(this is ListXmlSerializer)) {
					if (_listXmlSerializer == null)
						_listXmlSerializer = new ListXmlSerializer();

					return _listXmlSerializer;
				}
				return null;
			}

			// IDictionares use a special serializer.
			if (typeof(IDictionary).IsAssignableFrom(type)) {
				if (!(this is DictionaryXmlSerializer)) {
					if (_dictionaryXmlSerializer == null)
						_dictionaryXmlSerializer = new DictionaryXmlSerializer();

					return _dictionaryXmlSerializer;
				}
				return null;
			}

			return null;
		}

		/// <summary>
		/// The returned type is used only to choose the serializer. For an array element, int[]
		/// leads GetBuildInXmlSerializer to the array serializer unless a custom serializer is
		/// found first.
		/// </summary>
		Type GetImportedType(XmlReader reader, XmlReaderContext context) {
			// We need this special case to specify the specific type of array. Otherwise, the
			// custom attributes added for the field specifying element type will not be used.
			if (reader.Name == context.Helper.MakeXmlName(context.XmlKeywordPrefix, "array")) {
				return typeof(int[]);
			} else
				return context.GetImportedType(reader.Name);
		}
		#endregion
		/// <summary>
		/// Local names for the document's elements, attributes and keyword values; they are
		/// combined with the keyword prefix through MakeXmlName.
		/// </summary>
		internal static class Keywords {

			// xml namespace
			public const string xml_namesapce = "http://www.grapecity.com/xml/serialization";
			/// <summary>
			/// Prefix written on the root element; the reader adopts whatever prefix the root binds
			/// to the serializer namespace.
			/// </summary>
			public const string xml_default_prefix = "gc";

			// tags for serializing/deserializing

			// root element
			public const string xml_default_doucment_element_name = "coxs-document";

			// clr element
			public const string xml_clr_element_name = "clr";
			public const string xml_import_element_name = "import";
			public const string xml_name_attribute_name = "name";
			public const string xml_clrtype_attribute_name = "clr-type";

			// resources element
			public const string xml_resources_element_name = "resources";
			public const string xml_embeddedfile_element_name = "embedded-file";
			public const string xml_id_attribute_name = "id";

			// reference
			public const string xml_ref_attribute_name = "ref";

			/// <summary>
			/// Marker for a value that refers to a resource id or an exported file name.
			/// </summary>
			public const string xml_ref = "ref";
			/// <summary>
			/// Escape marker added before string values that begin with a keyword, removed once on
			/// reading.
			/// </summary>
			public const string xml_val = "val";
			/// <summary>
			/// Marker written in place of a null value, in attributes and in element text.
			/// </summary>
			public const string xml_null = "null";

			public const string xml_whitespace = " ";
		}

		#region Fields
		// The serializer is re-used. Each member list for each
		// object is cached the first time that object is serialized
		// or deserialized, because reflection is slow when generating
		// the member list for each object.
		private Dictionary<TypeAnalysis, MemberAnalysis[]> _typeMembers = new Dictionary<TypeAnalysis, MemberAnalysis[]>();
		/// <summary>
		/// Built-in serializers created by GetBuildInXmlSerializer on first use and reused
		/// afterwards.
		/// </summary>
		private ListXmlSerializer _listXmlSerializer;
		private DictionaryXmlSerializer _dictionaryXmlSerializer;
		private ArrayXmlSerializer _arrayXmlSerializer;


		#endregion
	}


}
