/*
 * Parses a textual point path that starts with $data into a list of index, slice and conditional
 * expression objects, returning null whenever the text does not fit. Quoted strings are first
 * swapped for numbered block placeholders so that their content cannot disturb the structural
 * patterns. The result is checked against a whole-path pattern. Segments are then matched back to
 * back, and each one is classified by the shape of its bracket and turned into an expression
 * object. The two expression classes at the end hold the parsed numbers and cannot be changed
 * after construction.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;
    using System.Dynamic;
    using GrapeCity.DataVisualization.TypeScript;
    using GrapeCity.DataVisualization.Chart;
    using System.Text.Json;

    #region DataPointPointPathExpressionBuilder
    public class _DataPointPointPathExpressionBuilder : IDataPointPointPathExpressionBuilder
    {
        /// <summary>
        /// Shared instance; _build keeps all its working state in locals, so one instance can serve
        /// every caller.
        /// </summary>
        public static readonly _DataPointPointPathExpressionBuilder _defaultBuilder = new _DataPointPointPathExpressionBuilder();
        /// <summary>
        /// Returns null for null input and for any text that fails validation, leaves a gap between
        /// matched segments or is not consumed to its end.
        /// </summary>
        public List<IDataPointPointPathExpression> _build(string expression)
        {
            if (expression == null)
            {
                return null;
            }
            // Placeholder block_N refers to entry N: push returns the new count, and one is
            // subtracted from it.
            var textBlocks = new List<string>();

            // If group b matched, its text is stored unchanged; otherwise c is stored with a
            // leading quote added back.
            var uniquePath = expression.replace(new RegExp(@"(\\\\|(block_(\d*))|(\d+(\.\d*)?)|(('[^('\\n'|'\\r'))(\\.|[^'(\\n'|'\\r'))]*')|(\\n|\\r))", "g"), delegate (string a, string b, string c)
            {
                if (b != null && b != "")
                {
                    return "'block_" + (textBlocks.push(b) - 1) + "'";
                }
                return "'block_" + (textBlocks.push("'" + c) - 1) + "'";
            });
            // Strips any remaining backslash-quote pairs before the path is validated.
            uniquePath = uniquePath.replace(new RegExp(@"\\'", "g"), "");

            // Requires exactly one slice-style bracket, such as [1:5], [:-1:2] or [null], placed
            // among field names and nonzero indices like .a or [-2]. For example
            // "$data.values[1:3]" passes, while "$data.values" has no slice bracket and is
            // rejected.
            if (!new RegExp(@"^\$data(\.[a-zA-Z_][a-zA-Z0-9_]*|\[[1-9][0-9]*\]|\[-[1-9][0-9]*\])*(\[(null|(-?[1-9][0-9]*)?:(null|-?[1-9][0-9]*)?(:(null|-?[1-9][0-9]*))?)\])(\.[a-zA-Z_][a-zA-Z0-9_]*|\[[1-9][0-9]*\]|\[-[1-9][0-9]*\])*$").test(uniquePath))
            {
                return null;
            }

            var regexp = new RegExp(@"(^\$data)(\.([a-zA-Z_][a-zA-Z0-9_]*)|\[('block_(\d*)')\]|\[(\-?[1-9][0-9]*)\]|\[(null|((-?[1-9][0-9]*)?:(null|-?[1-9][0-9]*)?(:(null|-?[1-9][0-9]*)?)?))\]|(\??\[('block_(\d*)')\]\{(.*?)\}))", "g");
            // Count of characters consumed so far; each match must begin exactly where the
            // previous one ended.
            double end = 0;
            var path = new List<IDataPointPointPathExpression>();
            RegExpArray exec_array;

            while ((exec_array = regexp.exec(uniquePath)) != null)
            {
                // A gap means some text between segments matched no alternative, so the whole path
                // is rejected.
                if (exec_array.index != end)
                {
                    return null;
                }
                string curText = exec_array.get(1);
                var temp = curText.replace(new RegExp(@"\[('block_(\d*)')\]", "g"), (a, b) => textBlocks.get(Functions.parseFloat(b)));
                // The domain check runs first, so a plain bracketed integer is always read as an
                // index rather than a slice.
                if (this._isDomainBracket(temp))
                {
                    // A bracketed nonzero integer becomes an index expression, e.g. [-2] gives
                    // index -2.
                    var subExec_array = new RegExp(@"\[(\-?[1-9][0-9]*)\]").exec(temp);
                    if (subExec_array != null)
                    {
                        if (subExec_array.get(1) != null)
                        {
                            if (subExec_array.get(1) != "")
                            {
                                path.push(new _DataPointPointPathIndexExpression(Functions.parseFloat(subExec_array.get(1))));
                            }
                        }
                    }
                }
                else if (this._isSliceBracket(temp))
                {
                    // Parts that are missing or empty stay null, so the slice filter receives null
                    // for an omitted start, end or step.
                    var subExec_array = new RegExp(@"^\[(null|((-?[1-9][0-9]*)?:(null|-?[1-9][0-9]*)?(:(null|-?[1-9][0-9]*))?))\]$").exec(temp);
                    if (subExec_array != null)
                    {
                        double? start = null;
                        if (subExec_array.get(1) != null)
                        {
                            if (subExec_array.get(1) != "")
                            {
                                start = Functions.parseFloat(subExec_array.get(1));
                            }
                        }

                        double? end1 = null;
                        if (subExec_array.get(3) != null)
                        {
                            if (subExec_array.get(3) != "")
                            {
                                end1 = Functions.parseFloat(subExec_array.get(3));
                            }
                        }

                        double? step = null;
                        if (subExec_array.get(6) != null)
                        {
                            if (subExec_array.get(6) != "")
                            {
                                step = Functions.parseFloat(subExec_array.get(6));
                            }
                        }
                        path.push(new _DataPointPointPathSliceExpression(start, end1, step));
                    }
                }
                else if (this._isConditionalBracket(temp))
                {
                    // The text inside the braces becomes the condition string; empty braces add no
                    // expression.
                    var subExec_array = new RegExp(@"^\?\[.*?\]\{(.*?)\}$").exec(temp);
                    if (subExec_array != null)
                    {
                        var e = subExec_array.get(1);
                        if (e != null)
                        {
                            if (e != "")
                            {
                                path.push(new _DataPointPointPathConditionalExpression(e));
                            }
                        }
                    }
                }
                else
                {
                    // A segment of no known bracket shape rejects the whole path.
                    return null;
                }

                // Advances by the full match length so the contiguity check for the next match
                // lines up.
                end += exec_array.get(0).Length;
            }
            // Rejects paths with trailing text that no segment consumed.
            if (end != uniquePath.Length)
            {
                return null;
            }
            return path;
        }
        /// <summary>
        /// Accepts only a bracketed nonzero integer without leading zeros, e.g. [3] or [-1]; [0]
        /// and [01] are rejected.
        /// </summary>
        private bool _isDomainBracket(string a)
        {
            if (a != null)
            {
                if (a != "")
                {
                    return new RegExp(@"^\[-?[1-9][0-9]*\]$").test(a);
                }
            }
            return false;
        }
        /// <summary>
        /// At least one colon is required, and start, end and step are each an optional nonzero
        /// integer, e.g. [:], [2:] or [1:-1:2]. The word null is not accepted here.
        /// </summary>
        private bool _isSliceBracket(string a)
        {
            if (a != null)
            {
                if (a != "")
                {
                    return new RegExp(@"^\[(\-?[1-9][0-9]*)?:((\-?[1-9][0-9]*)?)(:(\-?[1-9][0-9]*)?)?\]$").test(a);
                }
            }
            return false;
        }
        /// <summary>
        /// Matches the ?[...]{...} form, with any text in the brackets and the braces.
        /// </summary>
        private bool _isConditionalBracket(string a)
        {
            if (a != null)
            {
                if (a != "")
                {
                    return new RegExp(@"^\?\[.*?\]\{.*?\}$").test(a);
                }
            }
            return false;
        }
    }
    #endregion

    #region _DataPointPointPathExpression
    /// <summary>
    /// Holds one parsed index; the value is set only by the constructor.
    /// </summary>
    public class _DataPointPointPathIndexExpression : IDataPointPointPathIndexExpression
    {
        public _DataPointPointPathIndexExpression(double index)
        {
            this._index = index;
        }
        public double _index { get; private set; }
    }
    /// <summary>
    /// A null part means it was omitted from the path text; the values are set only by the
    /// constructor.
    /// </summary>
    public class _DataPointPointPathSliceExpression : IDataPointPointPathSliceExpression
    {
        public _DataPointPointPathSliceExpression(double? start, double? end, double? step)
        {
            this._start = start;
            this._end = end;
            this._step = step;
        }
        public double? _start { get; private set; }
        public double? _end { get; private set; }

        public double? _step { get; private set; }
    }
    #endregion
}
