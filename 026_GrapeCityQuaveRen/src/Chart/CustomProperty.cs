using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Globalization;
using System.Collections;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Exchange;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Custom properties that are of type <see cref="GrapeCity.QuaveRen.Chart.CustomProperties"/>.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Converter))]
	public sealed class CustomProperties : Item, ICustomTypeDescriptor
	{
        internal const string NullValue = "(null)";

		[NonSerialized]
		private PropertyDescriptorCollection _pdc;

		private PaletteColorer _paletteColorer = null;
        private ColorPaletteHandler _colorPaletteHandler = null;

        public CustomProperties()
        {
            ResetProperties();
        }
        public CustomProperties(string xml)
            : this(xml, null)
        {
        }
        /// <summary>
        /// The first child of the parsed document is read as the root, so the string must hold
        /// exactly one element with the properties as its children.
        /// </summary>
        public CustomProperties(string xml, GraphXmlSerializationContext context)
            : this()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(new System.IO.StringReader(xml));
            // With no context given, a FromXml context bound to this document is built here.
            this.FromXmlImpl(doc.FirstChild, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
        }

        /// <summary>
        /// Returns count of user properties
        /// </summary>
        /// <returns></returns>
        public int GetPropertiesCount()
        {
            return this.GetProperties().Count;
        }

        public override object Clone()
        {
            // base.Clone shares _pdc with the source, so a fresh collection is built here;
            // otherwise both copies would edit the same descriptors.
            CustomProperties cp = (CustomProperties)base.Clone();

            cp._pdc = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
            foreach (CustomProperty cprop in GetAllProperties())
            {
                CustomProperty newProp = (CustomProperty)cprop.Clone();
                cp._pdc.Add(newProp);
                // Each cloned descriptor is reattached so that edits mark the clone dirty, not the
                // source.
                newProp.AttachParent(cp);
            }

            return cp;
        }

        public CustomProperties(KeyValuePair[] initialValues)
            : this()
        {
            foreach (KeyValuePair pair in initialValues)
            {
                // The value's runtime type becomes the property type, so a null Value throws here;
                // the validator is in place before the value is assigned and checked.
                AddProperty(pair.Key, pair.Value.GetType(), pair.Validator);
                this[pair.Key] = pair.Value;
            }
        }
		/// <summary>
		/// Always false.
		/// </summary>
		protected override bool IsDirty
		{
			get { return false; }
		}

		internal void ResetProperties()
		{
			_pdc = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
		}

		/// <summary>
		/// Adding a name that already exists with the same type only swaps the validator and keeps
		/// the value. A different type replaces the descriptor and carries the old value over,
		/// converting it when needed.
		/// </summary>
		internal void AddProperty(string name, Type type, ICustomPropertyValueValidator validator)
		{
			if (_pdc == null)
				ResetProperties();
			FixUpPropertyName(ref name);
			CustomProperty newProp = new CustomProperty(name, type, validator);
			CustomProperty dstProp = _pdc[name] as CustomProperty;
			if (dstProp != null)
			{
				if (dstProp.PropertyType == type)
				{
					dstProp.Validator = validator;
					return;
				}
				// The old descriptor is taken out before the new one is added, so the name never
				// appears twice in the collection.
				PropertyDescriptorCollection fixedPdc = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
				foreach (PropertyDescriptor d in _pdc)
				{
					if (d != dstProp)
						fixedPdc.Add(d);
				}
				_pdc = fixedPdc;
				object oldValue = dstProp.GetValue(this);
				if (oldValue == null)
				{
                    newProp.SetValue(this, null);
                }
				else if (type.IsAssignableFrom(oldValue.GetType()))
					newProp.SetValue(this, oldValue);
				else
				{
					try
					{
						// If conversion fails with InvalidCastException, the new property starts
						// out null. Other exceptions from ChangeType, such as FormatException, are
						// not caught.
						newProp.SetValue(this, Convert.ChangeType(oldValue, type, CultureInfo.InvariantCulture));
					}
					catch (InvalidCastException) { }
				}
			}
			_pdc.Add(newProp);
			newProp.AttachParent(this);
		}

		/// <summary>
		/// Returns count of properties that are not null
		/// </summary>
		/// <returns>Count of not null values</returns>
		public int CountNotNullProperties()
		{
			if (_pdc == null)
				return 0;
			int count = 0;
			foreach (PropertyDescriptor pd in _pdc)
			{
				if (pd.GetValue(this) != null)
					count++;
			}
			return count;
		}
        /// <summary>
        /// Removes every property whose value is null, so a later write with a null value to one of
        /// those names throws, because it counts as a new property.
        /// </summary>
        internal void ClearNullProperties()
        {
            if (_pdc == null)
                ResetProperties();
            ArrayList list = new ArrayList();
            foreach (PropertyDescriptor pd in _pdc)
            {
                if (pd.GetValue(this) != null)
                    list.Add(pd);
            }
            this._pdc = new PropertyDescriptorCollection((PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor)));
        }

		internal bool Contains(string propertyName)
		{
			FixUpPropertyName(ref propertyName);
			return _pdc != null && _pdc[propertyName] != null;
		}

        /// <summary>
        /// The legacy spelling "HiloLine" is mapped onto "HiLoLine". Every lookup and add goes
        /// through this, so both spellings refer to one property.
        /// </summary>
        private static void FixUpPropertyName(ref string propName)
        {
            if (propName.Equals("HiloLine"))
                propName = "HiLoLine";
        }
		/// <summary>
		/// Defines indexing access by property name.
		/// </summary>
		public object this[string propertyName]
		{
			get 
			{
				// With no collection yet, the getter returns boxed 0, not null; an unknown name
				// returns null.
				if (_pdc == null)
					return 0;
				FixUpPropertyName(ref propertyName);
				PropertyDescriptor pd = _pdc[propertyName];
				if (pd == null)
					return null;
				return pd.GetValue(this);
			}
			set 
			{
				if (_pdc == null)
					ResetProperties();
				FixUpPropertyName(ref propertyName);
				PropertyDescriptor pd = _pdc[propertyName];
				if (pd == null)
				{
					// A new property takes its type from the value, so a null value cannot create
					// one.
					if (value == null)
						throw new ArgumentException("Property value can't be null for newly creating properties", "propertyName");
					AddProperty(propertyName, value.GetType(), null);
					pd = _pdc[propertyName];
				}
				pd.SetValue(this, value);
			}
		}
		#region ICustomTypeDescriptor Members

		/// <summary>
		/// Returns the name of this class.
		/// </summary>
		public string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		/// <summary>
		/// Returns attribiutes for properties
		/// </summary>
		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		/// <summary>
		/// Returns name of component dealing with properties.
		/// </summary>
		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		/// <summary>
		/// Returns <see cref="TypeConverter"/> for this class.
		/// </summary>
		public TypeConverter GetConverter()
		{
            return TypeDescriptor.GetConverter(this, true);
		}

		/// <summary>
		/// Returns default event (need for property grid).
		/// </summary>
		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		/// <summary>
		/// Returns default property (need for property grid).
		/// </summary>
		public PropertyDescriptor GetDefaultProperty()
		{
			// The first property in insertion order is the default; with no properties there is
			// none.
			PropertyDescriptorCollection pdc = GetAllProperties();
			if (pdc.Count > 0)
				return pdc[0];
			return null;
		}

		/// <summary>
		/// Returns the editor for class.
		/// </summary>
		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		/// <summary>
		/// Returns events for class.
		/// </summary>
		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		/// <summary>
		/// Returns events for class.
		/// </summary>
		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		/// <summary>
		/// Returns all properties for this class
		/// </summary>
		/// <param name="attributes">Not supported</param>
		/// <returns>Collection of properties</returns>
		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return GetAllProperties();
		}

		/// <summary>
		/// Returns all properties for this class
		/// </summary>
		/// <returns>Collection of properties</returns>
		public PropertyDescriptorCollection GetProperties()
		{
			return GetAllProperties();
		}

		/// <summary>
		/// Returns property owner for property with specified name.
		/// </summary>
		/// <param name="pd">Specifies properties which owner to retrun.</param>
		/// <returns>Property owner.</returns>
		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		/// <summary>
		/// Lazily creates the collection, which can be null after deserialization because _pdc is
		/// [NonSerialized].
		/// </summary>
		private PropertyDescriptorCollection GetAllProperties()
		{
			if (_pdc == null)
				ResetProperties();
			return _pdc;
		}

		#endregion

		/// <summary>
		/// Compares two <see cref="GrapeCity.QuaveRen.Chart.CustomProperties"/> together.
		/// </summary>
		public override bool Equals(object obj) 
		{
            // Two CustomProperties are equal only when both have no non-null values. Any other
            // pair falls back to reference equality through the base class.
            CustomProperties cp = obj as CustomProperties;
            if (cp != null)
            {
                return CountNotNullProperties() == 0 && cp.CountNotNullProperties() == 0;
            }
            return base.Equals(obj);
		}

        /// <summary>
        /// Serializes current object into XmlNode with specified name.
        /// </summary>
        /// <param name="nodeName">XML node name.</param>
        /// <param name="context">Specifies options for customizing serialization process.</param>
        /// <returns>XmlNode.</returns>
        internal override XmlNode ToXml(string nodeName, GraphXmlSerializationContext context)
        {
            XmlElement node = context.Doc.CreateElement(nodeName);
            if (_pdc != null)
            {
                foreach (PropertyDescriptor pd in _pdc)
                {
                    string name = pd.Name;
                    object value = this[name];
                    // Null values are not written, so a round trip through XML drops properties
                    // whose value is null.
                    if (value != null)
                    {
                        var child = Exchange.Util.ToXml(value, name, context);
                        ((XmlElement)child).SetAttribute("type", value.GetType().Name);
                        node.AppendChild(child);
                    }
                }
            }
            return node;
        }

        /// <summary>
        /// Inits this object with XmlNode.
        /// </summary>
        /// <param name="node">Specifies source XmlNode that has exported earlier by <see cref="GrapeCity.QuaveRen.Chart.CustomProperties.ToXml"/> method.</param>
        internal override void FromXml(XmlNode node, GraphXmlSerializationContext context)
        {
            this.FromXmlImpl( node,  context );
        }

        private void FromXmlImpl(XmlNode node, GraphXmlSerializationContext context)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                string name = child.Name;
                FixUpPropertyName(ref name);
                PropertyDescriptor pd = _pdc != null ? _pdc[name] : null;
                if (pd != null)
                {
                    // Known properties are read into their current value. List values that are not
                    // arrays are assumed to be filled in place and are not assigned back.
                    object value = this[name];
                    Exchange.Util.FromXml(ref value, child, pd.PropertyType, context);
                    if (!(value is IList) || value.GetType().IsArray)
                        this[name] = value;
                }
                else
                {
                    object value = null;
                    XmlAttribute typeAttr = child.Attributes["type"];
                    // A child naming an unknown property cannot be restored without its type
                    // attribute, so loading stops here.
                    if (typeAttr == null)
                        throw new InvalidOperationException("type attribute is not found for custom property " + name);
                    Type type = Exchange.Util.SearchType(typeAttr.Value);
                    Exchange.Util.FromXml(ref value, child, type, context);
                    AddProperty(name, type, null);
                    this[name] = value;
                }
            }
        }

        #region PaletteColorer
        internal PaletteColorer PaletteColorer
        {
            get { return _paletteColorer; }
            set { _paletteColorer = value; }
        }
        #endregion

        internal ColorPaletteHandler ColorPaletteHandler
        {
            get
            {
                return _colorPaletteHandler;
            }
            set
            {
                _colorPaletteHandler = value;
            }
        }

        internal PropertyDescriptorCollection PropertyDescriptions
        {
            get
            {
                if (_pdc == null)
                    ResetProperties();
                return _pdc;
            }
        }

        /// <summary>
        /// A converter between <see cref="GrapeCity.QuaveRen.Chart.CustomProperties"/> and other types.
        /// </summary>
        internal sealed class Converter : ExpandableObjectConverter
        {
            /// <summary>
            /// Support converting to <see cref="System.ComponentModel.Design.Serialization.InstanceDescriptor"/> for code generation
            /// </summary>
            /// <param name="context">Context to use</param>
            /// <param name="destinationType">Destination type</param>
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    return true;
                }
                return base.CanConvertTo(context, destinationType);
            }

            /// <summary>
            /// Converts from specified type to the type given.
            /// </summary>
            /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
            /// <param name="culture">The culture into which the value will be converted.</param>
            /// <param name="value">The value to convert.</param>
            /// <param name="destinationType">Destination type.</param>
            /// <returns>Converted object.</returns>
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    // Produces the constructor call for designer-generated code.
                    return Util.GetBestConstructor(value, typeof(CustomProperties));
                }
                if (destinationType == typeof(string))
                {
                    System.Reflection.MethodInfo cnpCountMethod, piCountMethod;

                    cnpCountMethod = value.GetType().GetMethod("CountNotNullProperties");
                    piCountMethod = value.GetType().GetMethod("GetPropertiesCount");
                    // Display text in the form "(non-null/total values)"; for example, 2 set out
                    // of 5 shows "(2/5 values)".
                    return string.Format(culture, "({0}/{1} values)", cnpCountMethod.Invoke(value, new object[] { }), piCountMethod.Invoke(value, new object[] { }));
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
                string str = value as string;
                // An empty string yields a new empty object rather than a parse error.
                if (str != null && str.Length == 0)
                {
                    // create empty CustomProperties object to signal we need default values.
                    CustomProperties cp = new CustomProperties();
                    return cp;
                }
                return base.ConvertFrom(context, culture, value);
            }
        }
    }
    
    /// <summary>
    /// Descriptor that also holds its own value, so the component argument of GetValue and SetValue
    /// is ignored. Each instance belongs to one CustomProperties.
    /// </summary>
    internal sealed class CustomProperty : PropertyDescriptor, IGraphItem, ICloneable
    {
        private readonly Type propertyType;
        private object propertyValue;
        private ICustomPropertyValueValidator validator;
        private IGraphItem parent;
        //specifies whether attaching IGraphItem (or inherited from IGraphItem) property value to another IGraphItem item 
        //should detach it from other previously attached parent 
        //for master settings (that for contextual ChartCustomProperties) this flag should be unset
        //to avoid invalidation of master series definitions during binding chart properties to some context (series definition or style)
        private bool isAttachable = true; 

        public CustomProperty(string name, Type type, ICustomPropertyValueValidator validator)
            : base(name, new Attribute[] 
			{
				new TypeConverterAttribute(typeof(Converter)),
			    new DefaultValueAttribute(null), 
				new RefreshPropertiesAttribute(RefreshProperties.All)
			})
		{
			propertyType = type;
			this.validator = validator;
        }

        public override Type PropertyType
        {
            get { return propertyType; }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override Type ComponentType
        {
            get { return typeof(CustomProperties); }
        }

        public override string Category
        {
            get { return "Misc"; }
        }

        public override string Description
        {
            get { return string.Empty; }
        }

        public ICustomPropertyValueValidator Validator
        {
            get { return validator; }
            set { validator = value; }
        }
        #region PropertyDescriptor members

		/// <summary>
		/// Always true
		/// </summary>
		/// <param name="component">Ignored</param>
		/// <returns>True always</returns>
		public override bool CanResetValue(object component)
		{
			return true;
		}

		/// <summary>
		/// Gets property value.
		/// </summary>
		/// <param name="component">Ignored</param>
		/// <returns>Property value</returns>
		public override object GetValue(object component)
		{
			return propertyValue;
		}

		/// <summary>
		/// Restore default value (null in all cases)
		/// </summary>
		/// <param name="component">Ignored</param>
		public override void ResetValue(object component)
		{
			this.propertyValue = null;
		}

		/// <summary>
		/// Sets property value.
		/// </summary>
		/// <param name="component">Specifies component (always null)</param>
		/// <param name="value">Specifies value to set</param>
		public override void SetValue(object component, object value)
		{
			// Order matters: the type check runs first, then the validator, and only then is the
			// value stored; a failing check leaves the old value. Null skips both checks.
			if (value != null && !propertyType.IsAssignableFrom(value.GetType()))
				throw new InvalidCastException(string.Format(CultureInfo.CurrentCulture, 
					"Property of type {0} can't be assigned with value of type {1}", propertyType.ToString(), value.GetType().ToString()));
			if (validator != null)
				if (value != null)
					validator.Validate(value);
			this.propertyValue = value;
            IGraphItem gi = value as IGraphItem;

            if (gi != null)
            {
                // A value that is itself an IGraphItem is attached to this descriptor and does its
                // own dirty marking; other values mark the owner dirty directly.
                gi.AttachParent(this);
            }
            else
            {
                ((IGraphItem)this).IsDirty = true;
            }
		}

		/// <summary>
		/// Always true
		/// </summary>
		/// <param name="component">Ignored</param>
		/// <returns>True always</returns>
		public override bool ShouldSerializeValue(object component)
		{
			return true;
		}

		#endregion

		/// <summary>
		/// Clone method override
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			CustomProperty p2 = (CustomProperty)this.MemberwiseClone();
			// The parent is cleared so the copy does not mark the source's owner dirty;
			// CustomProperties.Clone reattaches it afterwards.
			p2.parent = null;
			object clonedValue = null;
            ICloneable cloneable = this.propertyValue as ICloneable;
            if (cloneable != null)
            {
                clonedValue = cloneable.Clone();
            }
            else
            {
                clonedValue = propertyValue;
            }
			// Going through SetValue runs the validator again and attaches any IGraphItem value to
			// the copy.
			p2.SetValue(null, clonedValue);
			return p2;
		}

        #region IGraphItem Members

        public bool IsDirty
        {
            get
            {
                return parent != null && parent.IsDirty;
            }
            set
            {
                if (value && parent != null)
                    parent.IsDirty = true;
            }
        }

        public bool IsAttachable
        {
            get
            {
                return isAttachable;
            }
            set
            {
                isAttachable = value;
            }
        }

        public void AttachParent(IGraphItem parent)
        {
            // When isAttachable is false the parent stays as it was, which keeps shared master
            // settings bound to their original owner.
            if (!isAttachable)
                return;
            this.parent = parent;
            ((IGraphItem)this).IsDirty = true;
        }

        public IGraphItem Parent
        {
            get { return parent; }
        }

		#endregion

        /// <summary>
        /// This class provides a basic type converter to convert from string to any type.
        /// </summary>
        public sealed class Converter : TypeConverter
        {
            /// <summary>
            /// Returns the default string representation of an object.
            /// </summary>
            /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
            /// <param name="culture">The culture into which the value will be converted.</param>
            /// <param name="value">The value to convert.</param>
            /// <param name="destinationType">Destination type.</param>
            /// <returns>String representation of an object.</returns>
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if( context == null )
                    return base.ConvertTo(context, culture, value, destinationType);
                // Null is shown in the grid as "(null)", and typing "(null)" converts back to null
                // in ConvertFrom.
                if( destinationType == typeof(string) && value == null)
                    return CustomProperties.NullValue;
                if(destinationType == typeof(string) && CustomProperties.NullValue == value as string )
                    return CustomProperties.NullValue;
                // Other conversions are handed to the converter of the property's declared type.
                TypeConverter baseConv = TypeDescriptor.GetConverter(context.PropertyDescriptor.PropertyType);
                return baseConv.ConvertTo(context, culture, value, destinationType);
            }

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(string))
				{
					return true;
				}
				return base.CanConvertFrom(context, sourceType);
			}

            /// <summary>
            /// Returns an instance based on a string value.
            /// </summary>
            /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
            /// <param name="culture">The culture into which the value will be converted.</param>
            /// <param name="value">The value to create the instance from.</param>
			/// <returns>Created object with value given.</returns>
			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				PropertyDescriptor pd = context.PropertyDescriptor;
				if (value != null && value.GetType() == pd.PropertyType)
					return value;
                if(value as string == CustomProperties.NullValue )
                    return null;
				TypeConverter baseConv = TypeDescriptor.GetConverter(pd.PropertyType);
				return baseConv.ConvertFrom(context, culture, value);
			}

            /// <summary>
            /// Returns a collection of standard values for the data type this type converter is designed for when provided with a format context.
            /// </summary>
            /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
            /// <returns>A <see cref="StandardValuesCollection"/> that holds a standard set of valid values, or null if the data type does not support a standard set of values.</returns>
			public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				PropertyDescriptor pd = context.PropertyDescriptor;
				TypeConverter baseConv = TypeDescriptor.GetConverter(pd.PropertyType);
				System.Collections.ArrayList values = new ArrayList();
				// Null is always offered first in the drop-down list.
				values.Add(null);
				if(baseConv.GetStandardValuesSupported(context))
				{
					values.AddRange(baseConv.GetStandardValues(context));
                    }
                    else
                    {
					CustomProperty prop = (CustomProperty)pd;
					if (prop.validator == null)
					{
						// For types without standard values and without a validator, a default
						// instance is offered, except for these four types.
						if (! (pd.PropertyType == typeof (string)
							   || pd.PropertyType == typeof (int)
							   || pd.PropertyType == typeof (float)
							   || pd.PropertyType == typeof (double)))
						{
							values.Add(Activator.CreateInstance(pd.PropertyType));
						}
					}
					else
					{
						// The validator supplies one in-range sample, converted to the property
						// type.
						values.Add(Convert.ChangeType(prop.validator.GetAnyValidValue(), pd.PropertyType, CultureInfo.InvariantCulture));
					}
				}
				return new StandardValuesCollection(values.ToArray());
			}

			public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
			{
				return false;
			}

			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				if (value == null)
					return null;
				PropertyDescriptor pd = context.PropertyDescriptor;
				TypeConverter baseConv = TypeDescriptor.GetConverter(pd.PropertyType);
				return baseConv.GetProperties(context, value, attributes);
			}

			public override bool GetPropertiesSupported(ITypeDescriptorContext context)
			{
				PropertyDescriptor pd = context.PropertyDescriptor;
				TypeConverter baseConv = TypeDescriptor.GetConverter(pd.PropertyType);
				return baseConv.GetPropertiesSupported(context);
			}
		}

    }
}
