/*
 * Wraps another PropertyDescriptor and forwards value access and type information to it, while
 * carrying a merged attribute set and possibly a different TypeConverter. The converter is chosen
 * once in the constructor and never changes afterwards.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	// This is an extension for the PropertyDescriptor class, because I need to assign a custom converter
	internal sealed class PropertyDescriptorEx : PropertyDescriptor
	{
		private readonly PropertyDescriptor _propertyDescriptor;

		private readonly TypeConverter _converter;

		public PropertyDescriptorEx(PropertyDescriptor property, Attribute[] attributes)
			: base(property.Name, attributes)
		{
			var converter = property.Converter;

			var converterAttribute = attributes.OfType<TypeConverterAttribute>().FirstOrDefault();
			if (converterAttribute != null)
			{
				// The converter is replaced when the wrapped descriptor has none, or when its
				// type's short Name differs from the attribute's ConverterTypeName string.
				if (converter == null || converter.GetType().Name != converterAttribute.ConverterTypeName)
				{
					try
					{
						var type = Type.GetType(converterAttribute.ConverterTypeName);
						// A parameterless constructor is preferred; otherwise the converter is
						// built with the property type as its single argument.
						if (type.GetConstructor(Type.EmptyTypes) != null)
						{
							converter = (TypeConverter)Activator.CreateInstance(type);
						}
						else
						{
							converter = (TypeConverter)Activator.CreateInstance(type, property.PropertyType);
						}
					}
					catch (Exception)
					{
					}
				}
			}

			_propertyDescriptor = property;
			_converter = converter;
		}

		#region PropertyDescriptor members

		public override bool CanResetValue(object component) => _propertyDescriptor.CanResetValue(component);

		public override object GetValue(object component) => _propertyDescriptor.GetValue(component);

		public override void ResetValue(object component) => _propertyDescriptor.ResetValue(component);

		public override void SetValue(object component, object value) => _propertyDescriptor.SetValue(component, value);

		public override bool ShouldSerializeValue(object component) => _propertyDescriptor.ShouldSerializeValue(component);

		public override Type ComponentType => _propertyDescriptor.ComponentType;

		public override bool IsReadOnly => _propertyDescriptor.IsReadOnly;

		public override Type PropertyType => _propertyDescriptor.PropertyType;

		public override TypeConverter Converter => _converter;
		#endregion

		public bool IsObservable
		{
			// True only when the wrapped descriptor is an ObservableShadowProperty; this wrapper
			// itself never is one.
			get { return _propertyDescriptor is DdrDesigner.Designers.ObservableShadowProperty; }
		}

		/// <summary>
		/// Exposes the wrapped descriptor rather than this wrapper.
		/// </summary>
		public MemberDescriptor Member => _propertyDescriptor;
	}
}
