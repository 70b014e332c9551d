/*
 * Parses a token reference, a dotted name with an optional positive bracketed index, into a token,
 * a path and an index, and resolves it by asking an ITokenProxy for the value. The parsed
 * expression just stores those parts, and evaluate only forwards them to getTokenValue. One shared
 * instance comes from _defaultSyntaxEngine.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TokenSyntaxEngine : ISyntaxEngine<ITokenSyntaxExpression, ITokenProxy, IValue>, ISyntaxParser<ITokenSyntaxExpression>
    {
        private static _TokenSyntaxEngine _defaultSyntaxEngineInstance;
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _TokenSyntaxEngine _defaultSyntaxEngine()
        {
            if (_defaultSyntaxEngineInstance == null)
            {
                _defaultSyntaxEngineInstance = new _TokenSyntaxEngine();
            }

            return _defaultSyntaxEngineInstance;
        }

        /// <summary>
        /// A null expression gives null without touching the proxy.
        /// </summary>
        public IValue evaluate(ITokenSyntaxExpression syntaxExpression, ITokenProxy proxy,  List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection)
        {
            if (syntaxExpression == null)
            {
                return null;
            }

            var syntax = syntaxExpression;

            return proxy.getTokenValue(syntax.token, syntax.path, syntax.index);
        }

        public ITokenSyntaxExpression parse(string segmentExpression)
        {
            if (segmentExpression == null)
            {
                return null;
            }
            // Group 1 takes a chain of identifiers joined by dots, with spaces allowed around each
            // dot, and the optional bracket accepts only a positive integer with no leading zero:
            // for "series . name[12]" group 1 is "series . name" and group 4 is "12", while "x[0]"
            // matches just "x".
            var re = new RegExp("([_$a-zA-Z]\\w*(\\s*\\.\\s*[_$a-zA-Z]\\w*)*)(\\s*\\[\\s*\\s*([1-9]([0-9])*)\\s*\\])?");
            var spanArray = re.exec(segmentExpression);
            if (spanArray != null)
            {
                var token = _EscapedCharacterStringUtility._trim(spanArray[1]);
                token = _EscapedCharacterStringUtility._normalize(token);

                // The index stays null when that match element is null and is otherwise read with
                // parseInt.
                var index = spanArray[21] == null ? (double?)null : Functions.parseInt(spanArray[21]);
                string path = null;
                if (spanArray[25] != null)
                {
                    var span = _EscapedCharacterStringUtility._trim(spanArray[25]);
                    // The path is set only when the trimmed element is non-empty, and then from
                    // the text after its first character, trimmed and normalized.
                    if (span != "")
                    {
                        span = _EscapedCharacterStringUtility._trim(span.substring(1));
                        path = _EscapedCharacterStringUtility._normalize(span);
                    }
                }

                // A missing path becomes the empty string, so a parsed path is never null while
                // the index may be.
                if (path == null)
                {
                    path = "";
                }

                return new _TokenSyntaxExpression(segmentExpression, token, path, index);
            }

            // Input containing no letter, underscore or dollar sign has no match and yields null.
            return null;
        }
    }

    /// <summary>
    /// Holds the parsed token, path and index; only the constructor sets them.
    /// </summary>
    internal class _TokenSyntaxExpression : _SyntaxExpression, ITokenSyntaxExpression
    {
        private string _token;
        private string _path;
        private double? _index;

        public _TokenSyntaxExpression(string segmentExpression, string token, string path, double? index) : base(segmentExpression)
        {
            this.token = token;
            this.index = index;
            this.path = path;
        }

        public string token
        {
            get => this._token;
            private set => this._token = value;
        }

        public string path
        {
            get => this._path;
            private set => this._path = value;
        }

        public double? index
        {
            get => this._index;
            private set => this._index = value;
        }
    }
}
