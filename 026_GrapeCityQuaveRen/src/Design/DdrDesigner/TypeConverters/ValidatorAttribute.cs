using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    class ValidatorAttribute : Attribute
    {
        readonly Func<object, bool> _validate;

        public ValidatorAttribute(Func<object, bool> validate)
        {
            if (validate == null)
                throw new ArgumentNullException("validate");

            _validate = validate;
        }

        public bool Validate(object value)
        {
            return _validate.Invoke(value);
        }

        /// <summary>
        /// An attribute used to specify the validity of a constant.
        /// The Validate method accepts a value that meets the conditions: having no fractional part and comprised between two integers inclusive.
        /// </summary>
        /// <param name="min">Lower bound value.</param>
        /// <param name="max">Upper bound value.</param>
        /// <returns>Newly created instance.</returns>
        public static ValidatorAttribute Int(int min, int max)
        {
            return new ValidatorAttribute(v => ValidateInt(v, min, max));
        }

        /// <summary>
        /// A value passes only if it carries no fractional part and lies within [min, max]
        /// inclusive. For example, with min 1 and max 10, the value 5 passes, 5.0 as a double fails
        /// and "3.5" fails.
        /// </summary>
        private static bool ValidateInt(object value, int min, int max)
        {
            // Floating types are refused by type alone, even when they hold a whole value, so 2.0
            // is rejected. A string is treated as a fraction if it contains a dot at all.
            var isFraction = value is float || value is double || value is decimal ||
                             value is string && ((string)value).Contains(".");
            if (isFraction) return false;
            // This uses the invariant culture, so the parse does not depend on the designer's
            // locale. A string that is not numeric, or that lies beyond the Int32 range, throws
            // here instead of returning false.
            var number = Convert.ToInt32(value, CultureInfo.InvariantCulture);
            return number >= min && number <= max;
        }
    }
}
