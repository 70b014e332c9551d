/*
 * Validates a path content string. Content with exactly one colon, such as Path:expression, is
 * returned unchanged if _PathBuilder can build a path from the expression. Content without exactly
 * one colon is looked up as a name in the default Excel pattern list and becomes Path= followed by
 * the pattern's parts joined with commas. Anything else is reported as OutOfRange and returned as
 * given, and null gets the __custom_chart_arrow__ pattern.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;
    using GrapeCity.DataVisualization.TypeScript;

    public class _PathWithStyleOptionContentValidator : _BaseValidator<string>
    {
        public _PathWithStyleOptionContentValidator(bool strictMode = true) : base(strictMode)
        {
        }

        public override string validate(string content, string propName, object instance)
        {
            if (content == null)
            {
                return this._getDefault();
            }

            List<string> lst = content.split(":");

            // When the two parts fail the check, the named-pattern lookup is skipped and the
            // content goes straight to the error report.
            if (lst.Count == 2)
            {
                string parameters = lst.get(0);
                string originalPath = lst.get(1);
                if (parameters == "Path" && _PathBuilder._defaultPathBuilder._buildPathFromExpression(originalPath) != null)
                {
                    return content;
                }
            }
            else
            {
                List<string> result;
                if ((result = _ExcelNamedPatternList.defaultExcelPattern.pattern!.get(content)) != null)
                {
                    return "Path=" + result.join(",");
                }
            }

            this._processError<string>(content, propName, instance, ErrorCode.OutOfRange);
            return content;
        }

        /// <summary>
        /// Joins the parts with spaces, unlike the comma join used for named patterns in validate.
        /// </summary>
        private string _getDefault()
        {
            return "Path=" + (_ExcelNamedPatternList.defaultExcelPattern.pattern!.get("__custom_chart_arrow__") !).join(" ");
        }
    }
}
