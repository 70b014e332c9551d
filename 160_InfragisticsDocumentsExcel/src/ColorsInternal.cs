/*
 * Static pass-through properties returning five fixed System.Drawing.Color values: Black, Blue,
 * Green, Empty and White, each read straight from System.Drawing.Color.
 */
namespace Infragistics.Documents.Excel
{
	using System.Drawing;
	internal static class ColorsInternal
	{
		public static System.Drawing.Color Black { get { return System.Drawing.Color.Black; } }
		public static System.Drawing.Color Blue { get { return System.Drawing.Color.Blue; } }
		public static System.Drawing.Color Green { get { return System.Drawing.Color.Green; } }
		public static System.Drawing.Color Empty { get { return System.Drawing.Color.Empty; } }
		public static System.Drawing.Color White { get { return System.Drawing.Color.White; } }
	}
}
