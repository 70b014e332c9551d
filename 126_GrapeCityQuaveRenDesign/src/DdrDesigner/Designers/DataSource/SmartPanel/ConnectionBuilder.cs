using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Text;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Convert = System.Convert;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    /// <summary>
    /// Represents the base class for connection string building.
    /// </summary>
    /// <remarks>
    /// This class is intended to be the base class for connection string builders. It also provides a mechanism for creating
    /// advanced connection string properties that are exposed through the Properties collection. The implementation for
    /// GetAdvancedProperties should return the names and values of advanced connection string properties.
    /// </remarks>
    internal abstract class ConnectionBuilder : ICustomTypeDescriptor, IDisposable
    {
        public const string UserIDKey = "User Id";
        public const string PasswordKey = "Password";
        public const string AlternatePasswordKey = "pwd";
        public const string AlternateUserIDKey = "uid";
        public const string IntegratedSecurityKey = "Integrated Security";
        public const string DataSourceKey = "Data Source";
        public const string InitialCatalogKey = "Initial Catalog";
        public const string PersistSecurityInfoKey = "Persist Security Info";

        public const string TabEscapeCode = "\t";
        public const string NewLineEscapeCode = "\n";
        public const string ReturnEscapeCode = "\r";

        private readonly IServiceProvider _serviceProvider;
        private ExpressionInfo _currentConnectionString;
        private PropertyDescriptorCollection _properties; // List of connection properties
        private bool _disposed;

        /// <summary>
        /// Initialize runs before the first ConnectionString assignment, so subclasses must be
        /// ready to parse before their own constructor body runs.
        /// </summary>
        public ConnectionBuilder(ExpressionInfo originalConnectionString, IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            Initialize();
            ConnectionString = originalConnectionString;
        }

        public abstract void Initialize();

        public virtual System.Action GetWizardAction()
        {
            return null;
        }

        public abstract bool SavePassword
        {
            get;
            set;
        }

        public abstract string this[string key] { get; set; }

        public ExpressionInfo ConnectionString
        {
            set
            {
                // On the first assignment the field is null, so parsing always happens once.
                if (_currentConnectionString != null)
                {
                    // A case-insensitive match with the current string skips parsing and the
                    // change event, so a change only in letter case is ignored.
                    if (string.Compare(value, _currentConnectionString, true, System.Globalization.CultureInfo.InvariantCulture)==0)
                        return;
                }

                // Carriage returns, line feeds and tabs are stripped before parsing unless a
                // subclass overrides RemoveEscapeSymbols.
                _currentConnectionString = RemoveEscapeSymbols ? GetNonEscapedString(value) : value;
                // Parsing happens before the change event so handlers see the updated properties.
                ParseConnectionString(_currentConnectionString);
                OnConnectionStringChanged();
            }

            get
            {
                // A constant, valid expression is rebuilt from the parsed properties, so edits
                // made through the indexer or advanced properties show up. Expressions and invalid
                // strings are returned as stored.
                if (_currentConnectionString == null || IsConstant && IsValid)
                    return BuildConnectionString();

                return _currentConnectionString;
            }
        }

        /// <summary>
        /// Example: "Data Source=x;\r\n\tInitial Catalog=y" becomes "Data Source=x;Initial
        /// Catalog=y". A null input would throw at IndexOf.
        /// </summary>
        private static ExpressionInfo GetNonEscapedString(string connectionString)
        {
            string tempString = connectionString;
            if (tempString.IndexOf(ReturnEscapeCode) > -1)
                tempString = tempString.Replace(ReturnEscapeCode, string.Empty);

            if (tempString.IndexOf(NewLineEscapeCode) > -1)
                tempString = tempString.Replace(NewLineEscapeCode, string.Empty);

            if (tempString.IndexOf(TabEscapeCode) > -1)
                tempString = tempString.Replace(TabEscapeCode, string.Empty);
            return ExpressionInfo.FromString(tempString);
        }

        /// <summary>
        /// Returns an empty string when no expression evaluator service is available.
        /// </summary>
        protected string EvaluateExpressionAsString(ExpressionInfo expression)
        {
            return Convert.ToString(_serviceProvider.GetService(typeof(IExpressionEvaluatorService)) is IExpressionEvaluatorService evaluatorService
                ? evaluatorService.Evaluate(expression)
                : "");
        }
        
        public abstract void ParseConnectionString(ExpressionInfo connectionString);

        public abstract ExpressionInfo BuildConnectionString();

        /// <summary>
        /// Keys with a matching advanced property go through its descriptor; other keys go to the
        /// subclass indexer. An empty value resets the advanced property to its default. A null
        /// value would throw at Length when a descriptor exists. An empty or null key is ignored
        /// without raising any event.
        /// </summary>
        protected void SetConnectionProperty(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
                return;

            PropertyDescriptor desc = GetProperties()[key];
            if (desc == null)
                this[key] = value;
            else
            {
                if (value.Length > 0)
                    desc.SetValue(this, value);
                else
                    desc.ResetValue(this);
            }
            // Raised once per call even when the value did not change.
            OnConnectionPropertyChanged();
        }

        protected abstract AdvancedPropertyInfo[] GetAdvancedProperties();

        public event EventHandler ConnectionStringChanged;

        public event EventHandler ConnectionPropertyChanged;

        /// <summary>
        /// A method for invoking connection string changed notifications.
        /// </summary>
        protected virtual void OnConnectionStringChanged()
        {
            ConnectionStringChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A method for invoking connection string property changed notifications.
        /// </summary>
        protected virtual void OnConnectionPropertyChanged()
        {
            ConnectionPropertyChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A null connection string counts as constant and valid, so the getter builds one.
        /// </summary>
        protected bool IsConstant => _currentConnectionString?.IsConstant ?? true;

        protected bool IsValid 
        {
            get
            {
                var c = _currentConnectionString;
                return c == null || c.IsValid();
            }
        }

        protected virtual bool RemoveEscapeSymbols => true;

        #region ICustomTypeDescriptor Members

        /// <summary>
        /// Gets the fully qualified type name of the object.
        /// </summary>
        /// <returns>
        /// The fully qualified type name of the object.
        /// </returns>
        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        /// <summary>
        /// Gets a collection of type of <see cref="T:System.Attribute"/> with the attributes for this object.
        /// </summary>
        /// <returns>
        /// A collection of type of <see cref="T:System.Attribute"/> containing the attributes for this object.
        /// </returns>
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        /// <summary>
        /// Gets the name of the object.
        /// </summary>
        /// <returns>
        /// The name of the object.
        /// </returns>
        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        /// <summary>
        /// Returns a type converter for the type of this object.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.ComponentModel.TypeConverter"/> for the type of this object, or null if there is no <see cref="T:System.ComponentModel.TypeConverter"/> for this object.
        /// </returns>
        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        /// <summary>
        /// Returns the event for which the <see cref="E:System.ComponentModel.IComponent.Disposed"/> event handler is the default event handler.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.ComponentModel.EventDescriptor"/> that represents the default event, or null if this object has no events.
        /// </returns>
        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        /// <summary>
        /// Returns the property for which the <see cref="P:System.ComponentModel.IComponent.Site"/> property is the default property.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.ComponentModel.PropertyDescriptor"/> that represents the default property, or null if this object has no properties.
        /// </returns>
        public PropertyDescriptor GetDefaultProperty()
        {
            // The first advanced property is the default one; with none, there is no default.
            PropertyDescriptorCollection properties = GetProperties();
            if (properties.Count > 0)
            {
                return properties[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns an editor of the specified type for this object.
        /// </summary>
        /// <param name="editorBaseType">The base type of editor, which is used to differentiate between multiple editors that a property supports.</param>
        /// <returns>
        /// An <see cref="T:System.Object"/> of the specified type that is the editor for this object, or null if the editor cannot be found.
        /// </returns>
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        /// <summary>
        /// Gets the events for this instance of a component using the specified attribute array as a filter.
        /// </summary>
        /// <param name="attributes">An array of type <see cref="T:System.Attribute"/> that is used as a filter.</param>
        /// <returns>
        /// An <see cref="T:System.ComponentModel.EventDescriptorCollection"/> that represents the filtered events for this component instance.
        /// </returns>
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        /// <summary>
        /// Returns the events for this instance of a component.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.ComponentModel.EventDescriptorCollection"/> that represents the events for this component instance.
        /// </returns>
        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Returns the properties for this instance of a component.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.ComponentModel.PropertyDescriptorCollection"/> that represents the properties for this component instance.
        /// </returns>
        public PropertyDescriptorCollection GetProperties()
        {
            // Advanced properties are created lazily on first access and cached until disposal.
            if (_properties == null)
                LoadAdvancedProperties();
            return _properties;
        }

        /// <summary>
        /// Returns a filtered collection of properties for this instance of a component.
        /// </summary>
        /// <param name="attributes">An array of type <see cref="T:System.Attribute"/> that is used as a filter.</param>
        /// <returns>
        /// A <see cref="T:System.ComponentModel.PropertyDescriptorCollection"/> that represents the filtered properties for this component instance.
        /// </returns>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored and every advanced property is returned.
            return GetProperties();
        }

        /// <summary>
        /// Returns an object that contains the property described by the specified property descriptor.
        /// </summary>
        /// <param name="pd">A <see cref="T:System.ComponentModel.PropertyDescriptor"/> that represents the property whose owner is to be found.</param>
        /// <returns>
        /// An <see cref="T:System.Object"/> that represents the owner of the specified property.
        /// </returns>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        // Handles the value changed event of advanced connection properties
        // by raising the connection property changed event.
        void AdvancedConnectionPropertyValueChanged(object sender, EventArgs e)
        {
            OnConnectionPropertyChanged();
        }

        #endregion

        /// <summary>
        /// Holds the value of one advanced connection property inside the descriptor itself, so the
        /// component argument is not used. The value given at construction becomes the default that
        /// reset restores.
        /// </summary>
        private class AdvancedConnectionPropertyDescriptor : PropertyDescriptor
        {
            public AdvancedConnectionPropertyDescriptor(string name, object value, string description, Type type) : base(name, Array.Empty<Attribute>())
            {
                _value = value;
                _defaultValue = value;
                _type = type;
                _description = description;
            }

            /// <summary>
            /// When overridden in a derived class, gets the type of the component this property is bound to.
            /// </summary>
            /// <returns>
            /// A <see cref="T:System.Type"/> that represents the type of component this property is bound to. When the <see cref="M:System.ComponentModel.PropertyDescriptor.GetValue(System.Object)"/> or <see cref="M:System.ComponentModel.PropertyDescriptor.SetValue(System.Object,System.Object)"/> methods are invoked, the object specified might be an instance of this type.
            /// </returns>
            public override Type ComponentType => typeof(ConnectionBuilder);

            /// <summary>
            /// When overridden in a derived class, gets a value indicating whether this property is read-only.
            /// </summary>
            /// <returns>
            /// true if the property is read-only; otherwise, false.
            /// </returns>
            public override bool IsReadOnly => false;

            /// <summary>
            /// When overridden in a derived class, gets the type of the property.
            /// </summary>
            /// <returns>
            /// A <see cref="T:System.Type"/> that represents the type of the property.
            /// </returns>
            public override Type PropertyType => _type;

            /// <summary>
            /// When overridden in a derived class, returns whether resetting an object changes its value.
            /// </summary>
            /// <param name="component">The component to test for reset capability.</param>
            public override bool CanResetValue(object component)
            {
                // A null default can be reset once a value is set; otherwise reset is offered when
                // the value differs by Equals.
                return _defaultValue == null ? _value != null : !_defaultValue.Equals(_value);
            }

            /// <summary>
            /// When overridden in a derived class, gets the current value of the property on a component.
            /// </summary>
            /// <returns>
            /// The value of a property for a given component.
            /// </returns>
            /// <param name="component">The component with the property for which to retrieve the value.</param>
            public override object GetValue(object component)
            {
                return _value;
            }

            /// <summary>
            /// When overridden in a derived class, sets the value of the component to a different value.
            /// </summary>
            /// <param name="component">The component with the property value that is to be set.</param>
            /// <param name="value">The new value.</param>
            public override void SetValue(object component, object value)
            {
                // This compares references, so a boxed value or new string equal to the current
                // one still counts as a change and raises ValueChanged.
                if (value != _value)
                {
                    _value = value;
                    OnValueChanged(this, EventArgs.Empty);
                }
            }

            /// <summary>
            /// Gets a description of the property.
            /// </summary>
            /// <returns>
            /// A description of the property.
            /// </returns>
            public override string Description => _description;

            /// <summary>
            /// When overridden in a derived class, resets the value for this property of the component to the default value.
            /// </summary>
            /// <param name="component">The component with the property value that is to be reset to the default value.</param>
            public override void ResetValue(object component)
            {
                SetValue(component, _defaultValue);
            }

            /// <summary>
            /// When overridden in a derived class, determines a value indicating whether the value of this property needs to be persisted.
            /// </summary>
            /// <returns>
            /// true if the property should be persisted; otherwise, false.
            /// </returns>
            /// <param name="component">The component with the property to be examined for persistence.</param>
            public override bool ShouldSerializeValue(object component)
            {
                // Uses the same rule as CanResetValue, so only values that differ from the default
                // are persisted.
                return _defaultValue == null ? _value != null : !_defaultValue.Equals(_value);
            }

            public override string Category => GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.AdvancedSettings;

            protected override void OnValueChanged(object component, EventArgs e)
            {
                ValueChanged?.Invoke(component, e);
            }

            public override void AddValueChanged(object component, EventHandler handler)
            {
                ValueChanged += handler;
            }

            public override void RemoveValueChanged(object component, EventHandler handler)
            {
                ValueChanged -= handler;
            }

            private event EventHandler ValueChanged;

            private object _value;
            private object _defaultValue = null;
            private Type _type;
            private string _description = string.Empty;
        }

        /// <summary>
        /// Writes each non-default, non-null advanced property as "name=value;" in invariant
        /// culture. For example, timeout 30 gives "Timeout=30;". With none, it returns an empty
        /// string.
        /// </summary>
        protected string BuildAdvancedConnectionPropertiesString()
        {
            var sb = new StringBuilder();
            foreach (PropertyDescriptor p in GetProperties())
                if (p.ShouldSerializeValue(this) && p.GetValue(this) is var val && val != null)
                    sb.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}={1};", p.Name, val));

            return sb.ToString(0, sb.Length);
        }

        protected void ResetAdvancedProperties()
        {
            foreach (PropertyDescriptor p in GetProperties())
                p.ResetValue(this);
        }

        /// <summary>
        /// Replaces any existing collection. Each descriptor is wired to raise
        /// ConnectionPropertyChanged on this builder.
        /// </summary>
        protected void LoadAdvancedProperties()
        {
            _properties = new PropertyDescriptorCollection(new PropertyDescriptor[]{});
            var advancedProperties = GetAdvancedProperties();

            for (int i = 0; i < advancedProperties.Length; i++)
            {
                var curInfo = advancedProperties[i];

                var propertyDescriptor = new AdvancedConnectionPropertyDescriptor(curInfo.Name, curInfo.Value, curInfo.Description, curInfo.Type);
                propertyDescriptor.AddValueChanged(this, AdvancedConnectionPropertyValueChanged);
                _properties.Add(propertyDescriptor);
            }
        }

        /// <summary>
        /// A repeated call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;

            Dispose(true);
            _disposed = true;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Handlers are detached before clearing so descriptors no longer call back into this
            // builder. GetProperties after disposal would rebuild them.
            if (_properties != null)
            {
                // Remove any outstanding event handlers for customized properties.
                foreach (PropertyDescriptor desc in _properties)
                    desc.RemoveValueChanged(this, AdvancedConnectionPropertyValueChanged);

                _currentConnectionString = null;
                _properties.Clear();
                _properties = null;
            }
        }
    }

    /// <summary>
    /// Name, initial value, description and type of one advanced property. The value also serves as
    /// the default.
    /// </summary>
    internal struct AdvancedPropertyInfo
    {
        internal AdvancedPropertyInfo(string name, object value, string description, Type type)
        {
            _name = name;
            _value = value;
            _description = description;
            _type = type;
        }

        internal string Name => _name;
        internal object Value => _value;
        internal string Description => _description;
        internal Type Type => _type;

        private readonly string _name;
        private readonly object _value;
        private readonly string _description;
        private readonly Type _type;
    }
}
