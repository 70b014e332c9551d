/*
 * Wraps another text format proxy so that a point's own format option takes priority. The default
 * format string and the format type come from the option when the option and that field are
 * non-null, and are otherwise asked of the wrapped proxy. String formatting is always passed
 * through unchanged.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PointViewTextFormatProxy : ITextFormatProxy, IQueryInterface
    {
        readonly IFormatOption __format;
        readonly ITextFormatProxy __textFormatProxy;
        public _PointViewTextFormatProxy(IFormatOption format, ITextFormatProxy textFormatProxy)
        {
            this.__format = format;
            this.__textFormatProxy = textFormatProxy;
        }
        public string _getDefaultFormat(ISyntaxExpression syntaxExpression)
        {
            var regResult = this.__format != null;
            if (regResult)
            {
                // A null value falls back to the wrapped proxy even when the type is set, so the
                // value and the type can come from different sources.
                var regResult1 = this.__format.value != null;
                if (regResult1)
                {
                    return this.__format.value;
                }
            }
            return this.__textFormatProxy._getDefaultFormat(syntaxExpression);
        }
        public string _getDefaultFormatType()
        {
            var regResult = this.__format != null;
            if (regResult)
            {
                var regResult1 = this.__format.type != null;
                if (regResult1)
                {
                    return this.__format.type;
                }
            }
            return this.__textFormatProxy._getDefaultFormatType();
        }
        public IStringFormatting _getStringFormatting()
        {
            return this.__textFormatProxy._getStringFormatting();
        }
        /// <summary>
        /// Only the default-format interface name is answered; any other name gives null, and the
        /// wrapped proxy is not asked.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            var regResult = name == "ISyntaxContextTextDefaultFormatProxy";
            if (regResult)
            {
                return this;
            }
            return null;
        }
    }
}
