using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Uses for converts to and from DesignUserSort object
	/// </summary>
	internal sealed class UserSortRootConverter : BaseExpandableConverter
	{
		/// <summary>
		/// Returns whether this converter can convert an object of the given type from design code DesignUserSort.
		/// </summary>
		/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context.</param>
		/// <param name="sourceType">A System.Type that represents the type from which there being asking whether to convert the value</param>
		/// <returns>This converter always returns false.</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// No text input is accepted. The property is edited only through its expanded
			// sub-properties.
			return false;
		}

		/// <summary>
		/// Returns whether this converter can convert the design code DesignUserSort.
		/// </summary>
		/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context.</param>
		/// <param name="destinationType">A System.Type that represents the type to which there being asking whether to convert.</param>
		/// <returns>This converter always returns false.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}

		/// <summary>
		/// Converts the specified value to the specified type.
		/// </summary>
		/// <returns>An Object that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Any value is shown as an empty string, whatever destination type is asked for.
			return "";
		}

		/// <summary>
		/// Returns whether this object supports properties, using the specified context.
		/// </summary>
		/// <param name="context">Provides the format context.</param>
		/// <param name="value">An Object that specifies the DesignUserSort for which to get properties.</param>
		/// <param name="attributes">An array of type Attribute that describes the properties.</param>
		/// <returns>A System.ComponentModel.PropertyDescriptorCollection with the properties that are exposed for this data type,
		/// or null if there are no properties.</returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context, value, attributes,
				new string[] { "SortExpression", "SortExpressionScope", "SortTarget" });
		}

		/// <summary>
		/// Creates an instance of DesignUserSort.
		/// </summary>
		/// <param name="context">Provides a format context.</param>
		/// <param name="propertyValues">A new Object that represents the newly created instance.</param>
		/// <returns>An Object that represents the given Points.</returns>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// The keys must match the names listed in GetProperties. A missing key yields null,
			// which these casts pass through to the constructor.
			ExpressionInfo sortExpression = (ExpressionInfo)propertyValues["SortExpression"];
			string sortExpressionScope = (string)propertyValues["SortExpressionScope"];
			string sortTarget = (string)propertyValues["SortTarget"];
			return new DesignUserSort(sortExpression, sortExpressionScope, sortTarget);
		}
	}
}
