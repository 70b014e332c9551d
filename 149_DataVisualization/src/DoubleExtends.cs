/*
 * Formats a double with exactly fix decimal places. Math.Round rounds half to even first, so
 * 0.125.toFixed(2) gives "0.12", and the zero-padded pattern then pads the result, so
 * 1.5.toFixed(3) gives "1.500".
 */
using System;
using System.Linq;

namespace DataVisualization
{
    internal static class DoubleExtends
    {
        public static string toFixed(this double obj,int fix)
        {
            var formatString = "0." + String.Join("", Enumerable.Range(0,fix).ToList().Select(p=>"0"));
            return Math.Round(obj,fix).ToString(formatString);
        }
    }
}
