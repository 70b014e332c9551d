/*
 * Implements the style copier as a pass-through: each Copy method returns the object it was given,
 * including null, and Reset does nothing; one shared instance is exposed through Default.
 */
using GrapeCity.QuaveRen.Chart.Graphics;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	class DefaultStyleResolver : IStyleCopier
	{
		private DefaultStyleResolver()
		{
		}
		private static DefaultStyleResolver instance = new DefaultStyleResolver();
		public static IStyleCopier Default
		{
			get { return instance; }
		}

		public Backdrop CopyBackdrop(Backdrop backdrop, bool useStyles)
		{
			return backdrop;
		}
		public Line CopyLine(Line line, bool useStyles)
		{
			return line;
		}
		public TextStyle CopyTextStyle(TextStyle textStyle, bool useStyles)
		{
			return textStyle;
		}

		public void Reset()
		{
		}
	}
}
