/*
 * Converts object graphs to an xml document and back by reflection. Writing fills three buffered
 * fragments: first the root object, then a resources section of named referenced objects and
 * exported files, then an import section mapping type names to assembly-qualified CLR types. They
 * are written in that order because writing each part can add names that later parts enumerate,
 * and they are then emitted under one root element as imports, resources, object, which is the
 * order Deserialize reads them. At every level a serializer is chosen: a provider from
 * TypeDescriptorInfo, else a cached list, dictionary or array serializer, else this instance.
 * Members become attributes or child elements, and references whose ids coxsData.g rejects are
 * bound later through actions added with AddAction.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Reflection;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;

internal class ObjectSerializer
{
    /// <summary>
    /// The three collection serializers are created lazily by GetCollectionSerializer and reused
    /// for every later collection handled by this instance.
    /// </summary>
    private ListSerializer listSerializer;
    private DictionarySerializer dictionarySerializer;
    private ArraySerializer arraySerializer;
    /// <summary>
    /// Filtered and sorted member lists built by GetSerializableMembers, keyed by descriptor;
    /// entries are only added, never removed, by this class.
    /// </summary>
    private Dictionary<TypeDescriptorInfo, MemberInfoWrapper[]> memberCache = new Dictionary<TypeDescriptorInfo, MemberInfoWrapper[]>();
    /// <summary>
    /// Serializes a CLR object to xml using CoXS.
    /// </summary>
    /// <param name="o">Object to serialize.</param>
    public string SerializeToString(object o)
    {
        return SerializeToStringFormatted(o, false, false, false);
    }

    /// <summary>
    /// Serializes a CLR object to xml using CoXS.
    /// </summary>
    /// <param name="o">Object to serialize.</param>
    /// <param name="indent">If true the xml produced is put on multiple indented lines.</param>
    /// <param name="forceValueType">If true object of primitive types and other value types that can be serialized as text to xml are serizalized into text always.</param> 
    /// <param name="noIdRef">If true removes the id attribute and reference serialization for objects which are referenced only once in the object to serialize.</param>
    public string SerializeToStringFormatted(object o, bool indent, bool forceValueType, bool noIdRef)
    {
        StringBuilder tmp = new StringBuilder();
        // The writer must be closed before tmp is read so its buffered output reaches the
        // StringBuilder.
        XmlTextWriter xmlwriter = new XmlTextWriter(new StringWriter(tmp));
        if (indent)
            xmlwriter.Formatting = System.Xml.Formatting.Indented;
        SerializeDocument(o, xmlwriter, forceValueType, noIdRef);
        xmlwriter.Close();
        return tmp.ToString();
    }
    /// <summary>
    /// Serializes a CLR object to xml using CoXS.
    /// </summary>
    /// <param name="o">Object to serialize.</param>
    /// <param name="xmlwriter">Xmlwriter to use.</param>
    public void SerializeToWriter(object o, XmlWriter xmlwriter)
    {
        SerializeDocument(o, xmlwriter, false, false);
    }
    /// <summary>
    /// Serializes a CLR object to xml using CoXS.
    /// </summary>
    /// <param name="o">Object to serialize.</param>
    /// <param name="xmlwriter">Xmlwriter to use.</param>
    /// <param name="noIdRef">If true removes the id attribute and reference serialization for objects which are referenced only once in the object to serialize.</param>
    /// <param name="forceValueType">If true object of primitive types and other value types that can be serialized as text to xml are serizalized into text always.</param>
    public void SerializeDocument(object o, XmlWriter xmlwriter, bool forceValueType, bool noIdRef)
    {
        NameScope coxsData = new NameScope();
        // The noIdRef flag is stored in EnableReferences, which WriteAttribute and
        // WriteMemberContent test before choosing AssignExportName over AssignObjectName.
        coxsData.EnableReferences = noIdRef;
        coxsData.EmitTypeInfo = forceValueType;
        StringBuilder topString = new StringBuilder();
        XmlTextWriter topXmlTextWriter = new XmlTextWriter(new StringWriter(topString));
        coxsData.Context.a(topXmlTextWriter, xmlwriter);
        // The root object is written first into its own buffer; the object and type names it
        // assigns are what the resources and import sections enumerate below.
        this.SerializeObject(o, topXmlTextWriter, coxsData, null, null);
        topXmlTextWriter.Close();

        StringBuilder topResourcesString = new StringBuilder();
        XmlTextWriter topResourcesXmlTextWriter = new XmlTextWriter(new StringWriter(topResourcesString));
        coxsData.Context.a(topResourcesXmlTextWriter, xmlwriter);
        // Resources are written before imports because WriteReferencedObjects calls AssignTypeName
        // for each referenced object, which can add types that WriteImportedTypes must list.
        topResourcesXmlTextWriter.WriteStartElement(coxsData.Context.a(SerializationConstants.GcPrefix, SerializationConstants.ResourcesElement));
        WriteReferencedObjects(topResourcesXmlTextWriter, coxsData, null);
        topResourcesXmlTextWriter.WriteEndElement();
        topResourcesXmlTextWriter.Close();

        StringBuilder topClrString = new StringBuilder();
        XmlTextWriter topClrXmlTextWriter = new XmlTextWriter(new StringWriter(topClrString));
        coxsData.Context.a(topClrXmlTextWriter, xmlwriter);
        topClrXmlTextWriter.WriteStartElement(coxsData.Context.a(SerializationConstants.GcPrefix, SerializationConstants.ClrPrefix));
        WriteImportedTypes(topClrXmlTextWriter, coxsData);
        topClrXmlTextWriter.WriteEndElement();
        topClrXmlTextWriter.Close();

        // The true argument marks the document standalone in the xml declaration.
        xmlwriter.WriteStartDocument(true);
        xmlwriter.WriteStartElement(SerializationConstants.GcPrefix, SerializationConstants.RootElement, SerializationConstants.XmlNamespace);
        // The fragments are passed in the order imports, resources, object, which is the sequence
        // Deserialize steps through.
        coxsData.Context.b(xmlwriter, new string[] { topClrString.ToString(), topResourcesString.ToString(), topString.ToString() });
        xmlwriter.WriteEndElement();
        xmlwriter.WriteEndDocument();
    }
    /// <summary>
    /// Writes o as a complete element. A provider for the type wins, then a collection serializer,
    /// then this instance; for example a List&lt;int&gt; with no provider goes to the
    /// ListSerializer. When t is null, o must not be null because its runtime type is read.
    /// </summary>
    public virtual void SerializeObject(object o, XmlWriter xmlwriter, NameScope coxsData, TypeDescriptorInfo t, AttributeHolder serializationContext)
    {
        if (t == null)
            t = TypeDescriptorInfo.GetCached(o.GetType());
        ObjectSerializer s = TypeDescriptorInfo.ResolveProvider(t, serializationContext);
        if (s == null)
            s = GetCollectionSerializer(t, serializationContext);
        if (s == null)
            s = this;
        s.SerializeValueElement(o, xmlwriter, coxsData, t, serializationContext);
    }
    /// <summary>
    /// Uses the same dispatch as SerializeObject but writes only the members into an element the
    /// caller has already opened.
    /// </summary>
    public virtual void SerializeMembers(object o, XmlWriter xmlwriter, NameScope coxsData, TypeDescriptorInfo t, AttributeHolder serializationContext)
    {
        if (t == null)
            t = TypeDescriptorInfo.GetCached(o.GetType());
        ObjectSerializer s = TypeDescriptorInfo.ResolveProvider(t, serializationContext);
        if (s == null)
            s = GetCollectionSerializer(t, serializationContext);
        if (s == null)
            s = this;
        s.WriteMembers(o, xmlwriter, coxsData, t, serializationContext);
    }
    /// <summary>
    /// Non-primitive value types and constructible types get an element named by AssignTypeName
    /// with their members inside. Other values are written as text when Options.qq returns true, as
    /// CDATA when Options.qn returns true, and otherwise throw. For example an int is primitive, so
    /// it skips the first branch and is written as text or CDATA.
    /// </summary>
    protected virtual void SerializeValueElement(object o, XmlWriter xmlwriter, NameScope coxsData, TypeDescriptorInfo t, AttributeHolder serializationContext)
    {
        if (t == null)
            t = TypeDescriptorInfo.GetCached(o.GetType());
        if (!t.ComponentType.IsPrimitive && (t.ComponentType.IsValueType || t.IsConstructible))
        {
            xmlwriter.WriteStartElement(coxsData.AssignTypeName(t.ComponentType));
            WriteMembers(o, xmlwriter, coxsData, t, serializationContext);
            xmlwriter.WriteEndElement();
        }
        else if (coxsData.Options.qq(o, t, serializationContext))
        {
            xmlwriter.WriteStartElement(coxsData.AssignTypeName(t.ComponentType));
            xmlwriter.WriteValue(coxsData.Options.qr(o, t, serializationContext));
            xmlwriter.WriteEndElement();
        }
        else if (coxsData.Options.qn(o, t, serializationContext))
        {
            xmlwriter.WriteStartElement(coxsData.AssignTypeName(t.ComponentType));
            xmlwriter.WriteCData(NamingOptions.a(coxsData.Options.qo(o, t, serializationContext)));
            xmlwriter.WriteEndElement();
        }
        else
            throw new Exception("The type " + t.ComponentType.FullName + " can not be serialized to xml.");
    }
    protected virtual void WriteMembers(object o, XmlWriter xmlwriter, NameScope coxsData, TypeDescriptorInfo t, AttributeHolder serializationContext)
    {
        // An ISelfSerializable object writes itself through qk, and none of its reflected members
        // are emitted.
        if (o is ISelfSerializable)
        {
            (o as ISelfSerializable).qk(xmlwriter, coxsData, serializationContext);
            return;
        }

        if (t == null)
            t = TypeDescriptorInfo.GetCached(o.GetType());
        // Members are split into two lists because every attribute must be written before any
        // child content; XmlWriter cannot add attributes once element content has started.
        List<KeyValuePair<MemberInfoWrapper,object>> items = new List<KeyValuePair<MemberInfoWrapper, object>>();
        List<KeyValuePair<MemberInfoWrapper,object>> content = new List<KeyValuePair<MemberInfoWrapper, object>>();
        MemberInfoWrapper[] ismembers = GetSerializableMembers(t);
        for (int i = 0; i < ismembers.Length; i++)
        {
            if (ShouldSerialize(o, ismembers[i], coxsData))
            {
                object value = GetMemberValue(o,ismembers[i].Member);
                if (ShouldWriteAsAttribute(o, ismembers[i], value, coxsData))
                    items.Add(new KeyValuePair<MemberInfoWrapper, object>(ismembers[i], value));
                else
                    content.Add(new KeyValuePair<MemberInfoWrapper,object>(ismembers[i],value));
            }
        }

        for(int i=0;i<items.Count;i++)
            WriteAttribute(o, items[i].Key, items[i].Value, xmlwriter, coxsData);
        for (int i = 0; i < content.Count; i++)
        {
            // Members with Metadata.c set go through WriteReferenceElement, which writes their
            // value straight into the current element without a member-named wrapper.
            if (content[i].Key.Metadata.c != null)
                WriteReferenceElement(o, content[i].Key, content[i].Value, xmlwriter, coxsData);
            else
                WriteElement(o, content[i].Key, content[i].Value, xmlwriter, coxsData);
        }
    }
    /// <summary>
    /// The attribute value takes one of four forms: the null keyword for null, text from qr when qq
    /// accepts the value, or the ref keyword plus a space followed by either an export name or an
    /// object name.
    /// </summary>
    protected virtual void WriteAttribute(object o, MemberInfoWrapper ismember, object val, XmlWriter xmlwriter, NameScope coxsData)
    {
        TypeDescriptorInfo t=TypeDescriptorInfo.GetCached(val == null ? ismember.ValueType : val.GetType());
        xmlwriter.WriteStartAttribute(ismember.Member.Name);
        if (val == null)
            xmlwriter.WriteValue(coxsData.Context.a(coxsData.NamePrefix,SerializationConstants.NullKeyword));
        else if (coxsData.Options.qq(val, t, ismember.Metadata))
        {
            string s = coxsData.Options.qr(val, t, ismember.Metadata);
            // Text that begins with the prefixed ref or val keyword and a space would be misread
            // as a reference or lose its start, so one extra val keyword and a space is put in
            // front; ReadAttribute strips exactly one such prefix, giving back the original text.
            if (s.StartsWith(coxsData.Context.a(coxsData.NamePrefix, SerializationConstants.RefAttribute) + SerializationConstants.Space) || s.StartsWith(coxsData.Context.a(coxsData.NamePrefix,SerializationConstants.ValKeyword) + SerializationConstants.Space))
                s = coxsData.Context.a(coxsData.NamePrefix,SerializationConstants.ValKeyword) + " " + s;
            xmlwriter.WriteValue(s);
        }
        else if (coxsData.EnableReferences && coxsData.Options.qt(val, ismember.Metadata))
            xmlwriter.WriteValue(coxsData.Context.a(coxsData.NamePrefix, SerializationConstants.RefAttribute) + SerializationConstants.Space + coxsData.AssignExportName(val, coxsData.Options.qu(val,ismember.Metadata)));
        else
            xmlwriter.WriteValue(coxsData.Context.a(coxsData.NamePrefix,SerializationConstants.RefAttribute) + SerializationConstants.Space + coxsData.AssignObjectName(val));
        xmlwriter.WriteEndAttribute();
    }
    protected virtual void WriteElement(object o, MemberInfoWrapper ismember, object val, XmlWriter xmlwriter, NameScope coxsData)
    {
        WriteMemberContent(o, ismember, val, xmlwriter, coxsData, false);
    }
    protected virtual void WriteReferenceElement(object o, MemberInfoWrapper ismember, object val, XmlWriter xmlwriter, NameScope coxsData)
    {
        WriteMemberContent(o, ismember, val, xmlwriter, coxsData, true);
    }
    /// <summary>
    /// When isinelementcontent is true, the caller's element is the container, so no member-named
    /// element is opened or closed. If the runtime type differs from the declared member type,
    /// value types are written as typed elements to keep their type, and reference types become a
    /// ref attribute. Otherwise the checks run in order: array, null, text, value type, content
    /// member, and finally a ref attribute.
    /// </summary>
    private void WriteMemberContent(object o, MemberInfoWrapper ismember, object val, XmlWriter xmlwriter, NameScope coxsData, bool isinelementcontent)
    {
        Type t0 = val == null ? ismember.ValueType : val.GetType();
        TypeDescriptorInfo t = TypeDescriptorInfo.GetCached(t0);
        if (!isinelementcontent)
            xmlwriter.WriteStartElement(ismember.Member.Name);
        // For a member declared as object that holds a boxed int, t0 is Int32; it differs from
        // object and is a value type, so a typed element is written inside the member element.
        if (t0 != ismember.ValueType)
        {
            if (t0.IsValueType)
                SerializeObject(val, xmlwriter, coxsData, null, null);
            else
            {
                // Inside an element the ref attribute's value still starts with the ref keyword
                // and a space; ReadElement removes that prefix before resolving the id.
                xmlwriter.WriteStartAttribute(coxsData.Context.a(coxsData.NamePrefix, SerializationConstants.RefAttribute));
                if (t0 != typeof(string) && coxsData.EnableReferences && coxsData.Options.qt(val, ismember.Metadata))
                    xmlwriter.WriteValue(coxsData.Context.a(coxsData.NamePrefix, SerializationConstants.RefAttribute) + SerializationConstants.Space + coxsData.AssignExportName(val, coxsData.Options.qu(val, ismember.Metadata)));
                else
                    xmlwriter.WriteValue(coxsData.Context.a(coxsData.NamePrefix,SerializationConstants.RefAttribute) + SerializationConstants.Space + coxsData.AssignObjectName(val));
                xmlwriter.WriteEndAttribute();
            }
        }
        else if (t0.IsArray && val != null)
            SerializeObject(val, xmlwriter, coxsData, null, null);
        else if (val == null)
            xmlwriter.WriteValue(coxsData.Context.a(coxsData.NamePrefix,SerializationConstants.NullKeyword));
        else if (coxsData.Options.qq(val, t, ismember.Metadata))
            xmlwriter.WriteString(coxsData.Options.qr(val, t, ismember.Metadata));
        else if (t0.IsValueType)
            SerializeObject(val, xmlwriter, coxsData, null, null);
        else if (IsContentMember(ismember, val, coxsData.Options))
            SerializeMembers(val, xmlwriter, coxsData, null, null);
        else
        {
            xmlwriter.WriteStartAttribute(coxsData.Context.a(coxsData.NamePrefix, SerializationConstants.RefAttribute));
            if (coxsData.EnableReferences && coxsData.Options.qt(val, ismember.Metadata))
                xmlwriter.WriteValue(coxsData.Context.a(coxsData.NamePrefix, SerializationConstants.RefAttribute) + SerializationConstants.Space + coxsData.AssignExportName(val, coxsData.Options.qu(val, ismember.Metadata)));
            else
                xmlwriter.WriteValue(coxsData.Context.a(coxsData.NamePrefix,SerializationConstants.RefAttribute) + SerializationConstants.Space + coxsData.AssignObjectName(val));
            xmlwriter.WriteEndAttribute();
        }
        if (!isinelementcontent)
            xmlwriter.WriteEndElement();
    }
    /// <summary>
    /// Fields are always serialized. Properties are serialized only when they have a descriptor
    /// whose ShouldSerializeValue agrees, so a property left at its default value is skipped.
    /// </summary>
    protected virtual bool ShouldSerialize(object o, MemberInfoWrapper ismember, NameScope coxsData)
    {
        if (ismember.Member is FieldInfo)
            return true;
        if (ismember.Descriptor == null)
            return false;
        return ismember.Descriptor.ShouldSerializeValue(o);
    }
    /// <summary>
    /// The order of checks matters. The metadata entries c and b force element form, and a forces
    /// attribute form, before any type test. After that, EmitTypeInfo, a runtime type that differs
    /// from the declared type, or an array force element form. Values that qq accepts become
    /// attribute text, and reference values that are not content members become ref attributes.
    /// </summary>
    protected virtual bool ShouldWriteAsAttribute(object o, MemberInfoWrapper ismember, object val, NameScope coxsData)
    {
        if (ismember.Metadata.c != null)
            return false;
        if (ismember.Metadata.b != null)
            return false;
        if (ismember.Metadata.a != null)
            return true;
        if (coxsData.EmitTypeInfo)
            return false;
        Type t = val == null ? ismember.ValueType : val.GetType();
        if (t != ismember.ValueType)
            return false;
        if (t.IsArray)
            return false;
        if (coxsData.Options.qq(val, TypeDescriptorInfo.GetCached(t), ismember.Metadata))
            return true;
        return !t.IsValueType && !this.IsContentMember(ismember, val, coxsData.Options);
    }
    /// <summary>
    /// A null value is never content. A value is written in place when its property is read-only,
    /// because reading cannot replace it and so must fill its members; when b.l or Content
    /// visibility is set; or when its type is neither constructible nor accepted by qq, qn or qt.
    /// </summary>
    private bool IsContentMember(MemberInfoWrapper m, object val, NamingOptions converter)
    {
        if (val == null)
            return false;
        Type t = val.GetType();
        if (m.Member is PropertyInfo && (m.Member as PropertyInfo).CanWrite == false)
            return true;
        if (m.Metadata.b != null && m.Metadata.b.l)
            return true;
        if (m.Metadata.DesignerSerializationVisibilityAttribute != null && m.Metadata.DesignerSerializationVisibilityAttribute.Visibility == DesignerSerializationVisibility.Content)
            return true;

        return !TypeDescriptorInfo.GetCached(t).IsConstructible && !converter.qq(val, null, m.Metadata) && !converter.qn(val, null, m.Metadata) && !converter.qt(val, m.Metadata);
    }
    /// <summary>
    /// Each referenced object becomes an element named for its type with an id attribute. It then
    /// holds its members if the type is constructible, or text or CDATA otherwise; if none of these
    /// applies, the element is left empty. Exported file objects are embedded as named CDATA
    /// elements when dir is null, or written to separate files in dir otherwise.
    /// </summary>
    protected void WriteReferencedObjects(XmlWriter xmlwriter, NameScope coxsData, string dir)
    {
        coxsData.EnumerateReferencedObjects(delegate(object o)
        {
            Type t = o.GetType();
            TypeDescriptorInfo cargo = TypeDescriptorInfo.GetCached(t);
            xmlwriter.WriteStartElement(coxsData.AssignTypeName(t));
            xmlwriter.WriteStartAttribute(coxsData.Context.a(coxsData.NamePrefix, SerializationConstants.IdAttribute));
            xmlwriter.WriteValue(coxsData.GetObjectName(o));
            xmlwriter.WriteEndAttribute();
            if (cargo.IsConstructible)
                SerializeMembers(o, xmlwriter, coxsData, null, null);
            else
            {
                if (coxsData.Options.qq(o, cargo, null))
                    xmlwriter.WriteValue(coxsData.Options.qr(o, cargo, null));
                else if (coxsData.Options.qn(o, cargo, null))
                    xmlwriter.WriteCData(NamingOptions.a(coxsData.Options.qo(o, cargo, null)));
            }
            xmlwriter.WriteEndElement();
        });
        if (dir == null)
        {
            coxsData.EnumerateExportedFileObjects(delegate(object o)
            {
                xmlwriter.WriteStartElement(coxsData.Context.a(coxsData.NamePrefix, SerializationConstants.EmbeddedFileElement));
                xmlwriter.WriteStartAttribute(coxsData.Context.a(coxsData.NamePrefix, SerializationConstants.NameAttribute));
                xmlwriter.WriteValue(coxsData.GetExportedName(o));
                xmlwriter.WriteEndAttribute();
                // The object is first written by qv into a memory buffer, because the whole
                // payload must be converted before the CDATA section can be written.
                MemoryStream ms = new MemoryStream();
                coxsData.Options.qv(o, ms, null);
                xmlwriter.WriteCData(NamingOptions.a(ms.ToArray()));
                ms.Close();
                xmlwriter.WriteEndElement();
            });
        }
        else
        {
            coxsData.EnumerateExportedFileObjects(delegate(object o)
            {
                // The path is joined with a backslash, and FileMode.Create replaces any existing
                // file of that name.
                FileStream fs = new FileStream(dir + @"\" + coxsData.GetExportedName(o), FileMode.Create, FileAccess.Write);
                coxsData.Options.qv(o, fs, null);
                fs.Close();
            });
        }
    }
    /// <summary>
    /// Each imported type becomes an import element that pairs its document name with an
    /// assembly-qualified name. A TypeAttribute with a TargetType, found directly on the type,
    /// replaces the recorded CLR type with that target, so reading maps the name to TargetType
    /// instead.
    /// </summary>
    protected void WriteImportedTypes(XmlWriter xmlwriter, NameScope coxsData)
    {
        coxsData.EnumerateImportedTypes(delegate(Type t)
        {
            xmlwriter.WriteStartElement(coxsData.Context.a(coxsData.NamePrefix, SerializationConstants.ImportElement));
            xmlwriter.WriteStartAttribute(coxsData.Context.a(coxsData.NamePrefix, SerializationConstants.NameAttribute));
            xmlwriter.WriteValue(coxsData.GetTypeName(t));
            xmlwriter.WriteEndAttribute();
            xmlwriter.WriteStartAttribute(coxsData.Context.a(coxsData.NamePrefix,SerializationConstants.ClrTypeAttributeName));
            object[] customattributes=t.GetCustomAttributes(typeof(TypeAttribute),false);
            if (customattributes != null && customattributes.Length != 0 && (customattributes[0] as TypeAttribute).TargetType != null)
                xmlwriter.WriteValue((customattributes[0] as TypeAttribute).TargetType.AssemblyQualifiedName);
            else
                xmlwriter.WriteValue(t.AssemblyQualifiedName);
            xmlwriter.WriteEndAttribute();
            xmlwriter.WriteEndElement();
        });
    }
    /// <summary>
    /// Deserializes a CoXS xml data to CLR instance.
    /// </summary>
    /// <param name="s">The xml data as string to deserialize.</param>
    public object DeserializeFromString(string s)
    {
        XmlTextReader xmlreader = new XmlTextReader(new StringReader(s));
        // With no resolver, the reader does not fetch external resources such as a DTD.
        xmlreader.XmlResolver = null;
        object ret = Deserialize(xmlreader);
        xmlreader.Close();
        return ret;
    }
    /// <summary>
    /// Deserializes a CoXS xml data to CLR instance.
    /// </summary>
    /// <param name="xmlreader">The XmlReader to use.</param>
    public object Deserialize(XmlReader xmlreader)
    {
        // Reads in the order SerializeDocument writes: the root element, the clr import section,
        // the resources, and then the single root object.
        DeserializationContext coxsData = new DeserializationContext();
        coxsData.j.a(xmlreader);
        coxsData.j.a(xmlreader);
        // The document's own prefix replaces cep only when it maps to XmlNamespace, so documents
        // that bind the namespace to another prefix still match on element names.
        if (xmlreader.Prefix != null && xmlreader.Prefix.Length != 0 && xmlreader.LookupNamespace(xmlreader.Prefix) == SerializationConstants.XmlNamespace)
            coxsData.cep = xmlreader.Prefix;

        coxsData.j.c(xmlreader, coxsData.cep, SerializationConstants.RootElement);
        coxsData.j.a(xmlreader);
        coxsData.j.c(xmlreader, coxsData.cep, SerializationConstants.ClrPrefix);
        ReadImportedTypes(xmlreader, coxsData);
        coxsData.j.c(xmlreader, coxsData.cep, SerializationConstants.ResourcesElement);
        this.ReadReferencedObjects(xmlreader, coxsData, null);
        coxsData.k();
        return this.DeserializeObject(xmlreader, coxsData, null);
    }
    /// <summary>
    /// The element name decides the type, and the dispatch mirrors SerializeObject: provider first,
    /// then collection serializer, then this instance.
    /// </summary>
    public virtual object DeserializeObject(XmlReader xmlreader, DeserializationContext coxsData, AttributeHolder serializationContext)
    {
        TypeDescriptorInfo t = TypeDescriptorInfo.GetCached(this.GetElementType(xmlreader, coxsData));
        ObjectSerializer s = TypeDescriptorInfo.ResolveProvider(t, serializationContext);
        if (s == null)
            s = GetCollectionSerializer(t, serializationContext);
        if (s == null)
            s = this;
        return s.DeserializeValue(xmlreader, coxsData, serializationContext);
    }
    /// <summary>
    /// An ISelfSerializable object reads itself through ql only when no provider is registered for
    /// its type; a provider takes precedence.
    /// </summary>
    public virtual void DeserializeMembers(object o, XmlReader xmlreader, DeserializationContext coxsData, AttributeHolder serializationContext) //xmlreader pointing at cargo
    {
        Type t = o.GetType();
        ObjectSerializer s = TypeDescriptorInfo.ResolveProvider(TypeDescriptorInfo.GetCached(t), serializationContext);
        if (s == null)
        {
            if (o is ISelfSerializable)
            {
                (o as ISelfSerializable).ql(xmlreader, coxsData, serializationContext);
                return;
            }

            s = GetCollectionSerializer(TypeDescriptorInfo.GetCached(t), serializationContext);
        }
        if (s == null)
            s = this;
        s.ReadMembers(o, xmlreader, coxsData, serializationContext);
    }
    /// <summary>
    /// For non-primitive value types and constructible types, an instance is made with the
    /// parameterless constructor and its members are read in. Any other type is converted from its
    /// single text child through qs or its CDATA child through qp, and an empty element or any
    /// other child yields null.
    /// </summary>
    protected virtual object DeserializeValue(XmlReader xmlreader, DeserializationContext coxsData, AttributeHolder serializationContext) //xmlreader pointing at cargo
    {
        Type t = coxsData.j(xmlreader.Name);
        TypeDescriptorInfo cargo = TypeDescriptorInfo.GetCached(t);
        if (!t.IsPrimitive && (t.IsValueType || cargo.IsConstructible))
        {
            object o;
            try
            {
                o = Activator.CreateInstance(t);
            }
            catch
            {
                // If construction fails, Skip moves past the whole element and its subtree, and
                // the member ends up null instead of the read stopping.
                xmlreader.Skip();
                return null;
            }
            this.ReadMembers(o, xmlreader, coxsData, serializationContext);
            coxsData.j.a(xmlreader);
            return o;
        }
        if (!xmlreader.IsEmptyElement)
        {
            coxsData.j.a(xmlreader);
            if (xmlreader.NodeType == XmlNodeType.CDATA)
            {
                object o = coxsData.i.qp(NamingOptions.b(xmlreader.Value), TypeDescriptorInfo.GetCached(t), serializationContext);
                coxsData.j.a(xmlreader);
                coxsData.j.a(xmlreader);
                return o;
            }
            else if (xmlreader.NodeType == XmlNodeType.Text)
            {
                object o = coxsData.i.qs(xmlreader.Value, TypeDescriptorInfo.GetCached(t), serializationContext);
                coxsData.j.a(xmlreader);
                coxsData.j.a(xmlreader);
                return o;
            }
            else
            {
                coxsData.j.a(xmlreader);
                return null;
            }
        }
        else
        {
            coxsData.j.a(xmlreader);
            return null;
        }
    }
    /// <summary>
    /// Builds a map from member names to members, reads matching attributes, then walks child nodes
    /// until this element's end tag. A child element named after a member goes to ReadElement, text
    /// or CDATA goes to the member flagged by Metadata.c, and unknown attributes or elements are
    /// ignored. Two serializable members with the same name make Dictionary.Add throw.
    /// </summary>
    protected virtual void ReadMembers(object o, XmlReader xmlreader, DeserializationContext coxsData, AttributeHolder serializationContext)
    {
        Type t = o.GetType();
        Dictionary<string, MemberInfoWrapper> members = new Dictionary<string, MemberInfoWrapper>();
        MemberInfoWrapper[] ismembers = GetSerializableMembers(TypeDescriptorInfo.GetCached(t));
        MemberInfoWrapper cargomember = null;
        for (int i = 0; i < ismembers.Length; i++)
        {
            members.Add(ismembers[i].Member.Name, ismembers[i]);
            if (ismembers[i].Metadata.c != null)
                cargomember = ismembers[i];
        }

        // Attributes are handled while the reader is still on the start tag, before any child node
        // is visited.
        for (int i = 0; i < xmlreader.AttributeCount; i++)
        {
            xmlreader.MoveToAttribute(i);
            if (members.ContainsKey(xmlreader.Name))
                this.ReadAttribute(o, members[xmlreader.Name], xmlreader, coxsData);
        }

        xmlreader.MoveToElement(); //Skip over the attributes to go to the element.
        if (xmlreader.IsEmptyElement)
            return;

        string n = xmlreader.Name;
        coxsData.j.a(xmlreader);
        while (xmlreader.NodeType != XmlNodeType.EndElement || xmlreader.Name != n)
        {
            if (xmlreader.NodeType != XmlNodeType.Element && xmlreader.NodeType != XmlNodeType.Text && xmlreader.NodeType != XmlNodeType.CDATA)
                coxsData.j.a(xmlreader);

            if (xmlreader.NodeType == XmlNodeType.Element && members.ContainsKey(xmlreader.Name))
                this.ReadElement(o, members[xmlreader.Name], xmlreader, coxsData);
            else if (cargomember != null)
                if (xmlreader.NodeType == XmlNodeType.Text || xmlreader.NodeType == XmlNodeType.CDATA)
                    this.ReadElement(o, cargomember, xmlreader, coxsData);
            coxsData.j.a(xmlreader);
        }
    }
    /// <summary>
    /// Mirrors WriteAttribute. The null keyword sets null. A ref value's id is resolved through h
    /// when g accepts it, or deferred with AddAction otherwise; the closure captures o, the member
    /// and the id. Any other value loses one leading val keyword and space, and is converted
    /// through qs to the member's declared type.
    /// </summary>
    protected virtual void ReadAttribute(object o, MemberInfoWrapper ismember, XmlReader xmlreader, DeserializationContext coxsData) //xmlreader pointing at attribute
    {
        if (xmlreader.Value == coxsData.j.a(coxsData.cep,SerializationConstants.NullKeyword))
            this.SetMemberValue(o,ismember.Member,null);
        else if (xmlreader.Value.StartsWith(coxsData.j.a(coxsData.cep,SerializationConstants.RefAttribute)+SerializationConstants.Space))
        {
            string id = xmlreader.Value.Substring((coxsData.j.a(SerializationConstants.GcPrefix, SerializationConstants.RefAttribute) + SerializationConstants.Space).Length);
            if (coxsData.g(id))
                this.SetMemberValue(o, ismember.Member, coxsData.h(id));
            else
                coxsData.AddAction(delegate(object o2) { this.SetMemberValue(o, ismember.Member, coxsData.h(id)); });
        }
        else
        {
            string val = xmlreader.Value;
            if (val.StartsWith(coxsData.j.a(SerializationConstants.GcPrefix, SerializationConstants.ValKeyword)+SerializationConstants.Space))
                val = val.Substring((coxsData.j.a(SerializationConstants.GcPrefix, SerializationConstants.ValKeyword)+SerializationConstants.Space).Length);
            Type t = ismember.ValueType;
            this.SetMemberValue(o, ismember.Member, coxsData.i.qs(val, TypeDescriptorInfo.GetCached(t), ismember.Metadata));
        }
    }
    /// <summary>
    /// A content member already holding a value is filled in place through DeserializeMembers. When
    /// the reader is not on an element named after the member, the node goes to DeserializeObject,
    /// which picks a type from its name. Otherwise the element's ref attribute is used, or failing
    /// that its text, CDATA or nested typed element.
    /// </summary>
    protected virtual void ReadElement(object o, MemberInfoWrapper ismember, XmlReader xmlreader, DeserializationContext coxsData) //xmlreader pointing at element
    {
        MemberInfo m = ismember.Member;
        object val = this.GetMemberValue(o, m);
        if (IsContentMember(ismember, val, coxsData.i))
            this.DeserializeMembers(val, xmlreader, coxsData, null);
        else
        {
            if (xmlreader.Name != m.Name)
                this.SetMemberValue(o, m, this.DeserializeObject(xmlreader, coxsData, null));
            else
            {
                string id = xmlreader.GetAttribute(coxsData.j.a(coxsData.cep, SerializationConstants.RefAttribute));
                if (id != null)
                {
                    if (id.StartsWith(coxsData.j.a(coxsData.cep, SerializationConstants.RefAttribute)+SerializationConstants.Space))
                        id = id.Substring((coxsData.j.a(SerializationConstants.GcPrefix, SerializationConstants.RefAttribute) + SerializationConstants.Space).Length);
                    if (coxsData.g(id))
                        this.SetMemberValue(o, m, coxsData.h(id));
                    else
                        coxsData.AddAction(delegate(object o2) { this.SetMemberValue(o, m, coxsData.h(id)); });
                }
                else
                {
                    coxsData.j.a(xmlreader);

                    if (xmlreader.NodeType == XmlNodeType.Text)
                    {
                        if (xmlreader.Value == coxsData.j.a(coxsData.cep, SerializationConstants.NullKeyword))
                            this.SetMemberValue(o, m, null);
                        else
                        {
                            object[] atts = ismember.Member.GetCustomAttributes(true);
                            Type t = ismember.ValueType;
                            this.SetMemberValue(o, m, coxsData.i.qs(xmlreader.Value, TypeDescriptorInfo.GetCached(t), ismember.Metadata));
                        }
                    }
                    else if (xmlreader.NodeType == XmlNodeType.CDATA)
                    {
                        object[] atts = ismember.Member.GetCustomAttributes(true);
                        Type t = ismember.ValueType;
                        this.SetMemberValue(o, m, coxsData.i.qp(NamingOptions.b(xmlreader.Value), TypeDescriptorInfo.GetCached(t), ismember.Metadata));
                    }
                    else
                    {
                        object[] atts = ismember.Member.GetCustomAttributes(true);
                        this.SetMemberValue(o, m, this.DeserializeObject(xmlreader, coxsData, ismember.Metadata));
                    }
                }
            }
        }
    }
    /// <summary>
    /// Unlike ReadElement, text is trimmed before conversion, so surrounding whitespace in the
    /// content does not reach qs.
    /// </summary>
    protected virtual void ReadTextContent(object o, MemberInfoWrapper ismember, XmlReader xmlreader, DeserializationContext coxsData)
    {
        if (xmlreader.NodeType == XmlNodeType.Text)
        {
            Type t = ismember.ValueType;
            this.SetMemberValue(o, ismember.Member, coxsData.i.qs(xmlreader.Value.Trim(), TypeDescriptorInfo.GetCached(t), ismember.Metadata));
        }
        else if (xmlreader.NodeType == XmlNodeType.CDATA)
        {
            Type t = ismember.ValueType;
            this.SetMemberValue(o, ismember.Member, coxsData.i.qp(NamingOptions.b(xmlreader.Value), TypeDescriptorInfo.GetCached(t), ismember.Metadata));
        }
    }
    /// <summary>
    /// Registers each import name with the result of Type.GetType on its clr-type attribute;
    /// Type.GetType returns null for a name it cannot load, and that null is passed on as is.
    /// </summary>
    protected void ReadImportedTypes(XmlReader xmlreader, DeserializationContext coxsData)
    {
        coxsData.j.a(xmlreader);
        while (xmlreader.Name == coxsData.j.a(coxsData.cep, SerializationConstants.ImportElement))
        {
            string name = xmlreader.GetAttribute(coxsData.j.a(coxsData.cep, SerializationConstants.NameAttribute));
            string clrtype = xmlreader.GetAttribute(coxsData.j.a(coxsData.cep, SerializationConstants.ClrTypeAttributeName));
            coxsData.i(name, Type.GetType(clrtype));
            coxsData.j.a(xmlreader);
        }
        coxsData.j.a(xmlreader);
    }
    /// <summary>
    /// Children of the resources element are read until its end tag. An embedded-file element is
    /// decoded from its CDATA through NamingOptions.b and qw and registered by name with d. Every
    /// other child is an object element, deserialized by type and registered under its id with a.
    /// </summary>
    protected void ReadReferencedObjects(XmlReader xmlreader, DeserializationContext coxsData, string dir)
    {
        if (dir != null)
            Directory.GetFiles(dir);
        if (!xmlreader.IsEmptyElement)
        {
            coxsData.j.a(xmlreader);
            while (xmlreader.NodeType != XmlNodeType.EndElement || xmlreader.Name != coxsData.j.a(SerializationConstants.GcPrefix, SerializationConstants.ResourcesElement))
            {
                if (xmlreader.NodeType == XmlNodeType.EndElement)
                    coxsData.j.a(xmlreader);
                if (xmlreader.Name == coxsData.j.a(coxsData.cep, SerializationConstants.EmbeddedFileElement))
                {
                    string s = xmlreader.GetAttribute(coxsData.j.a(coxsData.cep, SerializationConstants.NameAttribute));
                    coxsData.j.a(xmlreader);
                    MemoryStream str = new MemoryStream(NamingOptions.b(xmlreader.Value));
                    coxsData.j.a(xmlreader);
                    object o = coxsData.i.qw(str, null);
                    coxsData.d(s, o);
                    coxsData.j.a(xmlreader);
                }
                else//cargo
                {
                    Type t = coxsData.j(xmlreader.Name);
                    string s = xmlreader.GetAttribute(coxsData.j.a(coxsData.cep, SerializationConstants.IdAttribute));
                    object o = DeserializeObject(xmlreader, coxsData, null);
                    coxsData.a(s, o);
                }
            }
        }
        coxsData.j.a(xmlreader);
    }
    /// <summary>
    /// Filters with IsSerializableMember, rejects a type with more than one Metadata.c member by
    /// throwing FormatException, then sorts by Order and then by name. For example, Orders 2 "b", 1
    /// "z" and 2 "a" give z, a, b. The cached array is shared by every caller.
    /// </summary>
    protected MemberInfoWrapper[] GetSerializableMembers(TypeDescriptorInfo t)
    {
        if (memberCache.ContainsKey(t))
            return memberCache[t];

        MemberInfoWrapper[] ret = t.Properties;
        List<MemberInfoWrapper> l = new List<MemberInfoWrapper>();
        for (int i = 0; i < ret.Length; i++)
        {
            if (this.IsSerializableMember(ret[i]))
                l.Add(ret[i]);
        }

        bool hascoxscontent = false;
        for (int i = 0; i < l.Count; i++)
        {
            if (l[i].Metadata.c != null)
            {
                if (hascoxscontent)
                    throw new FormatException("More than one xml content in " + t.ComponentType.Name + ".");
                hascoxscontent = true;
            }
        }

        l.Sort(
            (ismember1, ismember2) =>
            {
                int index1 = ismember1.Order;
                int index2 = ismember2.Order;
                if (index1 == index2)
                    return string.Compare(ismember1.Member.Name, ismember2.Member.Name);
                else
                    return index1 > index2 ? 1 : -1;
            }
            );

        memberCache[t] = l.ToArray();
        return memberCache[t];
    } //Take out the ones that are not wanted, gets the attributes in order.
    /// <summary>
    /// An e entry forces inclusion and a d entry forces exclusion, before any other rule. Hidden
    /// visibility excludes, Content visibility or b.l includes, fields are included unless marked
    /// NonSerialized, and properties are included only when readable.
    /// </summary>
    protected virtual bool IsSerializableMember(MemberInfoWrapper ismember)
    {
        if (ismember.Metadata.e != null)
            return true;
        if (ismember.Metadata.d != null)
            return false;

        if (ismember.Metadata.DesignerSerializationVisibilityAttribute != null)
        {
            if (ismember.Metadata.DesignerSerializationVisibilityAttribute.Visibility == DesignerSerializationVisibility.Hidden)
                return ismember.Metadata.e != null;
            if (ismember.Metadata.DesignerSerializationVisibilityAttribute.Visibility == DesignerSerializationVisibility.Content)
                return true;
        }
        if (ismember.Metadata.b != null && ismember.Metadata.b.l)
            return true;

        if (ismember.Member is FieldInfo)
            return !(ismember.Member as FieldInfo).IsNotSerialized;
        return ismember.Member is PropertyInfo && (ismember.Member as PropertyInfo).CanRead;
    }
    /// <summary>
    /// Setting a property that throws, for example one without a setter, leaves the member
    /// unchanged and reading continues; exceptions from fields still propagate.
    /// </summary>
    protected virtual void SetMemberValue(object o,MemberInfo m,object value)
    {
        if (m is FieldInfo)
            (m as FieldInfo).SetValue(o,value);
        else
            try
            {
                (m as PropertyInfo).SetValue(o, value, null);
            }
            catch
            {}
    }
    /// <summary>
    /// A getter that throws yields null, which writing treats like a null member value.
    /// </summary>
    protected virtual object GetMemberValue(object o, MemberInfo m)
    {
        if (m is FieldInfo)
            return (m as FieldInfo).GetValue(o);
        else
            try
            {
                return (m as PropertyInfo).GetValue(o, null);
            }
            catch
            {}
        return null;
    }
    /// <summary>
    /// Arrays are tested first because they also implement IList. A serializer asked about its own
    /// kind returns null, so the caller falls back to itself instead of getting another instance. A
    /// type that implements both IList and IDictionary goes to the list serializer.
    /// </summary>
    private ObjectSerializer GetCollectionSerializer(TypeDescriptorInfo t, AttributeHolder serializationContext)
    {
        Type t2 = t.ComponentType;
        if (t2.IsArray)
        {
            if (!(this is ArraySerializer))
            {
                if (arraySerializer == null)
                    arraySerializer = new ArraySerializer();
                return arraySerializer;
            }
            else
                return null;
        }
        if (typeof(IList).IsAssignableFrom(t2))
        {
            if (!(this is ListSerializer))
            {
                if (listSerializer == null)
                    listSerializer = new ListSerializer();
                return listSerializer;
            }
            else
                return null;
        }
        if (typeof(IDictionary).IsAssignableFrom(t2))
        {
            if (!(this is DictionarySerializer))
            {
                if (dictionarySerializer == null)
                    dictionarySerializer = new DictionarySerializer();
                return dictionarySerializer;
            }
            else
                return null;
        }
        return null;
    }
    private Type GetElementType(XmlReader xmlreader, DeserializationContext coxsData)
    {
        if (xmlreader.Name == coxsData.j.a(coxsData.cep, "array"))
            return typeof(int[]);
        else
            return coxsData.j(xmlreader.Name);
    }
    /// <summary>
    /// Local names and keywords of the document format; writing and reading both build their names
    /// from these, so a changed value no longer matches documents written with the previous one.
    /// </summary>
    internal static class SerializationConstants
    {
        /// <summary>
        /// Deserialize compares the namespace of the document prefix against this value exactly.
        /// </summary>
        public const string XmlNamespace = "http://www.grapecity.com/xml/serialization";
        public const string GcPrefix = "gc";
        public const string RootElement = "coxs-document";
        public const string ClrPrefix = "clr";
        public const string ImportElement = "import";
        public const string NameAttribute = "name";
        public const string ClrTypeAttributeName = "clr-type";
        public const string ResourcesElement = "resources";
        public const string EmbeddedFileElement = "embedded-file";
        public const string IdAttribute = "id";
        public const string RefAttribute = "ref";
        public const string RefKeyword = "ref";
        public const string ValKeyword = "val";
        public const string NullKeyword = "null";
        public const string Space = " ";
    }
}
