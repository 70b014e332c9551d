/*
 * Holds one static string value shared by code in the map namespace.
 */
namespace DataVisualization.Map
{
    internal static class Utils
    {
		/// <summary>
		/// 地理坐标插件名称前缀
		/// </summary>
		public static string ___Constant_Map_Geography_Coordinate_System_ClassName = "gcdv-geography-coordinate-system";
	}
}
