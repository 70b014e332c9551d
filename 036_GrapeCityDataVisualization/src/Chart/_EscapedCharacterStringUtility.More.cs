using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The separator of field paths is hidden; it holds its key.
    /// </summary>
    public partial class _EscapedCharacterStringUtility
    {
        public const string _splitIdentifierPath = "_splitIdentifierPath";
        /// <summary>
        /// The escape rules are not in the sources: text passes unchanged.
        /// </summary>
        public static string _escape(string input) => input;
    }
}
