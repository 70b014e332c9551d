/*
 * Serves a component's metadata to ICustomTypeDescriptor consumers such as a property grid.
 * Attributes, class name, converter, editor and events come from TypeDescriptor with custom
 * descriptors turned off, which stops it from calling back into this type. The property list is
 * built from GetAdvancedProperties the first time it is asked for and then cached. Each entry is
 * an in-memory descriptor holding its own value and default, and its changes are passed to the
 * subclass's AdvancedConnectionPropertyValueChanged.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base
{
	internal abstract class BaseCustomTypeDescriptor : ICustomTypeDescriptor
    {
        #region ICustomTypeDescriptor Members

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);

        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            // The first advanced property is the default property, or there is none when the list
            // is empty.
            PropertyDescriptorCollection properties = GetProperties();
            if (properties.Count > 0)
                return properties[0];
            else
                return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }
        /// <summary>
        /// Null until first read; filled once by LoadAdvancedProperties and then shared by every
        /// caller.
        /// </summary>
        private PropertyDescriptorCollection _properties;

        public PropertyDescriptorCollection GetProperties()
        {
            if (_properties == null)
                LoadAdvancedProperties();
            return _properties;
        }

        /// <summary>
        /// The attribute filter is ignored; every advanced property is always returned.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return this.GetProperties();
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public virtual AdvancedPropertyInfo[] GetAdvancedProperties()
        {
            return new AdvancedPropertyInfo[] { };
        }

        #endregion  

        #region Custom properties

        /// <summary>
        /// Holds its value inside the descriptor, so one instance serves whatever component is
        /// passed in.
        /// </summary>
        class AdvancedConnectionPropertyDescriptor : PropertyDescriptor
        {

            private object _value;
            private object _defaultValue;
            private Type _type;
            private string _description;

            public AdvancedConnectionPropertyDescriptor(string name, object value, string description, Type type)
                : base(name, new Attribute[] { })
            {
                _value = value;
                // The initial value is also the default that reset and serialization compare
                // against.
                _defaultValue = value;
                _type = type;
                _description = description;
            }

            public override Type ComponentType
            {
                // Reports IConnectionBuilder as its component type, whatever object actually owns
                // it.
                get { return typeof(IConnectionBuilder); }
            }

            public override bool IsReadOnly
            {
                get { return false; }
            }

            public override Type PropertyType
            {
                get { return _type; }
            }

            public override bool CanResetValue(object component)
            {
                // Equals is null-aware here: with a null default, any non-null value can be reset;
                // otherwise any value not Equal to the default can.
                return _defaultValue == null ? _value != null : !_defaultValue.Equals(_value);
            }

            public override object GetValue(object component)
            {
                return _value;
            }

            public override void SetValue(object component, object value)
            {
                // `!=` on object compares references, so an equal but separate instance still
                // counts as a change and raises ValueChanged.
                if (value != _value)
                {
                    _value = value;
                    this.OnValueChanged(this, EventArgs.Empty);
                }
            }

            public override string Description
            {
                get { return _description; }
            }

            public override void ResetValue(object component)
            {
                // Resetting raises ValueChanged, so the owner's connection string is
                // updated by a reset.
                if (_defaultValue != _value)
                {
                    _value = _defaultValue;
                    this.OnValueChanged(this, EventArgs.Empty);
                }
            }

            /// <summary>
            /// Uses the same test as CanResetValue, so a value is serialized exactly when it can be
            /// reset.
            /// </summary>
            public override bool ShouldSerializeValue(object component)
            {
                return _defaultValue == null ? _value != null : !_defaultValue.Equals(_value);
            }

            public override string Category
            {
                get
                {
                    return Resources.DataSourceSmartPanel.AdvancedSettings;
                }
            }

            /// <summary>
            /// One handler list for the descriptor; the component argument of
            /// Add/RemoveValueChanged is ignored.
            /// </summary>
            private EventHandler ValueChanged;

            protected override void OnValueChanged(object component, EventArgs e)
            {
                if (null != this.ValueChanged)
                {
                    this.ValueChanged(component, e);
                }
            }

            public override void AddValueChanged(object component, EventHandler handler)
            {
                ValueChanged += handler;
            }

            public override void RemoveValueChanged(object component, EventHandler handler)
            {
                ValueChanged -= handler;
            }
        }
        #endregion

        protected abstract void AdvancedConnectionPropertyValueChanged(object sender, EventArgs e);

        #region Properties

        protected void LoadAdvancedProperties()
        {
            // Builds a fresh collection each call, so calling it again discards the current
            // descriptors and their values.
            _properties = new PropertyDescriptorCollection(new PropertyDescriptor[0]);

            var advProps = GetAdvancedProperties();
            foreach (var info in advProps)
            {
                AdvancedConnectionPropertyDescriptor propertyDescriptor = new AdvancedConnectionPropertyDescriptor(info.Name, info.Value, info.Description, info.Type);
                // Subscribes before the descriptor is added, so the subclass hears every later
                // SetValue and ResetValue on it.
                propertyDescriptor.AddValueChanged(this, AdvancedConnectionPropertyValueChanged);
                _properties.Add(propertyDescriptor);
            }
        }
        #endregion
    }

    /// <summary>
    /// Describes one advanced property; Value is both its starting value and its default, and a
    /// default struct has every field null.
    /// </summary>
    internal struct AdvancedPropertyInfo
    {
        private readonly string _name;
        private readonly object _value;
        private readonly string _description;
        private readonly Type _type;

        internal AdvancedPropertyInfo(string name, object value, string description, Type type)
        {
            _name = name;
            _value = value;
            _description = description;
            _type = type;
        }

        internal string Name
        {
            get { return _name; }
        }

        internal object Value
        {
            get { return _value; }
        }

        internal string Description
        {
            get { return _description; }
        }

        internal Type Type
        {
            get { return _type; }
        }
    }

}
