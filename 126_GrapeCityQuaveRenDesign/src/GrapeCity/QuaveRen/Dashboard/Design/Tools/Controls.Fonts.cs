using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Dashboard.Design.Tools
{
	/// <summary>
	/// This class abstracts all of the fonts that we can pick from, helping ensure consistent UI
	///		with list all of the fonts, and verifying that a specific font exists.
	/// </summary>
	internal sealed class Fonts
	{
		private const float MinFontSize = 1f;
		private const float MaxFontSize = 200f;

		private static StringCollection availableFonts;

		public static ICollection NameList
		{
			get
			{
				// The installed font names are read once, on first use, and the list is then
				// cached for the life of the process.
				EnsureFonts();
				return availableFonts;
			}
		}

		public static ICollection SizeList
		{
			get { return defaultSizes; }
		}

		public static FontStyle ValidateStyle(string fontName, FontStyle fontStyle)
		{
			FontFamily fm;
			try
			{
				fm = new FontFamily(fontName);
			}
			catch (ArgumentException)
			{
				// An unknown font family leaves the style as it was given.
				return fontStyle;
			}

			// Falls back to the first of Regular, Bold, Italic and Bold Italic that the family
			// supports, then adds back any underline and strikeout.
			if (fm.IsStyleAvailable(fontStyle) == false)
			{
				bool underline = (fontStyle & FontStyle.Underline) != 0;
				bool strikeOut = (fontStyle & FontStyle.Strikeout) != 0;

				// we will drop underline / strikeout if style is not available
				if (fm.IsStyleAvailable(FontStyle.Regular))
				{
					fontStyle = FontStyle.Regular;
				}
				else if (fm.IsStyleAvailable(FontStyle.Bold))
				{
					fontStyle = FontStyle.Bold;
				}
				else if (fm.IsStyleAvailable(FontStyle.Italic))
				{
					fontStyle = FontStyle.Italic;
				}
				else if (fm.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
				{
					fontStyle = FontStyle.Bold | FontStyle.Italic;
				}

				if (underline)
				{
					fontStyle |= FontStyle.Underline;
				}
				if (strikeOut)
				{
					fontStyle |= FontStyle.Strikeout;
				}
			}

			return fontStyle;
		}

		public static string ValidateSize(string fontSize)
		{
			// try a suggested size value
			if (FontSizeValueIsValid(fontSize)) return fontSize;

			// try adding the default unit sign
			fontSize += "pt";
			// A bare number such as "12" is tried again as "12pt".
			if (FontSizeValueIsValid(fontSize)) return fontSize;

			// Null means the size is neither valid as given nor valid in points.
			return null;
		}

		// validates font size and type converts the string to a font size
		private static bool FontSizeValueIsValid(string fontSize)
		{
			Length len = new Length(fontSize);
			if (!len.IsValid) return false;
			float numInPoints = len.ToPoints();
			// Sizes from 1 to 200 points are accepted, bounds included, whatever unit the text
			// uses.
			if (numInPoints >= MinFontSize && numInPoints <= MaxFontSize)
			{
				return true; // font size is valid in all cases                
			}
			return false;
		}

		private static void EnsureFonts()
		{
			// Double-checked locking: this first check skips the lock once the list exists, and
			// the second check stops two threads from both filling it.
			if (availableFonts != null) return;

			lock (_mutex)
			{
				if (availableFonts != null) return;

				// The collection is published before it is filled, so a reader that skips the lock
				// may see it only partly filled.
				availableFonts = new StringCollection();
				foreach (FontFamily font in FontFamily.Families)
				{
					availableFonts.Add(font.Name);
				}
			}
		}

		private static readonly object _mutex = new object();

		private static readonly string[] defaultSizes =
			{
		 "8",
		 "9",
		 "10", 
		 "11",
		 "12",
		 "14",
		 "16",
		 "18",
		 "20",
		 "22",
		 "24",
		 "26",
		 "28",
		 "36",
		 "48",
		 "72"
		};

		private Fonts() { }
	}
}
