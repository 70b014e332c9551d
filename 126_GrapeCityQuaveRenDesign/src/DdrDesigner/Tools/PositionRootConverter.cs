using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections;
using System.CodeDom;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Reads and writes a DesignPoint as "left&lt;separator&gt; top" text and exposes Left and Top
    /// as child rows.
    /// </summary>
    internal sealed class PositionRootConverter : BaseExpandableConverter
    {
        // Methods
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null or non-string value is rejected here instead of being passed to the base
            // converter.
            string stringValue = (value as string);
            if (stringValue == null)
            {
                throw new ArgumentException(CommonResources.InvalidExpressionLength);
            }
            // The two parts are split by the culture's list separator; the first is Left and the
            // second is Top.
            string[] valueStrs = BaseExpandableConverter.GetValuesFromList(((string)value).Trim(), culture);
            int length = valueStrs.Length;
            LengthConverter converter = new LengthConverter();
            Length[] values = new Length[2];
            // Any part count other than two is rejected before parsing.
            if (length != 2)
            {
                throw new ArgumentException(CommonResources.ParameterCountMismatch);
            }
            for (int i = 0; i < 2; i++)
            {
                values[i] = (Length)converter.ConvertFrom(context, culture, valueStrs[i]);
            }
            return new DesignPoint(values[0], values[1]);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if ((destinationType == typeof(string)) && (value is DesignPoint))
            {
                DesignPoint position = (DesignPoint)value;
                // A null culture falls back to the current UI culture, so the separator matches
                // what the user types back into the grid.
                if (culture == null)
                {
                    culture = CultureInfo.CurrentUICulture;
                }
                // With a list separator of "," the output reads like "1in, 2in", which ConvertFrom
                // can parse back.
                string ts = culture.TextInfo.ListSeparator + " ";
                StringBuilder result = new StringBuilder(15);
                LengthConverter converter = new LengthConverter();

                result.Append(converter.ConvertTo(context, culture, position.Left, typeof(string)));
                result.Append(ts);
                result.Append(converter.ConvertTo(context, culture, position.Top, typeof(string)));
                return result.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Creates a collection of properties of the DesignPoint.
        /// </summary>
        /// <param name="context">Ref context arg as ITypeDescriptorContext.</param>
        /// <param name="value">Ref value as object.</param>
        /// <param name="attributes">Ref attributes as Attribute().</param>
        /// <returns>The PropertyDescriptorCollection.</returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return GetProperties(context, value, attributes, new string[] { nameof(DesignPoint.Left), nameof(DesignPoint.Top) });
        }

        /// <summary>
        /// Creates an instance of the DesignPoint class using the specified context and an <see cref="IDictionary"/> object containing a new collection of property values.
        /// </summary>
        /// <param name="context">Ref context arg as ITypeDescriptorContext.</param>
        /// <param name="propertyValues">Ref propertyValues arg as IDictionary.</param>
        /// <returns>The new DesignPoint.</returns>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Both keys must be present in propertyValues for the Length casts to succeed.
            var left = (Length)propertyValues[nameof(DesignPoint.Left)];
            var top = (Length)propertyValues[nameof(DesignPoint.Top)];

            return new DesignPoint(left, top);
        }
    }
}
