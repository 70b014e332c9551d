using System;
using System.ComponentModel;
using System.Collections;
using System.Globalization;
using GrapeCity.QuaveRen.Common.Data;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Expandable converter for user sort settings.
    /// </summary>
    internal sealed class UserSortRootConverter : BaseExpandableConverter
    {
        #region Methods (5)

        // Public Methods (5)

        /// <summary>
        /// Converts from.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="sourceType">Type of the source.</param>
        /// <returns></returns>
	    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
	    {
		    // No text can be typed into the parent row; sort settings change only through the
		    // expanded child properties.
		    return false;
	    }
 
	    /// <summary>
	    /// Converts to.
	    /// </summary>
	    /// <param name="context">The context.</param>
	    /// <param name="destinationType">Type of the destination.</param>
	    /// <returns></returns>
	    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
	    {
		    // Reporting no conversion keeps the grid from treating the parent row as editable
		    // text.
		    return false;
	    }

	    /// <summary>
	    /// Converts the <see cref="T:System.Object"/> to the specified type, using the specified context and culture information.
	    /// </summary>
	    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
	    /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"/>. If null is passed, the current culture is assumed.</param>
	    /// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
	    /// <param name="destinationType">The <see cref="T:System.Type"/> to convert the <paramref name="value"/> parameter to.</param>
	    /// <returns>
	    /// An <see cref="T:System.Object"/> that represents the converted value.
	    /// </returns>
	    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
	    {
		    // The collapsed row always shows empty text, whatever the value or target type.
		    return "";
	    }

	    /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <param name="attributes">The attributes.</param>
        /// <returns></returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes) 
		{
			// Only these three properties are exposed, in this order, and they must match the keys
			// read back in CreateInstance.
			return GetProperties(context, value, attributes, new string[] {"SortExpression", "SortExpressionScope", "SortTarget"});
		}

        /// <summary>
        /// When overridden in a derived class, re-creates an <see cref="T:System.Object"/> given a set of property values for the object.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="propertyValues">An <see cref="T:System.Collections.IDictionary"/> of new property values.</param>
        /// <returns>
        /// An <see cref="T:System.Object"/> representing the given <see cref="T:System.Collections.IDictionary"/>.
        /// </returns>
        public override Object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Keys must match the names listed in GetProperties; a missing key yields null, and a
            // value of the wrong type throws InvalidCastException.
            var sortExpression = (ExpressionInfo)propertyValues["SortExpression"];
            var scope = (string)propertyValues["SortExpressionScope"];
            var target = (string)propertyValues["SortTarget"];
			
			// A new DesignUserSort is built from the edited parts each time instead of changing
			// the old object in place.
			return new DesignUserSort(sortExpression, scope, target);
        }

        #endregion Methods
    }
}
