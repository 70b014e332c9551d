using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections;
using System.CodeDom;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Converts Size root property
    /// </summary>
    public sealed class SizeRootConverter : BaseExpandableConverter
    {
        // Methods
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null or non-string value is rejected with the length error message instead of
            // being passed to the base converter.
            string stringValue = (value as string);
            if (stringValue == null)
            {
                throw new ArgumentException(CommonResources.InvalidExpressionLength);
            }
            // The list separator comes from the culture, so "1in, 2in" splits into two parts under
            // a culture whose list separator is a comma.
            string[] valueStrs = BaseExpandableConverter.GetValuesFromList(((string)value).Trim(), culture);
            int length = valueStrs.Length;
            LengthConverter converter = new LengthConverter();
            Length[] values = new Length[2];
            // Exactly two parts are needed, width then height; "1in" alone or "1in, 2in, 3in" is
            // rejected.
            if (length != 2)
            {
                throw new ArgumentException(CommonResources.ParameterCountMismatch);
            }
            for (int i = 0; i < 2; i++)
            {
                // Each part is parsed with the shared length rules, so a bare number needs a
                // DefaultLengthUnitAttribute on the property.
                values[i] = (Length)converter.ConvertFrom(context, culture, valueStrs[i]);
            }
            return new DesignSize(values[0], values[1]);
        }

        /// <summary>
        /// Creates a collection of properties of the DesignSize.
        /// </summary>
        /// <param name="context">Ref context arg as ITypeDescriptorContext.</param>
        /// <param name="value">Ref value as object.</param>
        /// <param name="attributes">Ref attributes as Attribute().</param>
        /// <returns>The PropertyDescriptorCollection.</returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Width and Height are listed in this order as child rows of the expanded Size
            // property.
            return GetProperties(context, value, attributes, new string[] { nameof(DesignSize.Width), nameof(DesignSize.Height) });
        }

        /// <summary>
        /// Creates an instance of the DesignSize class using the specified context and an <see cref="IDictionary"/> object containing a new collection of property values.
        /// </summary>
        /// <param name="context">Ref context arg as ITypeDescriptorContext.</param>
        /// <param name="propertyValues">Ref propertyValues arg as IDictionary.</param>
        /// <returns>The new DesignSize.</returns>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Both keys are expected in the dictionary; a missing key gives null, and unboxing
            // null into Length fails if Length is a struct.
            var width = (Length)propertyValues[nameof(DesignSize.Width)];
            var height = (Length)propertyValues[nameof(DesignSize.Height)];

            return new DesignSize(width, height);
        }
    }
}
