/*
 * Holds one fixed palette as static readonly colors, assigned once in the static constructor and
 * read through the class name; the type is sealed and has no instance members in use.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	internal sealed class ColorScheme
	{
		public static readonly System.Drawing.Color BackColor;
		public static readonly System.Drawing.Color NormalStartColor;
		public static readonly System.Drawing.Color NormalEndColor;
		public static readonly System.Drawing.Color CurrentStartColor;
		public static readonly System.Drawing.Color CurrentEndColor;
		public static readonly System.Drawing.Color HotStartColor;
		public static readonly System.Drawing.Color HotEndColor;
		public static readonly System.Drawing.Color SelectedStartColor;
		public static readonly System.Drawing.Color SelectedEndColor;
		public static readonly System.Drawing.Color HotSelectedStartColor;
		public static readonly System.Drawing.Color HotSelectedEndColor;
		public static readonly System.Drawing.Color BorderColor;
		/// <summary>
		/// The constructor runs once, before the first access to any field. Each state has a start
		/// and end color. The Selected pair repeats the Current values, and HotSelected takes its
		/// start from Hot and its end from Current.
		/// </summary>
		static ColorScheme()
		{
			BackColor = System.Drawing.Color.AliceBlue;
			NormalStartColor = System.Drawing.Color.FromArgb(202,225,252);
			NormalEndColor = System.Drawing.Color.FromArgb(125,165,224);
			CurrentStartColor = System.Drawing.Color.FromArgb(89,135,214);
			CurrentEndColor = System.Drawing.Color.FromArgb(3,56,147);
			HotStartColor = System.Drawing.Color.FromArgb(255,244,204);
			HotEndColor = System.Drawing.Color.FromArgb(255,214,154);
			SelectedStartColor = System.Drawing.Color.FromArgb(89,135,214);
			SelectedEndColor = System.Drawing.Color.FromArgb(3,56,147);
			HotSelectedStartColor = System.Drawing.Color.FromArgb(255,244,204);
			HotSelectedEndColor = System.Drawing.Color.FromArgb(3,56,147);
			// BorderColor and the Current pair use the same RGB values that TitlesPage sets as
			// literals on its panels.
			BorderColor = System.Drawing.Color.FromArgb(0,45,150);
		}
	}
}
