/*
 * Shows extra connection settings in a property grid as if they were ordinary properties of the
 * object. Subclasses supply the settings as AdvancedPropertyInfo values. On the first
 * GetProperties call, each setting is wrapped in a private descriptor that holds its own current
 * and default value, and the collection is cached. Edits made through any descriptor are reported
 * to the subclass's AdvancedConnectionPropertyValueChanged. Attributes, events, converters and
 * editors are delegated to TypeDescriptor with custom type descriptors bypassed, so those calls do
 * not come back into this class.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders
{
	internal abstract class BaseCustomTypeDescriptor : ICustomTypeDescriptor
	{
		private PropertyDescriptorCollection _properties;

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

		/// <summary>
		/// The first loaded advanced property acts as the default one; with no advanced properties
		/// the result is null.
		/// </summary>
		public PropertyDescriptor GetDefaultProperty()
		{
			PropertyDescriptorCollection properties = GetProperties();
			if (properties.Count > 0)
				return properties[0];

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
		/// Built lazily on the first call and reused afterwards, so GetAdvancedProperties runs once
		/// per instance and later edits live in the cached descriptors.
		/// </summary>
		public PropertyDescriptorCollection GetProperties()
		{
			if (_properties == null)
				LoadAdvancedProperties();

			return _properties;
		}

		/// <summary>
		/// Attribute filters are ignored; the same cached collection is returned.
		/// </summary>
		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return GetProperties();
		}

		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		protected void LoadAdvancedProperties()
		{
			//Create a new collection object PropertyDescriptorCollection
			_properties = new PropertyDescriptorCollection(null);

			//load advanced properties defined by the user - the ones you will use to connect to the database
			AdvancedPropertyInfo[] advancedProperties = GetAdvancedProperties();
			foreach (AdvancedPropertyInfo info in advancedProperties)
			{
				AdvancedConnectionPropertyDescriptor pd =
					new AdvancedConnectionPropertyDescriptor(info.Name, info.Value, info.Description, info.Type);
				// Routes every edit made through SetValue to the subclass handler, with the
				// descriptor itself as sender.
				pd.AddValueChanged(this, AdvancedConnectionPropertyValueChanged);
				_properties.Add(pd);
			}
		}

		protected abstract AdvancedPropertyInfo[] GetAdvancedProperties();
		protected abstract void AdvancedConnectionPropertyValueChanged(object sender, EventArgs e);

		/// <summary>
		/// Keeps the value inside the descriptor and ignores the component argument of GetValue,
		/// SetValue and ResetValue.
		/// </summary>
		private class AdvancedConnectionPropertyDescriptor: PropertyDescriptor
		{
			private object _value;
			private readonly object _defaultValue;
			private readonly Type _type;
			private readonly string _description;
			private event EventHandler ValueChanged;

			public AdvancedConnectionPropertyDescriptor(string name, object value, string description, Type type)
				: base(name, null)
			{
				_value = value;
				_defaultValue = value;
				_type = type;
				_description = description;
			}

			public override Type ComponentType => typeof(IConnectionBuilder);

			public override bool IsReadOnly => false;

			public override Type PropertyType => _type;

			public override bool CanResetValue(object component)
			{
				// Compares with Equals: a default of null and a value of "x" gives true, while
				// equal default and current values give false.
				return _defaultValue == null ? _value != null : !_defaultValue.Equals(_value);
			}

			public override object GetValue(object component)
			{
				return _value;
			}

			public override void SetValue(object component, object value)
			{
				// This is a reference comparison on object, so two separately boxed equal values
				// count as different and still raise ValueChanged.
				if (value != _value)
				{
					_value = value;
					OnValueChanged(this, EventArgs.Empty);
				}
			}

			public override string Description => _description;

			public override void ResetValue(object component)
			{
				// Restores the initial value; unlike SetValue, this raises no ValueChanged.
				if (_defaultValue != _value)
					_value = _defaultValue;
			}

			public override bool ShouldSerializeValue(object component)
			{
				return _defaultValue == null ? _value != null : !_defaultValue.Equals(_value);
			}

			public override string Category => DataSourceSmartPanel.AdvancedSettings;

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
		}
	}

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

		internal string Name => _name;
		internal object Value => _value;
		internal string Description => _description;
		internal Type Type => _type;
	}
}
