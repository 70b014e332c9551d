#region Using directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using System.Globalization;
using GrapeCity.QuaveRen.Chart.Rendering;

#endregion

namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// This item stores custom properties and reflects them via <see cref="ICustomTypeDescriptor"/> implementation.
    /// 
    /// Custom Type Converter used by Visual Studio <see cref="TypeConverter"/> which attribute is set to the class type
    /// is required to provide code generation for custom type definition, although it happens only on first occasion, when
    /// custom type is chosen from a property list of the host component.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(CustomProperties.PropertiesConverter))]
    public sealed class CustomProperties : Item, ICustomTypeDescriptor
    {
        #region Specific fields

        /// <summary>
        /// Marker text for a null entry; it is internal, so it is not the string the descriptor
        /// converter compares against when it shows or parses a null value.
        /// </summary>
        internal const string NullValue = "(null)";

        /// <summary>
        /// Descriptors are not kept by binary serialization, so after deserialization the field can
        /// be null; every accessor below recreates an empty collection before use.
        /// </summary>
        [NonSerialized]
        private PropertyDescriptorCollection _propertyDescriptors;

        private PaletteColorer _paletteColorer;

        private ColorPaletteHandler _colorPaletteHandler;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an empty instance
        /// </summary>
        public CustomProperties()
        {
            // Starts with an empty collection so the indexer, Clone and ToXml can enumerate
            // without a null check on a fresh instance.
            ResetDescriptors();
        }

        /// <summary>
        /// Designed to support saved in XML data.
        /// </summary>
        /// <param name="xml"></param>
        public CustomProperties(string xml) : this(xml, null)
        {
        }

        /// <summary>
        /// Designed to support saved in XML data.
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="context"></param>
        public CustomProperties(string xml, GraphXmlSerializationContext context) : this()
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external entities and DTDs referenced by the text are not fetched
            // while loading.
            doc.XmlResolver = null;
            doc.Load(new System.IO.StringReader(xml));

            // Only the root element of the document is read; a leading XML declaration or
            // comment is skipped.
            XmlNode node = doc.DocumentElement; // assume single root node
            ReadFromXml(node, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
        }

        /// <summary>
        /// Returns the number of properties defined in the instance
        /// </summary>
        /// <returns></returns>
        public int GetPropertiesCount()
        {
            return GetProperties().Count;
        }

        /// <summary>
        /// This methid prevents sharing of underlying property descriptors
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The base clone copies the field reference, so without a new collection both
            // instances would share and change the same descriptors, which also hold the values.
            CustomProperties o = (CustomProperties)base.Clone();
            o._propertyDescriptors = new PropertyDescriptorCollection(new PropertyDescriptor[] { });
            foreach (PropertyDescriptor pd in GetPropertyDescriptorCollection())
            {
                CustomPropertyDescriptor nPd = (CustomPropertyDescriptor)((CustomPropertyDescriptor)pd).Clone();
                o._propertyDescriptors.Add(nPd);
                // Each copied descriptor is reattached so dirty notifications go to the clone
                // instead of the source.
                nPd.AttachParent(o);
            }
            return o;
        }

        /// <summary>
        /// The declared type of each entry is taken from its runtime value, so a null Value throws
        /// here; later assignments must be assignable to that type.
        /// </summary>
        public CustomProperties(KeyValuePair[] initialValues) : this()
        {
            foreach (KeyValuePair pair in initialValues)
            {
                // Creates appropriate property descriptor and attaches validator to it
                AddProperty(pair.Key, pair.Value.GetType(), pair.Validator);
                // Assigned after AddProperty so the validator attached above also checks the
                // initial value.
                this[pair.Key] = pair.Value;
            }
        }

        #endregion

        #region Item overrides

        protected override bool IsDirty
        {
            get { return false; }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Creates empty descriptor collection
        /// </summary>
        internal void ResetDescriptors()
        {
            _propertyDescriptors = new PropertyDescriptorCollection(new PropertyDescriptor[] { });
        }

        /// <summary>
        /// Creates and appends a new <see cref="CustomPropertyDescriptor"/> to internal collection
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyType"></param>
        /// <param name="validator"></param>
        internal void AddProperty(string propertyName, Type propertyType, ICustomPropertyValueValidator validator)
        {
            // This loop runs at most once, because ResetDescriptors always leaves a non-null
            // collection.
            while (_propertyDescriptors == null)
                ResetDescriptors();

            // Names are normalized the same way in the indexer, ContainsProperty and ReadFromXml,
            // so either spelling finds the same descriptor.
            FixPropertyName(ref propertyName);

            CustomPropertyDescriptor p = new CustomPropertyDescriptor(propertyName, propertyType, validator);

            // The collection lookup is by name; a second AddProperty with the same name never
            // creates a duplicate entry.
            CustomPropertyDescriptor existing = (CustomPropertyDescriptor)_propertyDescriptors[propertyName];
            if (existing != null)
            {
                // Same type keeps the descriptor and its current value; only the validator is
                // replaced, and a null validator removes validation.
                if (existing.PropertyType == propertyType)
                {
                    // Just update validator
                    existing.Validator = validator;
                    return;
                }

                // Incompatible types - update descriptor
                PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(new PropertyDescriptor[] { });
                foreach (PropertyDescriptor pd in _propertyDescriptors)
                {
                    if (pd != existing)
                    {
                        pdc.Add(pd);
                    }
                }

                // At this point we need a value to redefine
                object v = existing.GetValue(this);
                if (v != null)
                {
                    if (propertyType.IsAssignableFrom(v.GetType()))
                    {
                        p.SetValue(this, v);
                    }
                    else
                    {
                        try
                        {
                            // The new validator can throw from SetValue here, and that exception
                            // is not caught; the old descriptor is then still in place.
                            p.SetValue(this, Convert.ChangeType(v, propertyType, CultureInfo.InvariantCulture));
                        }
                        catch (InvalidCastException)
                        {
                            // we leave the new property with null value 
                        }
                        catch (FormatException)
                        {
                            // we leave the new property with null value 
                        }
                        catch (OverflowException)
                        {
                            // we leave the new property with null value 
                        }
                    }
                }
                else
                    p.SetValue(this, null);
                _propertyDescriptors = pdc;
            }

            // New descriptors are appended, so GetDefaultProperty returns the first property that
            // was added.
            _propertyDescriptors.Add(p);
            p.AttachParent(this);
        }

        /// <summary>
        /// Null-valued properties stay defined. For example two properties where one is null gives
        /// 1.
        /// </summary>
        public int CountNotNullProperties()
        {
            if (_propertyDescriptors == null)
                return 0;
            int c = 0;
            foreach (PropertyDescriptor pd in _propertyDescriptors)
            {
                if (pd.GetValue(this) != null)
                {
                    ++c;
                }
            }
            return c;
        }

        /// <summary>
        /// Drops descriptors whose value is null, so their declared types are lost and a later
        /// assignment takes its type from the new value.
        /// </summary>
        internal void RemoveNullProperties()
        {
            if (_propertyDescriptors == null)
                ResetDescriptors();
            ArrayList nonNulls = new ArrayList();
            foreach (PropertyDescriptor pd in _propertyDescriptors)
            {
                if (pd.GetValue(this) != null)
                {
                    nonNulls.Add(pd);
                }
            }
            _propertyDescriptors = new PropertyDescriptorCollection((PropertyDescriptor[])nonNulls.ToArray(typeof(PropertyDescriptor)));
        }

        internal bool ContainsProperty(string propertyName)
        {
            FixPropertyName(ref propertyName);
            if (_propertyDescriptors != null)
                return _propertyDescriptors[propertyName] != null;
            return false;
        }

        private static void FixPropertyName(ref string propertyName)
        {
            if (propertyName.Equals(StringTable.GetString(34501)))
                propertyName = StringTable.GetString(34508);
        }

        /// <summary>
        /// Gets or sets value of the property associated with the propertyName
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                // The loop body always returns, so this acts as a single null check.
                while (_propertyDescriptors != null)
                {
                    FixPropertyName(ref propertyName);
                    PropertyDescriptor pd = _propertyDescriptors[propertyName];
                    if (pd != null)
                        return pd.GetValue(this);
                    return null;
                }
                return null;
            }
            // Assigning to an unknown name defines it with the value's runtime type; assigning
            // null to an unknown name has no type to infer and throws.
            set
            {
                if (_propertyDescriptors == null)
                    ResetDescriptors();
                FixPropertyName(ref propertyName);
                PropertyDescriptor pd = _propertyDescriptors[propertyName];
                if (pd == null)
                {
                    if (value == null)
                        throw new ArgumentException(StringTable.GetString(34523), StringTable.GetString(34320));
                    AddProperty(propertyName, value.GetType(), null);
                    pd = _propertyDescriptors[propertyName];
                }
                // SetValue throws InvalidCastException when the value does not fit the type the
                // property already has.
                pd.SetValue(this, value);
            }
        }

        #endregion

        #region ICustomTypeDescriptor Members

        /// <summary>
        /// Returns the class name of this object.
        /// </summary>
        /// <returns></returns>
        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        /// <summary>
        /// Returns a collection of custom attributes.
        /// </summary>
        /// <returns></returns>
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        /// <summary>
        /// Returns the name of this object.
        /// </summary>
        /// <returns></returns>
        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        /// <summary>
        /// Returns a type converter.
        /// </summary>
        /// <returns></returns>
        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        /// <summary>
        /// Returns the default event.
        /// </summary>
        /// <returns></returns>
        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        /// <summary>
        /// Returns the default property. 
        /// </summary>
        /// <returns></returns>
        public PropertyDescriptor GetDefaultProperty()
        {
            // The first defined property is the default, or null when nothing is defined.
            PropertyDescriptorCollection pdc = GetPropertyDescriptorCollection();
            if (pdc.Count > 0)
                return pdc[0];
            return null;
        }

        /// <summary>
        /// Returns an editor of the specified type.
        /// </summary>
        /// <param name="editorBaseType"></param>
        /// <returns></returns>
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        /// <summary>
        /// Returns the events for this instance using the attribute array as a filter. 
        /// </summary>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        /// <summary>
        /// Returns the events for this instance. 
        /// </summary>
        /// <returns></returns>
        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Returns the properties for this instance of a component using the attribute array as a filter.
        /// </summary>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored; every custom property is returned regardless of the
            // attributes asked for.
            return GetPropertyDescriptorCollection();
        }

        /// <summary>
        /// Returns the properties for this instance of a component.
        /// </summary>
        /// <returns></returns>
        public PropertyDescriptorCollection GetProperties()
        {
            return GetPropertyDescriptorCollection();
        }

        /// <summary>
        /// Returns an object that contains the property described by the specified property descriptor.
        /// </summary>
        /// <param name="pd"></param>
        /// <returns></returns>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // There is no reason to 'bounce' to another "real" object
            // in our case.
            return this;
        }

        #endregion

        private PropertyDescriptorCollection GetPropertyDescriptorCollection()
        {
            while (_propertyDescriptors != null)
            {
                return _propertyDescriptors;
            }
            ResetDescriptors();
            return _propertyDescriptors;
        }

        /// <summary>
        /// Two instances with no non-null values are equal even when they define different names.
        /// Any instance holding a value is equal only to itself. GetHashCode is not overridden to match.
        /// </summary>
        public override bool Equals(object obj)
        {
            while (obj is CustomProperties)
            {
                CustomProperties other = (CustomProperties)obj;
                if (CountNotNullProperties() == 0)
                    return other.CountNotNullProperties() == 0;
                return ReferenceEquals(this, other);
            }
            return base.Equals(obj);
        }

        #region IGraphXmlSerializable Members

        internal override XmlNode ToXml(string nodeName, GraphXmlSerializationContext context)
        {
            XmlElement node = context.Doc.CreateElement(nodeName);
            if (_propertyDescriptors != null)
            {
                foreach (PropertyDescriptor pd in _propertyDescriptors)
                {
                    string key = pd.Name;
                    // Null-valued properties are skipped, so they are not written and do not come
                    // back after a round trip.
                    object o = this[key];
                    if (o == null)
                        continue;
                    XmlNode keyNode = ChartSerializer.SerializeToXml(o, key, context);
                    ((XmlElement)keyNode).SetAttribute(StringTable.GetString(34339), o.GetType().Name);
                    node.AppendChild(keyNode);
                }
            }
            return node;
        }

        /// <summary>
        /// Reading adds to or overwrites the existing properties; properties absent from the XML
        /// keep their current values.
        /// </summary>
        internal override void FromXml(XmlNode node, GraphXmlSerializationContext context)
        {
            ReadFromXml(node, context);
        }

        /// <summary>
        /// Restores the item from the xml node
        /// </summary>
        /// <param name="node"></param>
        /// <param name="context"></param>
        private void ReadFromXml(XmlNode node, GraphXmlSerializationContext context)
        {
            foreach (XmlNode itemNode in node.ChildNodes)
            {
                string propertyName = itemNode.Name;
                FixPropertyName(ref propertyName);
                PropertyDescriptor pd = _propertyDescriptors != null ? _propertyDescriptors[propertyName] : null;
                if (pd != null)
                {
                    // The current value is passed in so the deserializer can fill an existing
                    // object in place.
                    object o = this[propertyName];
                    ChartSerializer.DeserializeFromXml(ref o, itemNode, pd.PropertyType, context);
                    // A non-array list that was filled in place through the reference above does
                    // not need assigning again.
                    if (o is IList && !o.GetType().IsArray && ReferenceEquals(o, this[propertyName]))
                        continue;
                    this[propertyName] = o;
                    continue;
                }
                else
                {
                    object propertyValue = null;
                    // A name with no matching descriptor must carry a type attribute, since the
                    // element alone cannot give the type to create.
                    XmlAttribute a = itemNode.Attributes[StringTable.GetString(34342)];
                    if (a == null)
                    {
                        throw new InvalidOperationException(StringTable.GetString(34345) + propertyName);
                    }
                    Type propertyType = ChartSerializer.ResolveType(a.Value);
                    ChartSerializer.DeserializeFromXml(ref propertyValue, itemNode, propertyType, context);
                    // The property is defined before assigning because a null value could not
                    // define it through the indexer.
                    AddProperty(propertyName, propertyType, null);
                    this[propertyName] = propertyValue;
                }
            }
        }
        #endregion

        #region Custom TypeConverter for CustomProperties internal type

        internal sealed class PropertiesConverter : ExpandableObjectConverter
        {
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                    return true;
                return base.CanConvertTo(context, destinationType);
            }

            /// <summary>
            /// The while loops below each return on their first pass, so they act as if statements.
            /// </summary>
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                while (destinationType == typeof(InstanceDescriptor))
                {
                    // Code generation for the designer uses the default creation form for the
                    // type, not the current entries.
                    return ConverterHelper.GetDefaultCodeDomValue(value, typeof(CustomProperties));
                }
                while (destinationType == typeof(string))
                {
                    // Looks up the two methods by name through reflection on the value; a value
                    // lacking them leads to a null reference here.
                    MethodInfo getKeyMethod = value.GetType().GetMethod(StringTable.GetString(34392));
                    MethodInfo getValueMethod = value.GetType().GetMethod(StringTable.GetString(34417));
                    return string.Format(culture, StringTable.GetString(34694), getKeyMethod.Invoke(value, null), getValueMethod.Invoke(value, null));
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                    return true;
                return base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                string s = value as string;
                if (s != null)
                {
                    // Only an empty string converts directly, giving an empty instance; any other
                    // text goes to the base converter.
                    if (s.Length == 0)
                        return new CustomProperties();
                }
                return base.ConvertFrom(context, culture, value);
            }
        }
        #endregion

        #region Specific internal properties

        internal PaletteColorer Colorer
        {
            get { return _paletteColorer; }
            set { _paletteColorer = value; }
        }

        internal ColorPaletteHandler PaletteHandler
        {
            get { return _colorPaletteHandler; }
            set { _colorPaletteHandler = value; }
        }

        #endregion

        /// <summary>
        /// Same lazy creation as GetPropertyDescriptorCollection, so callers never see null.
        /// </summary>
        internal PropertyDescriptorCollection Descriptors
        {
            get
            {
                while (_propertyDescriptors != null)
                {
                    return _propertyDescriptors;
                }
                ResetDescriptors();
                return _propertyDescriptors;
            }
        }
    }
}
