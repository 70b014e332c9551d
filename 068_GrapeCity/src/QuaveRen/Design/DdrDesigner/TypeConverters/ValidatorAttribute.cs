/*
 * Attribute carrying a predicate that ExpressionConverter applies to evaluated constant
 * expressions. Int(min, max) accepts integral values in the inclusive range and rejects float,
 * double, decimal and strings containing a dot: Int(1, 10) accepts 10 but rejects 11 and "2.5".
 */
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    internal class ValidatorAttribute : Attribute
    {
        private readonly Func<object, bool> _validate;

        public ValidatorAttribute(Func<object, bool> validate)
        {
            if (validate == null) throw new ArgumentNullException(nameof(validate));
            _validate = validate;
        }

        public bool Validate(object value) => _validate(value);

        public static ValidatorAttribute Int(int min, int max)
            => new ValidatorAttribute(v => ValidateInt(v, min, max));

        private static bool ValidateInt(object value, int min, int max)
        {
            if (value is float || value is double || value is decimal || value is string && value.ToString().Contains("."))
                return false;
            // Other values, including integer strings, are converted with the invariant culture
            // before the range check.
            var result = Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
            return result >= min && result <= max;
        }
    }
}
