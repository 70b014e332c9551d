/*
 * Turns template strings into lists of segments and renders them by joining each segment's
 * evaluated text. parse tries a single brace segment first, then a scan of brace segments mixed
 * with literal text, and falls back to one literal segment. Brace contents go to the default
 * built-in template segment builders with an optional argument string. The only field is the
 * static shared instance, so one engine from _defaultSyntaxEngine serves every caller.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TemplateSyntaxEngine : ISyntaxEngine<ITemplateSyntaxExpression, ITemplateProxy, string>, ISyntaxParser<ITemplateSyntaxExpression>
    {
        private static _TemplateSyntaxEngine _defaultSyntaxEngineInstance;
        /// <summary>
        /// Synchronized locks the method, so concurrent first calls still create just one instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _TemplateSyntaxEngine _defaultSyntaxEngine()
        {
            if (_defaultSyntaxEngineInstance == null)
            {
                _defaultSyntaxEngineInstance = new _TemplateSyntaxEngine();
            }

            return _defaultSyntaxEngineInstance;
        }

        public ITemplateSyntaxExpression parse(string expression)
        {
            if (expression == null)
            {
                return null;
            }

            // The first pattern is not anchored, so it matches the first brace pair anywhere in
            // the input, and on a match the whole expression becomes that one segment.
            var templateSegment = _templateSegment(expression);
            if (templateSegment != null)
            {
                return new _TemplateSyntaxExpression(expression, new List<ITemplateSegment>() { templateSegment });
            }

            var templateSegments = _templateSegments(expression);
            if (templateSegments.Count > 0)
            {
                return new _TemplateSyntaxExpression(expression, templateSegments);
            }

            // Text with no usable brace segment is kept as one literal segment, so parse returns
            // null only for null input.
            var literalTemplateSegment = new _LiteralTemplateSegment(expression);

            return new _TemplateSyntaxExpression(expression, new List<ITemplateSegment>() { literalTemplateSegment });
        }

        public string evaluate(ITemplateSyntaxExpression syntaxEpression, ITemplateProxy proxy, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection)
        {
            if (syntaxEpression == null)
            {
                return null;
            }

            // Segments are evaluated in list order with the same proxy and plugin settings and
            // joined with no separator; a null expression yields null, not an empty string.
            return syntaxEpression.segments.map((segment) => segment.evaluate(proxy, pluginOptions, pluginCollection)).join("");
        }

        private ITemplateSegment _templateSegment(string input)
        {
            var reg = new RegExp("\\s*\\{\\s*([^\\}\\{]*?)\\s*\\}\\s*");
            var spanArray = reg.exec(input);
            if (spanArray != null)
            {
                var path = spanArray[0];
                RegExpArray argArray = null;
                string argString = null;
                // Splits the matched text at a run of whitespace or backslash-comma that is
                // followed only by comma-free text; group 3 minus its first character becomes the
                // argument string, and the path is cut to the text before the separator.
                var reg1 = new RegExp("^([\\s\\S]*?)(\\s|\\\\,)+([^,]*?)$");
                argArray = reg1.exec(path);
                if (argArray != null)
                {
                    argString = argArray[3].substring(1);
                    path = path.substring(1, argArray.index + 1);
                }
                path = _EscapedCharacterStringUtility._trim(path);
                // Whatever the builders return is used as is; a null result sends parse on to the
                // multi-segment scan.
                return _BuildInTemplateSegmentBuilderCollection._defaultBuildInTemplateSegmentBuilders()._templateSegment(path, argString, null, null);
            }

            return null;
        }

        private List<ITemplateSegment> _templateSegments(string input)
        {
            var segments = new List<ITemplateSegment>();

            double from = 0;
            var reg = new RegExp(@"\{[^\}\{]*?\}");
            // Matching runs over the escaped copy, so match indices and literal slices refer to
            // src, not to input.
            var src = _EscapedCharacterStringUtility._escape(input);

            RegExpArray reg2Array;
            RegExpArray spanArray;

            while ((spanArray = reg.exec(src)) != null)
            {
                if (spanArray.index != 0)
                {
                    var textIndex = spanArray.index;
                    segments.push(new _LiteralTemplateSegment(src.substring(from, textIndex)));
                }
                // from marks where the next literal text starts, taken from the end of the latest
                // brace match.
                from = reg.lastIndex;
                var item = spanArray[0];
                string argString = null;

                // The braces are stripped, then doubled escaped braces are turned back into single
                // ones before the argument split.
                item = _textUnescape(item.substring(1, item.Length - 1));
                var reg2 = new RegExp("([\\s\\S]*?)(\\s|\\\\,)+([^,]*?)$");
                if ((reg2Array = reg2.exec(item)) != null)
                {
                    argString = reg2Array[3].substring(1);
                    item = item.substring(1, reg2Array.index + 1);
                }
                item = _EscapedCharacterStringUtility._trim(item);
                var segment = _BuildInTemplateSegmentBuilderCollection._defaultBuildInTemplateSegmentBuilders()._templateSegment(item, argString, null, null);
                segments.push(segment);
            }
            // Text after the last brace pair becomes a final literal, unescaped like brace
            // contents; only an empty src gives an empty list, which sends parse to its literal
            // fallback.
            if (from != src.Length)
            {
                segments.push(new _LiteralTemplateSegment(_textUnescape(src.substring(from))));
            }

            return segments;
        }

        private string _textUnescape(string input)
        {
            // Each literal backslash-brace-backslash-brace sequence collapses to one brace, for
            // opening and closing braces alike.
            var input1 = input.replace(new RegExp("\\\\\\{\\\\\\{", "gi"), "{");
            return input1.replace(new RegExp("\\\\\\}\\\\\\}", "gi"), "}");
        }
    }

    /// <summary>
    /// Pairs the source text with its parsed segments; only the constructor sets the list.
    /// </summary>
    internal class _TemplateSyntaxExpression : _SyntaxExpression, ITemplateSyntaxExpression
    {
        private List<ITemplateSegment> _segments;

        public _TemplateSyntaxExpression(string segmentExpression, List<ITemplateSegment> segments) : base(segmentExpression)
        {
            this.segments = segments;
        }

        public List<ITemplateSegment> segments
        {
            get => _segments;
            private set => _segments = value;
        }
    }
}
