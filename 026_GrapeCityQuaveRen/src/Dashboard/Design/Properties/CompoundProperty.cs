/*
 * Exposes a compound field object to the designer as one property descriptor. Create builds the
 * attribute set: the caller's attributes, then a DefaultValueAttribute when the field has a
 * default, then the attributes declared on the field's own type. GetValue hands back the field
 * object itself, so the property grid works with its nested properties. ResetValue passes the
 * reset on to each nested descriptor. Serialization is decided by comparing the field's converted
 * text with the cached default text.
 */
namespace GrapeCity.QuaveRen.Dashboard.Design.Properties
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.Linq;

	/// <summary>
	/// Provides the ability to manipulate a component field with code.
	/// </summary>
	internal class CompoundProperty : CustomProperty
	{
		private readonly CompoundType _field;
		private string _defaultValue;

		protected CompoundProperty(string designerPropertyName, Attribute[] attributes, CompoundType field, Type propertyType)
			: base(designerPropertyName, attributes, propertyType)
		{
			_field = field;
		}

		public static CompoundProperty Create(string designerPropertyName, CompoundType field, params Attribute[] attributes)
		{
			if (field == null) throw new ArgumentNullException("field");

			var attribs = attributes.ToList();
			if (field.DefaultValue != null)
			{
				attribs.Add(new DefaultValueAttribute(field.DefaultValue));
			}
			// Type-level attributes of the field, inherited ones included, come after the caller's
			// attributes and the default value.
			attribs.AddRange(field.GetType().GetCustomAttributes(true).Cast<Attribute>());
			return new CompoundProperty(designerPropertyName, attribs.ToArray(), field, field.GetType());
		}

		private string DefaultValue
		{
			get
			{
				// The text is computed on first use and kept; when no DefaultValueAttribute exists
				// it stays null and the lookup repeats on each access.
				if (_defaultValue == null)
				{
					var attri = Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
					if (attri != null)
					{
						_defaultValue = Convert.ToString(attri.Value);
					}
				}
				return _defaultValue;
			}
		}

		public override void ResetValue(object component)
		{
			// Each nested descriptor is reset against the same component, so a reset of the whole
			// field is the sum of its parts' resets.
			foreach (PropertyDescriptor descriptor in _field.CustomProperties.PropertyDescriptors)
			{
				descriptor.ResetValue(component);
			}
		}

		public override object GetValue(object component)
		{
			return _field;
		}


		public override void SetValue(object component, object value)
		{
		}

		public override bool ShouldSerializeValue(object component)
		{
			// With no default this returns false; otherwise the field's invariant-culture text
			// must differ from the default text, e.g. a default of "0" with converter output "0"
			// gives false.
			return DefaultValue != null && DefaultValue != Converter.ConvertToString(null, CultureInfo.InvariantCulture, _field);
		}
	}
}
