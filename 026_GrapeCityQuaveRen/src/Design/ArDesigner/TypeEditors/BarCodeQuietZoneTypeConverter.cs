using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using DataDynamics.Globalization;
using static GrapeCity.QuaveRen.Design.ArDesigner.Designers.BarcodeDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	/// <summary>
	/// Provides conversion and properties for the QuietZone property of BarCode
	/// </summary>
	internal sealed class BarCodeQuietZoneTypeConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Quiet-zone values are held in inches and multiplied by this only for metric display.
		/// </summary>
		private const float CmPerInch = 2.54f;
		private const string LeftProp = nameof(DesignQuietZone.Left);
		private const string RightProp = nameof(DesignQuietZone.Right);
		private const string TopProp = nameof(DesignQuietZone.Top);
		private const string BottomProp = nameof(DesignQuietZone.Bottom);
		/// <summary>
		/// Returns whether this converter can convert an object of the given source type 
		/// to the type of this converter, using the specified lyout context.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="sourceType"></param>
		/// <returns></returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Returns whether this converter can convert the object to the specified destination type, using the specified lyout context.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="destinationType"></param>
		/// <returns></returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Overloaded. Converts the given object to the type of this converter, using the specified lyout context
		/// and culture information.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var text = value as string;

			// Text that fails ParseMeasurement falls through to the base converter rather than
			// returning a default.
			if (text != null && Globals.ParseMeasurement(text, out var left, out var right, out var top, out var bottom, culture))
			{
				return new DesignQuietZone(left, right, top, bottom);
			}

			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Overloaded. Converts the given value object to the specified destination type, using the specified context 
		/// and culture information.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object val, Type destinationType)
		{
			if (destinationType == null)
			{
				// The exception's parameter name is taken from a resource string.
				throw new ArgumentNullException(CommonResources.UnitConverterArgumentError);
			}
			var start = val as DesignQuietZone;
			if (destinationType == typeof(string) && start != null)
			{
				culture = culture ?? CultureInfo.CurrentCulture;

				// Uses the culture's list separator so the text reads and parses the same way in
				// that culture; e.g. "0.1, 0.2, 0, 0 in" in en-US.
				string separator = culture.TextInfo.ListSeparator + " ";

				var left = start.Left;
				var right = start.Right;
				var top = start.Top;
				var bottom = start.Bottom;
				var unit = "in";
				if (Globals.DesignUnits == MeasurementUnits.Metric)
				{
					left *= CmPerInch;
					right *= CmPerInch;
					top *= CmPerInch;
					bottom *= CmPerInch;
					unit = "cm";
				}

				// Order is left, right, top, bottom, matching the constructor; up to three
				// decimals, trailing zeros dropped. Metric example: 0.5 in shows as 1.27 cm.
				return string.Format("{2:0.###}{0}{3:0.###}{0}{4:0.###}{0}{5:0.###} {1}", separator, unit, left, right, top, bottom);
			}

			if (destinationType == typeof(InstanceDescriptor) && start != null)
			{
				ConstructorInfo ci = typeof(DesignQuietZone).GetConstructor(new[] { typeof(float), typeof(float), typeof(float), typeof(float) });
				if (ci != null)
				{
					// Arguments must stay in constructor order so designer-generated code rebuilds
					// the same margins.
					object[] args = { start.Left, start.Right, start.Top, start.Bottom };
					return new InstanceDescriptor(ci, args);
				}
			}
			return base.ConvertTo(context, culture, val, destinationType);
		}

		/// <summary>
		/// Returns whether this object supports properties, using the specified context.
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Returns whether creating an instance of this type can be accomplished by using the supplied property values for 
		/// this object.
		/// </summary>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Re-creates an Object given a set of property values for the object. This is the same as creating a new Object instance but this method enables preserving of pre existing instance
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that represents the context in which the property value set is examined</param>
		/// <param name="propertyValues">An IDictionary of new property values</param>
		/// <returns>An Object representing the given IDictionary, or null if the object cannot be created</returns>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new DesignQuietZone(
				(float)propertyValues[LeftProp],
				(float)propertyValues[RightProp],
				(float)propertyValues[TopProp],
				(float)propertyValues[BottomProp]);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return new PropertyDescriptorCollection(new[] {
					CreatePropertyDescriptor(LeftProp, CommonResources.DesignerLeftQuietZoneDesc, DesignQuietZone.Default.Left),
					CreatePropertyDescriptor(RightProp, CommonResources.DesignerRightQuietZoneDesc, DesignQuietZone.Default.Right),
					CreatePropertyDescriptor(TopProp, CommonResources.DesignerTopQuietZoneDesc, DesignQuietZone.Default.Top),
					CreatePropertyDescriptor(BottomProp, CommonResources.DesignerBottomQuietZoneDesc, DesignQuietZone.Default.Bottom)
			}).Sort(new[] { LeftProp, RightProp, TopProp, BottomProp });
		}
		
		/// <summary>
		/// Builds a float sub-property shown in the grid but hidden from serialization, since the
		/// whole zone is serialized through the InstanceDescriptor.
		/// </summary>
		private static PropertyDescriptor CreatePropertyDescriptor(string prop, string desc, float defaultValue)
			=> TypeDescriptor.CreateProperty(typeof(DesignQuietZone), prop, typeof(float),
				BrowsableAttribute.Yes,
				new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
				new DescriptionAttribute(desc),
				new DefaultValueAttribute(defaultValue),
				new TypeConverterAttribute(typeof(FloatTypeConverter)),
				Categories.Design);
	}
}
