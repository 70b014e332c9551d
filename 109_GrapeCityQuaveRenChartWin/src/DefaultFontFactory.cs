using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Win.Globalization;

namespace GrapeCity.QuaveRen.Chart.Win
{
	/// <summary>
	/// Constructs native system fonts using specified sizes.
	/// </summary>
#if !CODEBASECHART
	[EditorBrowsable(EditorBrowsableState.Never)]
#endif
	public static class DefaultFontFactory
	{
		private static Func<float, FontStyle, Font> _fontFactory;


#if !CODEBASECHART
		/// <summary>Gets the default win-forms font.</summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
#endif
		public static Font DefaultWinFormsFont => GetDefaultWinFormsFont(float.Parse(strings.bdq));

#if !CODEBASECHART
		/// <summary>Gets the default win-forms tabs font.</summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
#endif
		public static Font DefaultTabsFont => GetDefaultWinFormsFont(float.Parse(strings.bdn));

		/// <summary>Returns the specified win-forms font.</summary>
		/// <param name="fontSize">The <see cref="Font.Size"/>.</param>
		/// <param name="fontStyle">The <see cref="Font.Style"/>.</param>
#if !CODEBASECHART
		[EditorBrowsable(EditorBrowsableState.Never)]
#endif
		public static Font GetDefaultWinFormsFont(float fontSize, FontStyle fontStyle = FontStyle.Regular)
		{
			return _fontFactory != null ? _fontFactory.Invoke(fontSize, fontStyle) : new Font(strings.bdp, fontSize, fontStyle);
		}

		/// <summary>Sets the font factory used to create system fonts.</summary>
		/// <param name="fontFactory">The win-forms font factory.</param>
#if !CODEBASECHART
		[EditorBrowsable(EditorBrowsableState.Never)]
#endif
		public static void SetDefaultWinFormsFont(Func<float, FontStyle, Font> fontFactory) => _fontFactory = fontFactory;
	}
}
