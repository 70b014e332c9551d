using System;
using System.Collections;
using FarPoint.Win;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Collections.Generic;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Static helpers that keep no state between calls; the position of the reader or writer passed
    /// in is the only thing the nested calls share, so each method must leave it where its caller
    /// expects.
    /// </summary>
    internal class SerializeHelper
    {
        /// <summary>
        /// Writes obj as the content of an element named propertyName, or straight into the element
        /// already open when propertyName is null, as SerializeNewObjectInstance does for list
        /// items. Simple values, null included, become a single leaf element; anything else becomes
        /// an element whose children are its entries or its properties.
        /// </summary>
        public static void Serialize(XmlTextWriter w, object obj, string propertyName)
        {
            if (IsSimpleType(obj))
            {
                SerializeProperty(w, propertyName, obj);
                return;
            }
            if (propertyName != null)
            {
                w.WriteStartElement(propertyName);
            }
            if (obj is IList)
            {

                // A holiday collection carries a Weekdays setting besides its items, so it is
                // written first as a child element; DeserializeList recognises that element by
                // name before it reads the Items.
                if (obj is HolidayCollection)
                {
                    Serialize(w, (obj as HolidayCollection).Weekdays, "Weekdays");
                }
                IList list = obj as IList;
                for (int i = 0; i < list.Count; i++)
                {
                    // Each entry is wrapped in an Item with type attributes, so the reader can
                    // recreate it without knowing the list's element type.
                    SerializeNewObjectInstance(w, list[i], "Item");
                }
            }
            else if (obj is IKeyValueList)
            {
                IKeyValueList list2 = obj as IKeyValueList;
                for (int j = 0; j < list2.Count; j++)
                {
                    // Each entry is a Key element holding the key text, directly followed by its
                    // Item element; the IKeyValueList overload of DeserializeList depends on that
                    // adjacency.
                    w.WriteStartElement("Key");
                    w.WriteString(list2.Keys[j]);
                    w.WriteEndElement();
                    SerializeNewObjectInstance(w, list2[list2.Keys[j]], "Item");
                }
            }
            else if (obj is HolidayStyleCollection)
            {
                HolidayStyleCollection list3 = obj as HolidayStyleCollection;
                for (int k = 0; k < list3.Count; k++)
                {
                    // Same Key/Item pair layout as above, read back by the HolidayStyleCollection
                    // overload of DeserializeList.
                    w.WriteStartElement("Key");
                    w.WriteString(list3.Keys[k]);
                    w.WriteEndElement();
                    SerializeNewObjectInstance(w, list3[list3.Keys[k]], "Item");
                }
            }
            else
            {
                // Properties are copied into a list and sorted by name, so the element order does
                // not depend on the order of the descriptor collection; the comparison reverses
                // its result when asked to compare MaxLength with MinLength.
                List<PropertyDescriptor> sortedProperty = new List<PropertyDescriptor>();
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(obj);
                for (int l = 0; l < properties.Count; l++)
                {
                    sortedProperty.Add(properties[l]);
                }
                sortedProperty.Sort(new Comparison<PropertyDescriptor>((x, y) =>
                {
                    if (x.Name.Equals("MaxLength") && y.Name.Equals("MinLength"))
                    {
                        return y.Name.CompareTo(x.Name);
                    }
                    return x.Name.CompareTo(y.Name);
                }));
                for (int l = 0; l < sortedProperty.Count; l++)
                {
                    PropertyDescriptor propertyDescriptor = sortedProperty[l];
                    // Hidden properties, and those whose ShouldSerializeValue reports no need to
                    // save, are left out, so on reading they keep whatever value the new or
                    // existing object already has.
                    if (propertyDescriptor.SerializationVisibility != DesignerSerializationVisibility.Hidden)
                    {
                        if (propertyDescriptor.ShouldSerializeValue(obj))
                        {
                            object value = propertyDescriptor.GetValue(obj);
                            if (value != null)
                            {
                                Serialize(w,
                                          value,
                                          propertyDescriptor.Name);
                            }
                            else
                            {
                                // A null value is still recorded as an empty element. On reading,
                                // a complex-typed property skips an empty element and keeps its
                                // current value, while a leaf-typed one receives the null that
                                // DeserializeString returns for it.
                                w.WriteStartElement(sortedProperty[l].Name);
                                w.WriteEndElement();
                            }
                        }
                    }
                }
            }
            if (propertyName != null)
            {
                w.WriteEndElement();
            }
        }

        /// <summary>
        /// Wraps one collection entry in its own element carrying type attributes. Complex entries
        /// get their properties as direct children, because Serialize with a null name opens no
        /// extra element; simple ones get a Value child. For example, an int 5 becomes &lt;Item
        /// type="System.Int32"&gt;&lt;Value xml:space="preserve"&gt;5&lt;/Value&gt;&lt;/Item&gt;.
        /// </summary>
        private static void SerializeNewObjectInstance(XmlTextWriter w, object instance, string propertyName)
        {
            w.WriteStartElement(propertyName);
            SerializeTypeInfo(w, instance);
            if (!IsSimpleType(instance))
            {
                Serialize(w, instance, null);
            }
            else
            {
                SerializeProperty(w, "Value", instance);
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Writes one leaf value. The order of the checks matters: strings are also IConvertible,
        /// and enums and DateTime take the IConvertible branch, formatted with the invariant
        /// culture so that reading them back does not depend on the current culture.
        /// </summary>
        private static void SerializeProperty(XmlTextWriter w, string propertyName, object propertyValue)
        {
            if (propertyValue is string)
            {
                w.WriteStartElement(propertyName);
                w.WriteAttributeString("xml:space", "preserve");
                // An empty or whitespace-only string goes into a whitespace attribute instead of
                // element text, and DeserializeString reads that attribute first. This keeps ""
                // distinct from null, which is written as an element with no attribute and read
                // back as null; for example, "  " becomes whitespace="  " on an otherwise empty
                // element.
                if (propertyValue.ToString().Trim().Length == 0)
                {
                    w.WriteAttributeString("whitespace", propertyValue.ToString());
                }
                else
                {
                    w.WriteString(propertyValue.ToString());
                }
                w.WriteEndElement();
                return;
            }
            if (propertyValue is IConvertible)
            {
                w.WriteStartElement(propertyName);
                w.WriteAttributeString("xml:space", "preserve");

                w.WriteString(
                    ((IConvertible)propertyValue).ToString(System.Globalization.CultureInfo.
                    InvariantCulture));

                w.WriteEndElement();
                return;
            }
            // Color, Font, Image and Picture use the shared Serializer's own formats, which the
            // matching branches of Deserialize and DeserializeTypeInfo read back.
            if (propertyValue is System.Drawing.Color)
            {
                Serializer.SerializeColor((System.Drawing.Color)propertyValue, propertyName, w);
                return;
            }
            if (propertyValue is System.Drawing.Font)
            {
                Serializer.SerializeFont((System.Drawing.Font)propertyValue, propertyName, w);
                return;
            }
            if (propertyValue is System.Drawing.Image)
            {
                Serializer.SerializeImage((System.Drawing.Image)propertyValue, propertyName, w);
                return;
            }
            if (propertyValue is FarPoint.Win.Picture)
            {
                Serializer.SerializeObject(propertyValue, propertyName, w);
                return;
            }
            // Any other value gets an element whose text is its TypeConverter string under the
            // invariant culture; null leaves the element empty.
            w.WriteStartElement(propertyName);
            if (propertyValue != null)
            {
                string value = TypeDescriptor.GetConverter(propertyValue).ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, propertyValue);
                w.WriteString(value);
            }
            w.WriteEndElement(); //propertyName
        }

        /// <summary>
        /// Simple values get a type attribute with the full type name, which Type.GetType resolves
        /// on reading. Other objects get a class attribute and, when their type lives outside the
        /// calling assembly, an assembly attribute with the full assembly name for Assembly.Load.
        /// </summary>
        private static void SerializeTypeInfo(XmlTextWriter w, object o)
        {
            Type type = o.GetType();
            Assembly assembly = type.Assembly;
            if (IsSimpleType(o))
            {
                w.WriteAttributeString("type", type.FullName);
                return;
            }
            w.WriteAttributeString("class", type.FullName);
            // The only caller is SerializeNewObjectInstance in this class, so the calling assembly
            // here is this class's own. DeserializeTypeInfo falls back to its calling assembly in
            // the same way when the attribute is absent.
            if (assembly != Assembly.GetCallingAssembly())
            {
                w.WriteAttributeString("assembly", assembly.FullName);
            }
        }

        /// <summary>
        /// Fills obj's properties from the child elements of the element the reader is on, matching
        /// element names to property names. It returns at the end tag named endName whose depth is
        /// no greater than the start; called on an Item at depth 2, an inner Item closing at depth
        /// 3 does not end the loop. An empty start element returns at once and leaves obj
        /// unchanged.
        /// </summary>
        public static void Deserialize(XmlNodeReader r, object obj, string endName)
        {
            int depth = r.Depth;
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(obj);
            if (r.IsEmptyElement)
            {
                return;
            }
            // readFlag false means the reader has already been moved onto the next unprocessed
            // node, by Skip or by a call that advanced it. The next pass then examines that node
            // without another Read, which would otherwise step over it.
            bool readFlag = true;
            while (true)
            {
                if (readFlag)
                {
                    if (!r.Read())
                        break;
                }
                else
                {
                    readFlag = true;
                }
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // Element names that are not properties of obj are skipped together with
                        // all their content, so a stored element with no matching property does
                        // not stop the load.
                        PropertyDescriptor prop = properties[r.Name];
                        if (prop == null)
                        {
                            r.Skip();
                            readFlag = false;
                            continue;
                        }
                        if (prop != null &&
                            typeof(IList).IsAssignableFrom(prop.PropertyType))
                        {
                            IList values = prop.GetValue(obj) as IList;
                            // Array properties are rebuilt: entries are read into a List<T> of the
                            // element type, and the array from ToArray replaces the property
                            // value. An empty element therefore leaves the old array in place.
                            if (prop.PropertyType.IsArray)
                            {
                                if (r.IsEmptyElement)
                                    continue;
                                Type genericType = typeof(List<>);
                                genericType = genericType.MakeGenericType(prop.PropertyType.GetElementType());
                                IList list = Activator.CreateInstance(genericType) as IList;
                                DeserializeList(r, list, prop.Name);
                                prop.SetValue(obj, genericType.GetMethod("ToArray").Invoke(list, null));
                            }
                            else
                            {
                                // Other lists are reused if present and created with their default
                                // constructor if null, then cleared before entries are added, so
                                // the result holds only the stored items.
                                if (values == null)
                                {
                                    values = Activator.CreateInstance(prop.PropertyType) as IList;
                                    prop.SetValue(obj, values);
                                }
                                values.Clear();
                                if (r.IsEmptyElement)
                                {
                                    continue;
                                }
                                DeserializeList(r, values, prop.Name);
                            }
                            continue;
                        }
                        if (typeof(IKeyValueList).IsAssignableFrom(prop.PropertyType))
                        {
                            IKeyValueList list = prop.GetValue(obj) as IKeyValueList;
                            // The existing key/value list is cleared and refilled in place rather
                            // than replaced, so the property must already hold an instance.
                            list.Clear();
                            if (r.IsEmptyElement)
                            {
                                continue;
                            }
                            DeserializeList(r, list, prop.Name);
                        }
                        else if (prop.PropertyType == typeof(HolidayStyleCollection))
                        {
                            HolidayStyleCollection list = prop.GetValue(obj) as HolidayStyleCollection;
                            list.Clear();
                            if (r.IsEmptyElement)
                            {
                                continue;
                            }
                            DeserializeList(r, list, prop.Name);
                        }
                        else if (!IsSimpleType(prop.PropertyType))
                        {
                            // A writable complex property gets a fresh instance from the type's
                            // default constructor, which is filled and then assigned; a read-only
                            // one is filled in place on the object its getter returns.
                            if (!prop.IsReadOnly)
                            {
                                if (r.IsEmptyElement)
                                {
                                    continue;
                                }
                                // A property named Image holds either an image stored with
                                // type="Image", read by the shared Serializer, or otherwise the
                                // element text as a plain string.
                                if (prop.Name.Equals("Image"))
                                {
                                    if ("Image".Equals(r.GetAttribute("type")))
                                    {
                                        Image image = (Image)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Image));
                                        prop.SetValue(obj, image);
                                        readFlag = false;
                                        continue;
                                    }
                                    else
                                    {
                                        string path = DeserializeString(r);
                                        prop.SetValue(obj, path);
                                        continue;
                                    }
                                }
                                object values = Activator.CreateInstance(prop.PropertyType);
                                // For a property declared as Object, the freshly created instance
                                // is discarded and the element text is stored as a string.
                                if (prop.PropertyType.FullName.Equals("System.Object"))
                                {
                                    values = DeserializeString(r);
                                }
                                else
                                {
                                    Deserialize(r, values, prop.Name);
                                }
                                prop.SetValue(obj, values);
                            }
                            else
                            {
                                Deserialize(r, prop.GetValue(obj), prop.Name);
                            }
                            continue;
                        }
                        else if (prop.PropertyType == typeof(Font))
                        {
                            // Fonts are read from the extracted node by the shared Serializer,
                            // which leaves the reader on the next node to process.
                            prop.SetValue(obj, Serializer.DeserializeFont(Serializer.ExtractNode(r)));
                            readFlag = false;
                        }
                        else if (prop.PropertyType == typeof(Picture))
                        {
                            Picture picture = (Picture)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Picture));
                            prop.SetValue(obj, picture);
                            readFlag = false;
                        }
                        else if (prop.PropertyType == typeof(Color))
                        {
                            // Colors are stored as text and parsed by
                            // Serializer.DeserializeColorValue.
                            string value = DeserializeString(r);
                            prop.SetValue(obj, Serializer.DeserializeColorValue(value));
                        }
                        else
                        {
                            // Other leaf types are read as text and converted by
                            // SuperConverter.Convert with the invariant culture. It tries a public
                            // static Parse(string, NumberStyles, IFormatProvider), then
                            // Parse(string, IFormatProvider), then Parse(string) on the target
                            // type, and otherwise falls back to type converters; "12" for an int
                            // property goes through Int32.Parse with NumberStyles.Any. A null text
                            // is assigned as is.
                            string deserializedValue = DeserializeString(r);
                            object value = deserializedValue;
                            if (value != null)
                            {
                                if (prop.PropertyType != typeof(string) && prop.PropertyType != typeof(object))
                                {
                                    value = SuperConverter.Convert(deserializedValue, null, prop.PropertyType, null, null, System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                            prop.SetValue(obj, value);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (endName == r.Name && r.Depth <= depth)
                        {
                            return;
                        }
                        break;
                    default:
                        break;
                }// end of switch
            }// end of while
        }// end of Deserialize

        /// <summary>
        /// Reads up to the end tag named endName, at no greater depth than the start, and turns
        /// text content into an object with Serializer.DecodeObject when the encoded flag is set or
        /// forced is true. decoded reports whether that happened, so the caller can fall back to
        /// reading property by property. Returns null for an empty element or when no text was
        /// decoded.
        /// </summary>
        public static object DeserializeDecodedObject(XmlNodeReader r, string endName, out bool decoded, bool forced)
        {
            object obj = null;
            decoded = false;
            int depth = r.Depth;
            if (r.IsEmptyElement)
            {
                return obj;
            }
            bool readFlag = true;
            bool encoded = false;
            while (true)
            {
                // The encoded attribute is read only while the reader sits on an attribute node,
                // where DeserializeTypeInfo's MoveToAttribute calls can leave it; a missing or
                // unparsable value leaves encoded false.
                if (r.NodeType == XmlNodeType.Attribute)
                {
                    Boolean.TryParse(r.GetAttribute("encoded"), out encoded);
                }
                if (readFlag)
                {
                    if (!r.Read())
                        break;
                }
                else
                {
                    readFlag = true;
                }
                string xml = string.Empty;
                switch (r.NodeType)
                {
                    case XmlNodeType.Text:
                        if ((encoded || forced))
                        {
                            xml = r.Value;
                            obj = Serializer.DecodeObject(xml, null);
                            decoded = true;
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (endName == r.Name && r.Depth <= depth)
                        {
                            return obj;
                        }
                        break;
                    default:
                        break;
                }// end of switch

            }// end of while

            return obj;
        }

        /// <summary>
        /// Reads entries without the encoded-object handling.
        /// </summary>
        public static void DeserializeList(XmlNodeReader r, IList list, string endName)
        {
            DeserializeList(r, list, endName, false);
        }

        /// <summary>
        /// Reads Item elements into list until the end tag named endName. Each entry is recreated
        /// from its type or class attribute by DeserializeTypeInfo, filled by Deserialize when it
        /// is complex and non-empty, and appended in document order. The first check stops at once
        /// when the list's own element is empty.
        /// </summary>
        public static void DeserializeList(XmlNodeReader r, IList list, string endName, bool forEncodedObject)
        {
            // After an empty <Weekdays/> element, Deserialize returns with the reader still on it,
            // and its IsEmptyElement would end the loop; weekdaysRead skips that check for the
            // next pass.
            bool weekdaysRead = false;
            while (true)
            {
                if ((!weekdaysRead && r.IsEmptyElement) || !r.Read())
                {
                    break;
                }
                weekdaysRead = false;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (list is HolidayCollection && r.Name == "Weekdays")
                        {
                            // Weekdays is created and filled separately, then assigned through the
                            // collection's Weekdays property instead of being added as an entry.
                            object weekdays = Activator.CreateInstance(typeof(Weekdays));
                            Deserialize(r, weekdays, "Weekdays");
                            TypeDescriptor.GetProperties(list)["Weekdays"].SetValue(list, weekdays);
                            weekdaysRead = true;
                            break;
                        }
                        string name = r.Name;
                        // Emptiness is captured before DeserializeTypeInfo moves the reader onto
                        // attributes or into the content, where IsEmptyElement no longer describes
                        // the Item.
                        bool empty = r.IsEmptyElement;
                        object obj = DeserializeTypeInfo(r);
                        if (!empty && !IsSimpleType(obj))
                        {
                            // With forEncodedObject, an Item marked encoded="true" is first
                            // decoded as a whole; only if nothing was decoded are its properties
                            // read into the instance created from its class.
                            if (forEncodedObject)
                            {
                                bool decoded = false;
                                bool encoded;
                                if (Boolean.TryParse(r.GetAttribute("encoded"), out encoded) && encoded)
                                {
                                    obj = DeserializeDecodedObject(r, name, out decoded, false);
                                }
                                if (!decoded)
                                {
                                    Deserialize(r, obj, name);
                                }
                            }
                            else
                            {
                                Deserialize(r, obj, name);
                            }
                        }
                        list.Add(obj);
                        break;

                    case XmlNodeType.EndElement:
                        if (endName == r.Name)
                        {
                            return;
                        }
                        break;
                    default:
                        break;
                }// end of switch
            }// end of while
        }// end of DeserializeList

        /// <summary>
        /// Reads the Key/Item pairs written by Serialize and adds each value under its key. It
        /// relies on the Key element having text and being directly followed by the Item element.
        /// </summary>
        public static void DeserializeList(XmlNodeReader r, IKeyValueList list, string endName)
        {
            while (true)
            {
                if (!r.Read())
                {
                    break;
                }
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        string key = DeserializeString(r);

                        // DeserializeString leaves the reader on the key text; these two reads
                        // move past </Key> and onto the Item start tag, as in <Key>a</Key><Item
                        // class="...">.
                        r.Read();
                        r.Read();

                        string name = r.Name;
                        bool empty = r.IsEmptyElement;
                        object obj = DeserializeTypeInfo(r);
                        if (!empty && !IsSimpleType(obj))
                        {
                            Deserialize(r, obj, name);
                        }
                        list.Add(key, obj);
                        break;
                    case XmlNodeType.EndElement:
                        if (endName == r.Name)
                        {
                            return;
                        }
                        break;
                    default:
                        break;
                }// end of switch
            }// end of while
        }// end of DeserializeList

        /// <summary>
        /// Same pairing as the IKeyValueList overload, for holiday styles; an Item that does not
        /// produce a HolidayStyle is added as null.
        /// </summary>
        private static void DeserializeList(XmlNodeReader r, HolidayStyleCollection list, string endName)
        {
            while (true)
            {
                if (!r.Read())
                {
                    break;
                }
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        string key = DeserializeString(r);

                        r.Read();
                        r.Read();

                        string name = r.Name;
                        bool empty = r.IsEmptyElement;
                        HolidayStyle obj = DeserializeTypeInfo(r) as HolidayStyle;
                        if (!empty && !IsSimpleType(obj))
                        {
                            Deserialize(r, obj, name);
                        }
                        list.Add(key, obj);
                        break;
                    case XmlNodeType.EndElement:
                        if (endName == r.Name)
                        {
                            return;
                        }
                        break;
                    default:
                        break;
                }// end of switch
            }// end of while
        }

        /// <summary>
        /// Recreates a collection entry from the attributes SerializeTypeInfo wrote. With a type
        /// attribute it returns the finished value and reads the content itself; with a class
        /// attribute it returns a new, still unfilled instance and leaves the reader on an
        /// attribute, so the caller can fill it with Deserialize. Returns null when the type cannot
        /// be resolved or converted.
        /// </summary>
        private static object DeserializeTypeInfo(XmlNodeReader r)
        {
            Assembly assembly = null;
            Type type;

            if (r.MoveToAttribute("type"))
            {
                TypeConverter converter = null;
                object obj2 = null;
                if (r.Value.Equals(typeof(Image).Name))
                {
                    // ex. <Item type="Image">

                    // Advance to the value.
                    r.Read();
                    obj2 = Serializer.DeserializeImage(r.Value);

                    // Advance past the closing tag.
                    r.Read();

                    return obj2;
                }
                else if (r.Value.Equals(typeof(Bitmap).ToString()))
                {
                    // A Bitmap entry holds a nested element typed Image; these reads step into it,
                    // take its text as the image data and move past it.
                    r.Read();
                    if (r.MoveToAttribute("type") && r.Value.Equals(typeof(Image).Name))
                    {
                        r.Read();
                        obj2 = Serializer.DeserializeImage(r.Value);
                        r.Read();
                    }
                    r.Read();
                    return obj2;
                }

                // Type.GetType finds names without an assembly qualifier only in the core library
                // and the calling assembly. When that fails, a short name is retried with a
                // System. prefix, so "Int32" becomes "System.Int32".
                type = Type.GetType(r.Value);

                if (type != null && type.Equals(typeof(string)))
                {
                    r.Read();
                    return Serializer.DeserializeString(Serializer.ExtractNode(r));
                }

                if (type == null)
                {
                    if (!r.Value.StartsWith("System.", StringComparison.Ordinal))
                        type = Type.GetType("System." + r.Value);
                }

                if (type != null)
                {
                    converter = TypeDescriptor.GetConverter(type);
                }
                if (converter != null && converter.CanConvertFrom(typeof(string)))
                {
                    // Simple values were written inside a Value element. For <Item
                    // type="System.Int32"><Value>5</Value></Item>, this Read moves from the type
                    // attribute to <Value>, ReadStartElement moves to the text 5, and
                    // Int32Converter returns 5.
                    r.Read();
                    if (IsSimpleType(type))
                    {
                        // TypeConverter.ConvertFrom cannot handle the <Value> element.
                        // Therefore, special handling needed.
                        if (r.NodeType == XmlNodeType.Element &&
                            r.Name == "Value" &&
                            !r.IsEmptyElement)
                        {
                            r.ReadStartElement();
                        }
                    }
                    obj2 = converter.ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, r.Value);
                    return obj2;
                }
            }
            else
            {
                string name = null;
                // Without an assembly attribute the type is looked up in the calling assembly,
                // matching SerializeTypeInfo, which omits the attribute for types from that
                // assembly.
                assembly = Assembly.GetCallingAssembly();
                if ((r.GetAttribute("class") != null) && r.MoveToAttribute("class"))
                {
                    name = r.Value;
                }
                if ((r.GetAttribute("assembly") != null) && r.MoveToAttribute("assembly"))
                {
                    assembly = Assembly.Load(r.Value);
                }
                type = assembly.GetType(name);
                if (type != null)
                {
                    // GetConstructor with EmptyTypes finds only a public parameterless
                    // constructor. Otherwise the three holiday types get fixed constructor
                    // arguments and the caller's Deserialize then applies the stored properties;
                    // other types are tried with a non-public parameterless constructor.
                    ConstructorInfo info = type.GetConstructor(Type.EmptyTypes);
                    if (info != null)
                    {
                        object value = assembly.CreateInstance(name);
                        return value;
                    }
                    else
                    {
                        if (name == "GrapeCity.Win.Spread.InputMan.CellType.Holiday")
                        {
                            return new Holiday(1, 1);
                        }
                        else if (name == "GrapeCity.Win.Spread.InputMan.CellType.ForceHoliday")
                        {
                            return new ForceHoliday(DateTime.MinValue);
                        }
                        else if (name == "GrapeCity.Win.Spread.InputMan.CellType.ForceWorkday")
                        {
                            return new ForceWorkday(DateTime.MinValue);
                        }


                        return assembly.CreateInstance(name,
                                false,
                                BindingFlags.NonPublic |
                                BindingFlags.CreateInstance |
                                BindingFlags.Instance,
                                null, null, null, null);

                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the text of the current element, or of a text node the reader is already on. A
        /// whitespace attribute takes precedence over content, a non-empty element is entered by
        /// one Read, and an empty element without the attribute gives null. So &lt;Name
        /// whitespace=" "/&gt; gives " ", &lt;Name&gt;abc&lt;/Name&gt; gives "abc" and
        /// &lt;Name/&gt; gives null. Only the first text node is taken, and the reader is left on
        /// it.
        /// </summary>
        private static string DeserializeString(XmlNodeReader r)
        {
            string str = null;
            if (r.NodeType == XmlNodeType.Element)
            {
                if (r.MoveToAttribute("whitespace"))
                {
                    str = r.Value;
                }
                else if (!r.IsEmptyElement)
                {
                    r.Read();
                }
            }
            if ((r.NodeType == XmlNodeType.Text) ||
                (r.NodeType == XmlNodeType.CDATA) ||
                (r.NodeType == XmlNodeType.SignificantWhitespace))
            {
                str = r.Value;
            }
            return str;
        }

        /// <summary>
        /// Reads a single leaf value of type T with the same rules as Deserialize's leaf branches.
        /// An empty element without a whitespace attribute yields default(T), such as 0 for int;
        /// Color goes through DeserializeColorValue, and other types through SuperConverter with
        /// the invariant culture.
        /// </summary>
        public static T DeserializeSimpleType<T>(XmlNodeReader r)
        {
            if (r.IsEmptyElement && (r.GetAttribute("whitespace") == null))
            {
                return default(T);
            }
            Type type = typeof(T);
            if (type == typeof(System.Drawing.Color))
            {
                string value = DeserializeString(r);
                object obj2 = Serializer.DeserializeColorValue(value);
                return (T)obj2;
            }
            else
            {
                string deserializedValue = DeserializeString(r);
                object value = deserializedValue;
                if (value != null)
                {
                    if (type != typeof(string) && type != typeof(object))
                    {
                        value = SuperConverter.Convert(deserializedValue, null, type, null, null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                return (T)value;
            }

        }

        private static bool IsSimpleType(object o)
        {
            // Null counts as simple, so SerializeProperty writes a null as an empty element rather
            // than as a nested object.
            if (o == null) { return true; }   // valuable object = null

            return IsSimpleType(o.GetType());
        }

        /// <summary>
        /// Value types, strings, images and fonts are written as leaf text or in Serializer's
        /// formats; everything else is expanded into child elements. DayOfWeekHolidayPolicy is
        /// expanded even though it is a value type, so it is written property by property and, on
        /// reading, created and filled by Deserialize.
        /// </summary>
        private static bool IsSimpleType(Type type)
        {
            if (type.IsValueType ||
                 type == typeof(string) ||
                 typeof(Image).IsAssignableFrom(type) ||
                 type == typeof(Font))
            {
                //"DayOfWeekHolidayPolicy" is ValueType but deserialize error.
                if (typeof(DayOfWeekHolidayPolicy) == type)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}
