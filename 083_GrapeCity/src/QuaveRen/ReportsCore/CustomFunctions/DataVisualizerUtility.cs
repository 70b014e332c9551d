/*
 * Builds cache keys by joining a name and the arguments' string forms with "|".
 */
using System.Text;

namespace GrapeCity.QuaveRen.ReportsCore.CustomFunctions
{
    internal static class DataVisualizerUtility
    {
        internal static string GetHash(string name, params object[] ar)
        {
            var stringBuilder = new StringBuilder(name);
            if (ar != null)
            {
                foreach (var arg in ar)
                {
                    stringBuilder.Append("|");
                    // Null arguments append nothing, so GetHash("Hatch", "Cross", null) gives
                    // "Hatch|Cross|".
                    stringBuilder.Append(arg);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
