/*
 * Base for provider-specific connection string editors: a subclass parses an ExpressionInfo into
 * its own parts, rebuilds a string from them, and supplies a list of extra settings that become
 * editable property descriptors. The constructor calls Initialize and then assigns
 * ConnectionString, so a subclass's Initialize and ParseConnectionString run before the subclass's
 * own constructor body. Through ICustomTypeDescriptor a property grid sees only those extra
 * settings, whose values are held inside the descriptors themselves. Changes surface as two
 * events: ConnectionStringChanged when the whole string is replaced, and ConnectionPropertyChanged
 * when a single setting changes. Dispose detaches the descriptors and drops them.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	/// <summary>
	/// Immutable carrier for one extra setting; Value becomes both the initial and the default
	/// value of the descriptor that LoadAdvancedProperties builds from it.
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

		internal string Name { get { return _name; } }
		internal object Value { get { return _value; } }
		internal string Description { get { return _description; } }
		internal Type Type { get { return _type; } }
	}

	internal abstract class ConnectionBuilder : ICustomTypeDescriptor, IDisposable
	{
		#region private fields
		private readonly IServiceProvider _serviceProvider;
		/// <summary>
		/// Last string assigned through the setter, after escape removal; it stays null while every
		/// assignment so far matched the string BuildConnectionString produced.
		/// </summary>
		private ExpressionInfo _currentConnectionString;
		/// <summary>
		/// Built lazily by GetProperties and set back to null by Dispose, which makes the next
		/// GetProperties call rebuild it.
		/// </summary>
		private PropertyDescriptorCollection _properties;
		private bool _disposed;
		#endregion //private fields

		#region constants
		// These variables represent connection string keys and names.
		public const string UserIDKey = "User Id";
		public const string PasswordKey = "Password";
		public const string AlternatePasswordKey = "pwd";
		public const string AlternateUserIDKey = "uid";
		public const string IntegratedSecurityKey = "Integrated Security";
		public const string DataSourceKey = "Data Source";
		public const string InitialCatalogKey = "Initial Catalog";
		public const string PersistSecurityInfoKey = "Persist Security Info";

		/// <summary>
		/// These are the control characters themselves, not backslash sequences;
		/// GetNonEscapedString strips them.
		/// </summary>
		public const string TabEscapeCode = "\t";
		public const string NewLineEscapeCode = "\n";
		public const string ReturnEscapeCode = "\r";
		#endregion

		#region abstract methods
		public abstract void Initialize();
		public abstract bool SavePassword { get; set; }
		public abstract string this[string key] { get; set; }
		public abstract void ParseConnectionString(ExpressionInfo connectionString);
		public abstract ExpressionInfo BuildConnectionString();
		protected abstract AdvancedPropertyInfo[] GetAdvancedProperties();
		#endregion //abstract methods

		#region overridable properties
		/// <summary>
		/// When true the setter strips carriage returns, line feeds and tabs before parsing; an
		/// override returning false passes the value through unchanged.
		/// </summary>
		protected virtual bool RemoveEscapeSymbols
		{
			get { return true; }
		}
		#endregion //overridable properties

		#region constructor

		public ConnectionBuilder(ExpressionInfo originalConnectionString, IServiceProvider serviceProvider)
		{
			_serviceProvider = serviceProvider;
			
			// Initialize must run before the first assignment, because the setter's comparison
			// already calls BuildConnectionString and may then call ParseConnectionString.
			Initialize();
			ConnectionString = originalConnectionString;
		}
		#endregion //constructor

		#region virtual methods
		/// <summary>
		/// Null means the builder offers no wizard; an override returns the action that opens its
		/// dialog.
		/// </summary>
		public virtual Action GetWizardAction()
		{
			return null;
		}
		#endregion //virtual methods

		#region properties

		public ExpressionInfo ConnectionString
		{
			get
			{
				// A missing string, or a constant one that passes IsValid, is rebuilt from the
				// parsed parts so edits made through the indexer or descriptors show up; a
				// non-constant expression, or one that fails validation, is returned as stored.
				if (_currentConnectionString == null ||
					_currentConnectionString.IsConstant &&
					_currentConnectionString.IsValid())
				{
					return BuildConnectionString();
				}
				return _currentConnectionString;
			}
			set
			{
				// The comparison is case-insensitive against the current, possibly rebuilt, value,
				// so "data source=A" replacing "Data Source=a" is ignored and raises no event.
				if (string.Compare((string)value, (string)ConnectionString, true, CultureInfo.InvariantCulture) == 0)
				{
					return;
				}
				// Parsing sees the stripped value, and the event fires only after parsing so
				// handlers read the new parts.
				_currentConnectionString = RemoveEscapeSymbols ? GetNonEscapedString((string)value) : value;
				ParseConnectionString(_currentConnectionString);
				OnConnectionStringChanged();
			}
		}

		/// <summary>
		/// Each of the three characters is removed outright, not replaced by a space: "Data
		/// Source=x;\r\nUser Id=y" becomes "Data Source=x;User Id=y".
		/// </summary>
		private static ExpressionInfo GetNonEscapedString(string connectionString)
		{
			string retVal = connectionString;
			if (retVal.IndexOf(ReturnEscapeCode) > -1)
			{
				retVal = retVal.Replace(ReturnEscapeCode, string.Empty);
			}
			if (retVal.IndexOf(NewLineEscapeCode) > -1)
			{
				retVal = retVal.Replace(NewLineEscapeCode, string.Empty);
			}
			if (retVal.IndexOf(TabEscapeCode) > -1)
			{
				retVal = retVal.Replace(TabEscapeCode, string.Empty);
			}
			return ExpressionInfo.FromString(retVal);
		}

		#endregion  //properties

		#region protected methods
		/// <summary>
		/// Falls back to an empty string, with a trace error, when the service provider has no
		/// IExpressionEvaluatorService; a null evaluation result also yields an empty string
		/// through Convert.ToString.
		/// </summary>
		protected string EvaluateExpressionAsString(ExpressionInfo expression)
		{
			if (!(_serviceProvider.GetService(typeof(IExpressionEvaluatorService)) is IExpressionEvaluatorService service))
			{
				Trace.TraceError("IExpressionEvaluatorService is not available.");
				return "";
			}
			return Convert.ToString(service.Evaluate(expression));
		}

		/// <summary>
		/// A key naming an advanced descriptor is set on that descriptor, with an empty value
		/// resetting it to its default; any other key goes through the subclass indexer. A null or
		/// empty key does nothing and raises no event. When a descriptor's value actually changes,
		/// ConnectionPropertyChanged can fire twice: once from the descriptor's change handler and
		/// once at the end here.
		/// </summary>
		protected void SetConnectionProperty(string key, string value)
		{
			if (string.IsNullOrEmpty(key))
			{
				return;
			}
			var property = GetProperties()[key];
			if (property != null)
			{
				if (value.Length > 0)
				{
					property.SetValue(this, value);
				}
				else
				{
					property.ResetValue(this);
				}
			}
			else
			{
				this[key] = value;
			}
			OnConnectionPropertyChanged();
		}
		#endregion //protected methods

		#region events

		protected virtual void OnConnectionStringChanged()
		{
			if (ConnectionStringChanged != null)
			{
				ConnectionStringChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler ConnectionStringChanged;
		public event EventHandler ConnectionPropertyChanged;

		protected virtual void OnConnectionPropertyChanged()
		{
			if (ConnectionPropertyChanged != null)
			{
				ConnectionPropertyChanged(this, EventArgs.Empty);
			}
		}
		#endregion //events
		#region ICustomTypeDescriptor implementation

		public string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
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

		/// <summary>
		/// The first advanced descriptor in GetAdvancedProperties order, or null when the subclass
		/// supplies none.
		/// </summary>
		public PropertyDescriptor GetDefaultProperty()
		{
			var descriptorCollection = GetProperties();
			if (descriptorCollection.Count > 0)
			{
				return descriptorCollection[0];
			}
			return null;
		}

		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		/// <summary>
		/// Loads the descriptors on the first call, and again after Dispose has cleared them.
		/// </summary>
		public PropertyDescriptorCollection GetProperties()
		{
			if (_properties == null)
			{
				LoadAdvancedProperties();
			}
			return _properties;
		}

		/// <summary>
		/// The attribute filter is not applied; the grid always gets the full collection.
		/// </summary>
		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return GetProperties();
		}

		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}
		#endregion //ICustomTypeDescriptor implementation

		#region private methods
		private void AdvancedConnectionPropertyValueChanged(object sender, EventArgs e)
		{
			OnConnectionPropertyChanged();
		}
		#endregion private methods

		#region protected methods

		/// <summary>
		/// Emits "Name=value;" for each descriptor whose value differs from its default and is not
		/// null, in collection order; with one setting Timeout changed from 15 to 30 the result is
		/// "Timeout=30;", and with nothing changed it is empty.
		/// </summary>
		protected string BuildAdvancedConnectionPropertiesString()
		{
			StringBuilder connectionString = new StringBuilder();

			foreach (PropertyDescriptor pd in GetProperties())
			{
				if (!pd.ShouldSerializeValue(this))
				{
					continue;
				}
				object value = pd.GetValue(this);
				if (value == null)
				{
					continue;
				}
				var pair = string.Format(
					CultureInfo.InvariantCulture,
					"{0}={1};",
					pd.Name,
					value);
				connectionString.Append(pair);
			}
			return connectionString.ToString(0, connectionString.Length);
		}

		/// <summary>
		/// Putting each descriptor back to its default goes through SetValue, so a descriptor that
		/// held a different value raises ConnectionPropertyChanged.
		/// </summary>
		protected void ResetAdvancedProperties()
		{
			foreach (PropertyDescriptor prop in GetProperties())
			{
				prop.ResetValue(this);
			}
		}

		/// <summary>
		/// Replaces any existing collection and subscribes the builder to each new descriptor,
		/// which is how an edit in a property grid reaches ConnectionPropertyChanged.
		/// </summary>
		protected void LoadAdvancedProperties()
		{
			_properties = new PropertyDescriptorCollection(new PropertyDescriptor[] { });

			var advancedProperties = GetAdvancedProperties();
			for (int i = 0; i < advancedProperties.Length; i++)
			{
				var property = new AdvancedConnectionPropertyDescriptor(
					advancedProperties[i].Name,
					advancedProperties[i].Value,
					advancedProperties[i].Description,
					advancedProperties[i].Type);
				property.AddValueChanged(this, AdvancedConnectionPropertyValueChanged);
				_properties.Add(property);
			}
		}
		#endregion //protected methods

		#region private classes
		/// <summary>
		/// Stores the value in the descriptor itself and ignores the component argument everywhere,
		/// so each builder's values are held in the collection it owns.
		/// </summary>
		private class AdvancedConnectionPropertyDescriptor : PropertyDescriptor
		{
			private event EventHandler ValueChanged;

			private object _value;
			private readonly object _defaultValue;
			private readonly Type _type;
			private readonly string _description;

			public AdvancedConnectionPropertyDescriptor(string name, object value, string description, Type type)
				: base(name, new Attribute[] { })
			{
				_value = value;
				_defaultValue = value;
				_type = type;
				_description = description;
			}

			public override Type ComponentType
			{
				get { return typeof(ConnectionBuilder); }
			}

			public override bool IsReadOnly
			{
				get { return false; }
			}

			public override Type PropertyType
			{
				get { return _type; }
			}

			/// <summary>
			/// With a null default the property is resettable once any value is set; otherwise
			/// Equals against the default decides.
			/// </summary>
			public override bool CanResetValue(object component)
			{
				if (_defaultValue == null)
				{
					return _value != null;
				}
				return !_defaultValue.Equals(_value);
			}

			public override object GetValue(object component)
			{
				return _value;
			}

			public override void SetValue(object component, object value)
			{
				// Object references are compared, so a different boxed instance of an equal value
				// can still count as a change and raise the event.
				if (value != _value)
				{
					_value = value;
					OnValueChanged(this, EventArgs.Empty);
				}
			}

			public override string Description
			{
				get
				{
					return _description;
				}
			}

			public override void ResetValue(object component)
			{
				SetValue(component, _defaultValue);
			}

			/// <summary>
			/// Same rule as CanResetValue; BuildAdvancedConnectionPropertiesString relies on it to
			/// decide which settings are written.
			/// </summary>
			public override bool ShouldSerializeValue(object component)
			{
				if (_defaultValue == null)
				{
					return _value != null;
				}
				return !_defaultValue.Equals(_value);
			}

			/// <summary>
			/// Every descriptor lands in one category taken from resources, so the grid groups them
			/// together.
			/// </summary>
			public override string Category
			{
				get
				{
					return GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.AdvancedSettings;
				}
			}

			protected override void OnValueChanged(object component, EventArgs e)
			{
				if (ValueChanged != null)
				{
					ValueChanged(component, e);
				}
			}

			/// <summary>
			/// The component argument is ignored, so a handler added here hears changes regardless
			/// of which component it was registered for.
			/// </summary>
			public override void AddValueChanged(object component, EventHandler handler)
			{
				ValueChanged += handler;
			}

			public override void RemoveValueChanged(object component, EventHandler handler)
			{
				ValueChanged -= handler;
			}
		}
		#endregion //private classes

		#region implementation of IDisposable
		/// <summary>
		/// Unsubscribes before clearing so the descriptors no longer call back into this builder; a
		/// later GetProperties call would load a fresh set.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_properties != null)
			{
				foreach (PropertyDescriptor pd in _properties)
				{
					pd.RemoveValueChanged(this, AdvancedConnectionPropertyValueChanged);
				}
				_currentConnectionString = null;
				_properties.Clear();
				_properties = null;
			}
		}

		/// <summary>
		/// The flag turns repeated calls into no-ops.
		/// </summary>
		public void Dispose()
		{
			if (_disposed)
			{
				return;
			}
			Dispose(true);
			_disposed = true;
		}
		#endregion //implementation of IDisposable
	}
}
