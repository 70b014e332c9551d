using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    ///     The DefaultBorderStyleConverter is a type converter that converts border styles that are stored as strings
    /// </summary>
    internal sealed class DefaultBorderStyleConverter : EnumExpressionInfoConverter
    {
        #region Fields (1)

        /// <summary>
        /// Built once on the first GetStandardValues call and then reused; stays null if building
        /// it threw, so a later call tries again.
        /// </summary>
        private TypeConverter.StandardValuesCollection _designBorderStyleValues;

        #endregion Fields
        #region Constructors (1)

        /// <summary>
        ///    Initializes a new instance of the DefaultBorderStyleConverter type
        /// </summary>
        /// <param name="enumBaseType">BorderStyle type</param>
        public DefaultBorderStyleConverter(Type enumBaseType)
            : base(typeof(BorderStyle))
        {
        }

        #endregion Constructors
        #region Methods (5)

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A System.Globalization.CultureInfo. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The System.Object to convert.</param>
        /// <returns>An System.Object that represents the converted value</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo
            culture, object value)
        {
            // Calls the four-argument base overload with true instead of base.ConvertFrom, so
            // parsing goes through that variant of the enum expression conversion.
            var converted = this.ConvertFrom(context, culture, value, true);

            // Parsed expressions are wrapped so the property grid edits a BorderStyleDesigner; any
            // other result, such as a value the base already turned into another type, passes
            // through unchanged.
            if (converted is ExpressionInfo)
                return new BorderStyleDesigner((ExpressionInfo)converted);
            else
                return converted;
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A System.Globalization.CultureInfo. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The System.Object to convert.</param>
        /// <param name="destinationType">The System.Type to convert the value parameter to.</param>
        /// <returns>An System.Object that represents the converted value</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo
            culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Only a BorderStyleDesigner has a text form here; null or any other object shows
                // as an empty string rather than failing.
                if (!(value is BorderStyleDesigner))
                    return string.Empty;
                BorderStyleDesigner bsd = (BorderStyleDesigner)value;
                // The text shown is that of the Default expression alone, so the grid row reads
                // like a plain border style value.
                return base.ConvertTo(context, culture, bsd.Default, destinationType);
            }

            // Non-string targets get the value as it came in, not its Default, so the base sees
            // the designer object itself.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// When overridden in a derived class, re-creates an System.Object given a set
        /// of property values for the object. This always returns a BorderStyleDesigner.
        /// </summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context.</param>
        /// <param name="propertyValues">An System.Collections.IDictionary of new property values.</param>
        /// <returns>An System.Object representing the border style</returns>
        public override object CreateInstance(ITypeDescriptorContext context,
            System.Collections.IDictionary propertyValues)
        {
            // Default of BorderStyleDesigner is of type ExpressionInfo
            return new BorderStyleDesigner((ExpressionInfo)propertyValues["Default"]);
        }

        /// <summary>
        /// Gets a value indicating whether this converter supports a standard set of values
        /// that can be picked from a list.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>True because this component supports a standard set of values</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Always true, so the grid offers the BorderStyle list as a dropdown; exclusivity is
            // left to the base.
            return true;
        }

        /// <summary>
        /// Gets a collection of standard values for the data type this validator is designed
        /// for when provided with the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>standard values for the type this converter is designed for</returns>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Lazy cache: the wrapped list is built once and the same collection is returned on
            // every later call, whatever the context.
            if (_designBorderStyleValues == null)
            {
                var values = base.GetStandardValues(context);

                try
                {
                    // Each base standard value is cast to ExpressionInfo and wrapped, so the
                    // dropdown items share a type with what ConvertFrom returns and compare
                    // against the current value.
                    var designValues = new BorderStyleDesigner[values.Count];
                    for (int i = 0; i < values.Count; i++)
                        designValues[i] = new BorderStyleDesigner((ExpressionInfo)values[i]);

                    _designBorderStyleValues = new StandardValuesCollection(designValues);
                }
                catch (ArgumentNullException)
                {
                    // If wrapping throws, the field is still null here, so the caller gets null
                    // for this call and the next call rebuilds the list.
                    return _designBorderStyleValues;
                }
                catch (ArgumentException)
                {
                    return _designBorderStyleValues;
                }
            }

            return _designBorderStyleValues;
        }

        #endregion Methods
    }
}
