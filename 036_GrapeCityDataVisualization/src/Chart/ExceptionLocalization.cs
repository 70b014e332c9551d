/*
 * Maps an error code to its localized message by looking up the code's name in the resources,
 * falling back to "Unknown state:" plus that name.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class ExceptionLocalization
    {
        public static string _errorMessage(ErrorCode errorCode)
        {
            var errorStr = errorCode.toString();
            if (Resources.GrapeCity_DataVisualization_Chart.c.GetString(errorStr, Resources.GrapeCity_DataVisualization_Chart.d) is string message)
            {
                return message;
            }
            return "Unknown state:" + errorCode.toString();
        }
    }
}
