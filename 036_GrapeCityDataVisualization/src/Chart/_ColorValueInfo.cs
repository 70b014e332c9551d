/*
 * Wraps a color as a chart value that can be turned into text. `_toString` ignores its format and
 * type arguments and passes the `_stringify` result through `StringObject._toTemplateString`. Only
 * CSS colors produce a string; any other color stringifies to null.
 */
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    public class _ColorValueInfo : _ValueInfo, IColorValue, IStringifyable
    {
        private readonly IColor _value;

        public override string _toString(string? format = null, string? type = null)
        {
            return StringObject._toTemplateString(_stringify());
        }

        #region IColorValue

        public IColor? value
        {
            get
            {
                return _value;
            }
        }

        #endregion

        #region IStringify

        public IStringObject? _stringify()
        {
            string? str = toJSONString(_value);
            if (str != null)
            {
                return new StringObject("", str);
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region IQueryInterface

        /// <summary>
        /// Answers only for the two color interface names and returns null for every other name.
        /// </summary>
        public override IQueryInterface? queryInterface(string name)
        {
            if (name == "IColorValueInfo" || name == "IColorValue")
            {
                return (IColorValue)this;
            }
            return null;
        }

        #endregion

        public _ColorValueInfo(IColor value)
        {
            _value = value;
        }

        /// <summary>
        /// Yields the CSS color text for a `_CssColor`; any other color type, or null, gives null,
        /// which makes `_stringify` return null.
        /// </summary>
        private string? toJSONString(IColor? value)
        {
            if (value is _CssColor)
            {
                return (value as _CssColor)?.color;
            }
            else
            {
                return null;
            }
        }
    }
}
