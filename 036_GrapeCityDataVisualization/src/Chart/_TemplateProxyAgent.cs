/*
 * Combines a token proxy, an identifier proxy and a text-format proxy into one object that
 * implements all of their interfaces. Each method forwards to the matching inner proxy. If that
 * proxy was not supplied, the method returns null instead of failing, so any of the three may be
 * omitted. This lets one agent be passed to engines that each need a different kind of proxy.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _TemplateProxyAgent : ITemplateProxy, ITokenProxy, IQueryInterface, IIdentifierProxy, ITextFormatProxy
    {
        private readonly ITokenProxy _tokenProxy;
        private readonly IIdentifierProxy _identifierProxy;
        private readonly ITextFormatProxy _textFormatProxy;


        /// <summary>
        /// Any of the three arguments may be null; calls for that part then return null.
        /// </summary>
        public _TemplateProxyAgent(ITokenProxy tokenProxy, IIdentifierProxy identifierProxy, ITextFormatProxy textFormatProxy)
        {
            _tokenProxy = tokenProxy;
            _identifierProxy = identifierProxy;
            _textFormatProxy = textFormatProxy;
        }

        public IValue getTokenValue(string token, string path, double? index)
        {
            if (_tokenProxy == null)
                return null;
            return _tokenProxy.getTokenValue(token, path, index);
        }

        public object getIdentifierValue(string identifier)
        {
            if (_identifierProxy == null)
                return null;
            return _identifierProxy.getIdentifierValue(identifier);
        }

        public string _getDefaultFormat(ISyntaxExpression syntaxExpression)
        {
            if (_textFormatProxy == null)
                return null;
            return _textFormatProxy._getDefaultFormat(syntaxExpression);
        }

        public string _getDefaultFormatType()
        {
            if (_textFormatProxy == null)
                return null;
            return _textFormatProxy._getDefaultFormatType();
        }

        public IStringFormatting _getStringFormatting()
        {
            if (_textFormatProxy == null)
                return null;
            return _textFormatProxy._getStringFormatting();
        }

        /// <summary>
        /// The agent returns itself for all three proxy names even when the matching inner proxy is
        /// null, so callers can get it back and still receive nulls from its methods.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name == "TextFormatProxy" || name == "TokenProxy"
                || name == "IdentifierProxy")
                return this;
            return null;
        }
    }
}
