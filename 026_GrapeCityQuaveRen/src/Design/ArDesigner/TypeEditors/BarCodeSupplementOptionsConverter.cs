using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq;
using static GrapeCity.QuaveRen.Design.ArDesigner.Designers.BarcodeDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.SectionReportModel;
using DesignSupplementOptions = GrapeCity.QuaveRen.Design.ArDesigner.Designers.BarcodeDesigner.DesignSupplementOptions;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	/// <summary>
	/// Provides attributes for the Supplement property of BarCode
	/// </summary>
	internal sealed class BarCodeSupplementOptionsConverter : BaseExpandableConverter
	{
		#region Methods

		/// <summary>
		/// Determines whether it is possible to convert the object to a given type
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that represents the context in which the conversion is taking place</param>
		/// <param name="sourceType">A Type that represents the type you want to convert from.</param>
		/// <returns>true if conversion is possible.</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		/// <summary>
		/// Determines whether it is possible to convert the object to a given type
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that represents the context in which the conversion is taking place</param>
		/// <param name="destinationType">A Type that represents the target type you want to convert to</param>
		/// <returns>true if conversion is possible.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}

		/// <summary>
		/// Converts the supplied value to a given type
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that represents the context in which the conversion is taking place</param>
		/// <param name="culture">CultureInfo</param>
		/// <param name="value">Value that should be converted</param>
		/// <param name="destinationType">Type for converting</param>
		/// <returns>Converted value</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return "";
		}

		/// <summary>
		/// Gets a collection of properties for the bar code supplement options
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that represents the context in which the conversion is taking place</param>
		/// <param name="value">The bar code supplement options object</param>
		/// <param name="attributes"></param>
		/// <returns></returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Only these five properties are exposed, in this order; "Text" is written as a
			// literal rather than taken from nameof.
			return GetProperties(context, value, attributes, new[] { "Text", nameof(DesignSupplementOptions.DataField), nameof(DesignSupplementOptions.BarHeight), nameof(DesignSupplementOptions.CaptionPosition), nameof(DesignSupplementOptions.Spacing) });
		}

		/// <summary>
		/// Re-creates an Object given a set of BarCode Supplement property values for the object
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that represents the context in which the property value set is examined</param>
		/// <param name="propertyValues">An IDictionary of new property values</param>
		/// <returns></returns>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			var barHeight = (float)propertyValues["BarHeight"];
			var captionPosition = (BarCodeCaptionPosition)propertyValues["CaptionPosition"];
			var text = (string)propertyValues["Text"];
			var dataField = (string)propertyValues["DataField"];
			var spacing = (float)propertyValues["Spacing"];
			return new DesignSupplementOptions(barHeight, captionPosition, text, dataField, spacing);
		}
		#endregion
	}
}
