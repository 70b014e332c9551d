using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers.BarcodeDesigner;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	internal sealed class BarCodeQuietZoneTypeConverter : ExpandableObjectConverter
	{
		private const float CmPerInch = 2.54f;

		/// <summary>
		/// These names must match the DesignQuietZone members, because they name the sub-properties
		/// and are the dictionary keys read in CreateInstance.
		/// </summary>
		private const string LeftProp = nameof(DesignQuietZone.Left);
		private const string RightProp = nameof(DesignQuietZone.Right);
		private const string TopProp = nameof(DesignQuietZone.Top);
		private const string BottomProp = nameof(DesignQuietZone.Bottom);

		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the type 
		/// of this converter, using the specified context.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Override CanConvertTo so instances can serialize into InstanceDescriptor
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Gets a value indicating whether this converter can provide a list of properties that are supported by System.ComponentModel.TypeConversion.TypeConverter.GetProperties(System.ComponentModel.ITypeDescriptorContext,System.Object).
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Gets a value indicating whether changing a value on this object requires a call to System.ComponentModel.TypeConverter.CreateInstance(System.ComponentModel.ITypeDescriptorContext,System.Collections.IDictionary) to create a new value.
		/// </summary>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			// A changed sub-property is applied by building a new DesignQuietZone through
			// CreateInstance rather than by editing the existing one.
			return true;
		}

		/// <summary>
		/// Creates an instance of this type given a set of property values for the object. This
		/// is useful for objects that are immutable, but still want to provide changable properties.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{

			// Each key must be present and hold a boxed float, or the cast throws. The argument
			// order must match the DesignQuietZone constructor.
			return new DesignQuietZone((float)propertyValues[LeftProp],
				(float)propertyValues[RightProp],
				(float)propertyValues[TopProp],
				(float)propertyValues[BottomProp]);
		}

		/// <summary>
		/// Returns a collection of properties for the type of array specified by the value parameter, using the specified context and attributes.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptor[] propertyDescriptors = new PropertyDescriptor[]
			{
				CreatePropertyDescriptor(LeftProp, CommonResources.DesignerLeftQuietZoneDesc, DesignQuietZone.Default.Left),
				CreatePropertyDescriptor(RightProp, CommonResources.DesignerRightQuietZoneDesc, DesignQuietZone.Default.Right),
				CreatePropertyDescriptor(TopProp, CommonResources.DesignerTopQuietZoneDesc, DesignQuietZone.Default.Top),
				CreatePropertyDescriptor(BottomProp, CommonResources.DesignerBottomQuietZoneDesc, DesignQuietZone.Default.Bottom),
			};

			// Sorting by this list shows the margins as left, right, top, bottom rather than
			// alphabetically.
			return new PropertyDescriptorCollection(propertyDescriptors).Sort(new string[] { LeftProp, RightProp, TopProp, BottomProp });
		}

		/// <summary>
		/// Creates PropertyDescriptor based on the name, description and default value.
		/// </summary>
		/// <param name="prop">Property name</param>
		/// <param name="desc">Property description</param>
		/// <param name="defaultValue">Property default value</param>
		/// <returns>PropertyDescriptor</returns>
		private static PropertyDescriptor CreatePropertyDescriptor(string prop, string desc, float defaultValue)
		{
			// Hidden keeps the single margins from being serialized one by one. The whole value is
			// written through the InstanceDescriptor conversion instead.
			return TypeDescriptor.CreateProperty(
				typeof(GrapeCity.QuaveRen.Design.ArDesigner.Designers.BarcodeDesigner.DesignQuietZone),
				prop,
				typeof(float),
				new Attribute[]{
					BrowsableAttribute.Yes,
					new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
					new DescriptionAttribute(desc),
					new DefaultValueAttribute(defaultValue),
					new TypeConverterAttribute(typeof(FloatTypeConverter)),
					GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Categories.Design
				});
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context.
		/// </summary>
		[SuppressMessage("General", "CAC014:InvokeConverterOrEditorMethodsOnSameInstance", Justification = "False positive, No recursive call")]
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string textValue = value as string;
			if (textValue is {})
			{
				// Parsing honours the caller's culture. Text that fails to parse, and any
				// non-string value, falls through to the base converter.
				if (MeasurementUtils.ParseMeasurement(textValue, out var left, out var right, out var top, out var bottom, culture))
					return new DesignQuietZone(left, right, top, bottom);
			}
			return base.ConvertFrom(context, culture, value!);
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		[SuppressMessage("General", "CAC014:InvokeConverterOrEditorMethodsOnSameInstance", Justification = "False positive, No recursive call")]
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object? val, Type destinationType)
		{
			if (destinationType == null)
				throw new ArgumentNullException(CommonResources.UnitConverterArgumentError);
			var rightsVal = val as DesignQuietZone;

			if (destinationType == typeof(string) && rightsVal is not null)
			{
				// A null culture falls back to the current culture.
				culture = culture ?? CultureInfo.CurrentCulture;
				// The culture's list separator keeps the items apart from decimal commas in
				// cultures that use ";" as the separator.
				var sep = culture.TextInfo.ListSeparator + " ";
				float l = rightsVal.Left, r = rightsVal.Right, t = rightsVal.Top, b = rightsVal.Bottom;

				var units = "in";

				if (ViewSettings.DesignUnits == MeasurementUnits.Metric)
				{
					// Stored margins are in inches and are scaled only for display. For example,
					// 0.5 in becomes 1.27 cm.
					l *= CmPerInch;
					r *= CmPerInch;
					t *= CmPerInch;
					b *= CmPerInch;
					units = "cm";
				}

				// Argument 0 is the separator, 1 the unit suffix and 2 to 5 the margins in left,
				// right, top, bottom order. With metric units, an en-US list separator and every
				// margin at 0.25 in, this gives "0.635, 0.635, 0.635, 0.635 cm".
				return string.Format("{2:0.###}{0}{3:0.###}{0}{4:0.###}{0}{5:0.###} {1}", sep, units, l, r, t, b);
			}
			if (destinationType == typeof(InstanceDescriptor) && rightsVal is not null)
			{
				ConstructorInfo constructor = typeof(DesignQuietZone).GetConstructor(new Type[] { typeof(float), typeof(float), typeof(float), typeof(float) });
				if (constructor != null)
				{
					// This order must match the four-float constructor's parameters.
					object[] arguments = new object[] { rightsVal.Left, rightsVal.Right, rightsVal.Top, rightsVal.Bottom };
					return new InstanceDescriptor(constructor, arguments);
				}
			}
			return base.ConvertTo(context, culture, val, destinationType);
		}
	}
}
