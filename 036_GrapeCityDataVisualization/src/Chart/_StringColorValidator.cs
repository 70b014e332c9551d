/*
 * Validates a color string, returning the converted color text or null. By default, null and empty
 * input return null without an error. The constructor flags can make either of them report
 * Invalid_Format through _processError. Any non-empty text that _toStringColorFromString cannot
 * convert reports Invalid_Format and returns null.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _StringColorValidator : _BaseValidator<string>
    {
        private bool _emptyAsNull;
        private bool _nullAsError;
        public _StringColorValidator(bool strictMode, bool emptyAsNull = true, bool nullAsError = false) : base(strictMode)
        {
            _emptyAsNull = emptyAsNull;
            _nullAsError = nullAsError;
        }

        public override string validate(string colorText, string propName, object instance)
        {
            if (colorText != null)
            {
                // Empty text returns null in both branches; only whether an error is reported
                // depends on emptyAsNull.
                if (colorText.Length == 0)
                {
                    if (!_emptyAsNull)
                    {
                        _processError(colorText, propName, instance, ErrorCode.Invalid_Format);
                        return null;
                    }
                    return null;
                }
                var color = _OptionUtility._toStringColorFromString(colorText);
                if (color != null)
                {
                    return color;
                }
                _processError(colorText, propName, instance, ErrorCode.Invalid_Format);
                return null;
            }
            // nullAsError defaults to false, so null input is passed over silently unless the
            // constructor asked otherwise.
            if (_nullAsError)
            {
                _processError(colorText, propName, instance, ErrorCode.Invalid_Format);
            }
            return null;
        }
    }
}
