/*
 * Accumulates HTML in one string field. Every call appends to that string in call order, so _html
 * returns the concatenation of all _startLine, _append and _endLine output so far.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ContentHtmlBuilder
    {
        private string html;
        public _ContentHtmlBuilder()
        {
            html = "";
        }

        public void _startLine()
        {
            html += "";
        }

        public void _endLine()
        {
            html += "";
        }

        /// <summary>
        /// An object whose type matches neither tested literal adds nothing. The second branch
        /// hands the value to _processLink, which places it twice in its output.
        /// </summary>
        public void _append(IStringObject obj)
        {
            if (obj.type == "")
            {
                html += "" + obj.value + "";
            }
            else if (obj.type == "")
            {
                html += this._processLink(obj.value);
            }
        }

        private string _processLink(string href)
        {
            return "" + href + "" + href + "";
        }

        public string _html()
        {
            return html;
        }
    }
}
