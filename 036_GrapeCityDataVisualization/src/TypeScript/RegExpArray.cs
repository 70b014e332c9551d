/*
 * Holds an exec result: group texts by position, plus the match index and the searched input.
 */
namespace GrapeCity.DataVisualization.TypeScript
{
    using System.Collections.Generic;

    public class RegExpArray : List<string>
    {
        public double index { get; set; }

        public string input { get; set; }
    }
}
