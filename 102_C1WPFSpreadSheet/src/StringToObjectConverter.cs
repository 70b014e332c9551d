using System;
using System.Linq;
using System.ComponentModel;
using System.Globalization;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// The StringToObjectConverter conveter is used to convert a string to an object and vise versa
    /// useful when databinding to Json serialized strings for instance
    /// </summary>
    internal class StringToObjectConverter : StringTypeConverter
    {
        /// <summary>
        /// Chosen once in the constructor; it decides whether ConvertFromString hands the text back
        /// or returns null.
        /// </summary>
        private bool _convertFromStringToString;

        /// <summary>
        /// Construct a new StringToObjectConverter taking a value whether to execute a direct string to string conversion (converting the string back to an actual string)
        /// </summary>
        /// <param name="convertFromStringToString">When true it will preform a real string conversion, when false it will revert back to an object conversion</param>
        public StringToObjectConverter(bool convertFromStringToString)
        {
            _convertFromStringToString = convertFromStringToString;
        }

        /// <summary>
        /// Convert function which converts from a text back to an object
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public override object ConvertFromString(ITypeDescriptorContext context, CultureInfo culture, string text)
        {
            // Only strings round-trip. With the flag off, every input text, including an empty
            // one, converts to null rather than to an object.
            if (_convertFromStringToString)
            {
                return text;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Convert function which converts an object to its text
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override string ConvertToString(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null value becomes an empty string, so converting back with the flag on yields an
            // empty string, not null.
            return value == null ? string.Empty : value.ToString();
        }
    }
}
