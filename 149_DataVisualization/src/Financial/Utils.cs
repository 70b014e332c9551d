/*
 * Holds shared stroke color strings; the candlestick one seeds each point's default style.
 */
namespace DataVisualization.Financial
{
    internal static class Utils
    {
        public static string ___Constant_Candle_Stick_Style_Stroke = "#666";
        public static string ___Constant_Hloc_Style_Stroke = "green";
    }
}
