/*
 * Parses CSS pixel lengths such as " 12px " into numbers, returning NaN unless the trimmed text
 * ends in px.
 */
using System;

namespace DataVisualization.core
{
    internal class _Parser
    {

        public static double _parseCssPixel(string css){
            css = css.Trim();
            int idx = css.ToLower().IndexOf("px");
            if (idx > -1 && idx == css.Length - 2){
                return float.Parse(css.Substring(0, css.Length - 2));
            }

            return double.NaN;
        }
    }
}
