/*
 * Builds a new Theme from a theme part of a spreadsheet package, ignoring any theme passed in.
 * Load reads the root name and then dispatches each top-level child by its first letter to a
 * helper: custom colours, extensions, object defaults or theme elements. Each helper reads forward
 * to the end of its element. ReadThemeElements creates fresh colour, font and effect schemes and
 * fills them through ReadClrScheme, ReadFontScheme and ReadFmtScheme, which in turn use the brush,
 * pen and font readers.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
   /// <summary>
   /// Represents a theme part reader.
   /// </summary>
   sealed class ThemeReader : PackagePartReader<Theme>
	{
		public override Theme Load(PackagePart packagePart, ImportContext context, Theme theme = null)
		{
			theme = new Theme(true);

			using (XmlReader reader = GetReader(packagePart)) {
				// The reader is expected to be on the root element here, so its name attribute
				// becomes the theme name.
				theme.Name = reader.GetAttribute("name");

				// ReadInnerXml already moves the reader past the element it reads, so readNext is
				// cleared to skip the next Read and avoid stepping over a sibling.
				bool readNext = true;
				while ((!readNext || reader.Read()) && reader.NodeType == XmlNodeType.Element) {
					readNext = true;
					switch (reader.LocalName[0]) {
						case 'c':   //custClrLst
							ReadCustClrLst(reader, theme);
							break;
						case 'e':   //extLst or other
							// A 6-character name is the extension list. Any other 'e' element has
							// its inner XML kept in sourceUri.
							if (reader.LocalName.Length == 6) {
								OpenXmlHelper.ReadExtensionList(reader, packagePart, context, theme);
							} else {
								theme.sourceUri = reader.ReadInnerXml();
								readNext = false;
							}
							break;
						case 'o':   //objectDefaults
							theme.extensionData = new ObjectDefaults(null);
							theme.extensionData.ImportXml(reader, packagePart, context);
							break;
						case 't':   //themeElements
							// A self-closing themeElements leaves the schemes as the new Theme
							// created them. Otherwise three fresh schemes are attached and filled.
							if (!reader.IsEmptyElement) {
								ReadThemeElements(reader, theme.ColorScheme = new ThemeColorScheme(), theme.FontScheme = new ThemeFontScheme(), theme.EffectScheme = new ThemeEffectScheme(), context, packagePart);
							}
							break;
					}
				}
			}

			return theme;
		}

		/// <summary>
		/// Each custom colour element gives its first attribute as the name. The next Read reaches
		/// the colour child, which is imported, and a final Read moves past that child, so each
		/// entry must hold exactly one colour element.
		/// </summary>
		void ReadCustClrLst(XmlReader reader, Theme theme)
		{
			var customColorList = theme.ExtraColorSchemes = new List<NamedColor>();
			while (reader.Read() && reader.NodeType == XmlNodeType.Element) {
				var customColor = NamedColor.Empty;
				if (reader.AttributeCount != 0)
					customColor.colorName = reader.GetAttribute(0);
				reader.Read();
				customColor.color.Import(reader);
				reader.Read();  //reading the ending element of custClr
				customColorList.Add(customColor);
			}
		}

		void ReadThemeElements(XmlReader reader, ThemeColorScheme themeColorScheme, ThemeFontScheme fontScheme, ThemeEffectScheme formatScheme, ImportContext context, PackagePart packagePart)
		{
			while (reader.Read() && reader.NodeType == XmlNodeType.Element) {
				switch (reader.LocalName[0]) {
					case 'c':   //clrScheme
						ReadClrScheme(reader, themeColorScheme);
                  break;
					case 'f':  //fmtScheme or fontScheme
						// "fontScheme" has 10 characters, so any other 'f' element is read as the
						// format scheme.
						if (reader.LocalName.Length == 10) {
							ReadFontScheme(reader, context.Workbook, fontScheme);
                  } else {
                     ReadFmtScheme(reader, context, formatScheme, packagePart);
						}
						break;
					default:
						OpenXmlHelper.IgnoreReadingElement(reader);
						break;
				}
			}
		}

		/// <summary>
		/// Fills the four format lists by each child's first letter. Background fills go to _a,
		/// effects to _b, lines to _c and fills to _d.
		/// </summary>
		public void ReadFmtScheme(XmlReader reader, ImportContext context, ThemeEffectScheme formatScheme, PackagePart packagePart)
		{
			UnitConverter unitConverter = context.UnitConverter;
			formatScheme.Name = reader.GetAttribute("name");

          while (reader.Read() && reader.NodeType == XmlNodeType.Element) {
				switch (reader.LocalName[0]) {
					case 'b':   //bgFillStyleLst
						ReadStyleLst(reader, ref formatScheme._a, packagePart, context);
						break;
					case 'e':   //effectStyleLst
						var effects = new DynamicArray<EffectStyle>();
                  while (reader.Read() && reader.NodeType == XmlNodeType.Element) {
							EffectStyle effectStyle = default;
							effectStyle.ReadEffectStyle(reader, packagePart, context);
							effects.Add(effectStyle);
						}
						formatScheme._b = effects.ToArray();
						break;
					case 'f':  //fillStyleLst
						ReadStyleLst(reader, ref formatScheme._d, packagePart, context);
						break;
					case 'l':  //lineStyleLst
						ReadLineStyleList(reader, unitConverter, formatScheme);
						break;
					default:
						OpenXmlHelper.IgnoreReadingElement(reader);
						break;
				}
			}
		}

		/// <summary>
		/// Builds brushes in document order and replaces targetList with the result. Element names
		/// outside the listed fill types add nothing.
		/// </summary>
		void ReadStyleLst(XmlReader reader, ref Brush[] targetList, PackagePart packagePart, ImportContext context)
		{
			DynamicArray<Brush> brushArray = new DynamicArray<Brush>();
         while (reader.Read() && reader.NodeType == XmlNodeType.Element) {
				switch (reader.LocalName) {
					case "blipFill":
						var imageBrush = new ImageBrush();
                  imageBrush.Import(reader, packagePart, context);
						brushArray.Add(imageBrush);
						break;
					case "gradFill":
						var gradientFill = new GradientBrush();
						gradientFill.ReadXml(reader);
						brushArray.Add(gradientFill);
						break;
					case "noFill":
						brushArray.Add(Brush.Empty);
						break;
					case "grpFill":
						brushArray.Add(Brush.Group);
						break;
					case "pattFill":
						var patternFill = new PatternBrush();
						patternFill.ReadXml(reader);
						brushArray.Add(patternFill);
						break;
					case "solidFill":
						if (reader.IsEmptyElement) {
							// A self-closing solid fill becomes a brush with the default scheme
							// colour.
							brushArray.Add(new SolidColorBrush(default(SchemeColor)));
						} else {
							var solidColorBrush = new SolidColorBrush();
							solidColorBrush.ReadFromXml(reader);
							brushArray.Add(solidColorBrush);
						}
						break;
				}
			}
			targetList = brushArray.ToArray();
		}

		public void ReadFontScheme(XmlReader reader, Workbook workbook, ThemeFontScheme fontScheme)
		{
			fontScheme.Name = reader.GetAttribute("name");

         while (reader.Read() && reader.NodeType == XmlNodeType.Element) {
				// The second letter separates majorFont ('a') from minorFont ('i'), since both
				// start with 'm'.
				switch (reader.LocalName[1]) {
					case 'a':   //majorFont
						fontScheme.Major = ReadFontType(reader, workbook, "Calibri Light");
						break;
					case 'i':   //minorFont
						fontScheme.Minor = ReadFontType(reader, workbook, "Calibri");
						break;
					default:
						OpenXmlHelper.IgnoreReadingElement(reader);
						break;
				}
			}
		}

		/// <summary>
		/// Starts from a ThemeFonts built with the given default face. It then reads the
		/// complex-script, east-Asian and Latin faces into _b, _c and _d, and appends each
		/// supplemental font to _a.
		/// </summary>
		static ThemeFonts ReadFontType(XmlReader reader, Workbook workbook, string defaultFont)
		{
			ThemeFonts fontType = new ThemeFonts(false, defaultFont);

			while (reader.Read() && reader.NodeType == XmlNodeType.Element) {
				switch (reader.LocalName[0]) {
					case 'c':   //cs
						OpenXmlHelper.ReadCT_TextFont(reader, ref fontType._b);
						break;
					case 'e':  //ea
						// Only the 2-character ea element is a font. Other 'e' elements are
						// skipped.
						if (reader.LocalName.Length == 2)
							OpenXmlHelper.ReadCT_TextFont(reader, ref fontType._c);
						else
							OpenXmlHelper.IgnoreReadingElement(reader);
						break;
					case 'f':   //font
						SupplementalFont item = default;
                  OpenXmlHelper.ReadCT_SupplementalFont(reader, ref item);
						fontType._a.Add(item);
						break;
					case 'l':   //latin
						OpenXmlHelper.ReadCT_TextFont(reader, ref fontType._d);
						break;
				}
			}

			return fontType;
		}

		/// <summary>
		/// Each child names a colour slot, picked from the letters of its name. Its single colour
		/// child is imported into that slot of _c, and a final Read moves past the child.
		/// </summary>
		public void ReadClrScheme(XmlReader reader, ThemeColorScheme themeColorScheme)
		{
			themeColorScheme.Name = reader.GetAttribute("name");

			while (reader.Read() && reader.NodeType == XmlNodeType.Element) {
            ThemeColors schemeColor;
				switch (reader.LocalName[0]) {
					case 'd':   //dk1 or dk2
						// The third character picks the first or second slot. For example,
						// "dk2"[2] is '2', which gives Dark2.
						schemeColor = reader.LocalName[2] == '1' ? ThemeColors.Dark1 : ThemeColors.Dark2;
						break;
					case 'l':   //lt1 or lt2
						schemeColor = reader.LocalName[2] == '1' ? ThemeColors.Light1 : ThemeColors.Light2;
						break;
					case 'a':   //accent
						// The seventh character is the accent number. For example, "accent3"[6] is
						// '3', which gives Accent3, and any digit other than 1 to 5 falls to
						// Accent6.
						switch (reader.LocalName[6]) {
							case '1':   //accent1
								schemeColor = ThemeColors.Accent1;
								break;
							case '2':   //accent2
								schemeColor = ThemeColors.Accent2;
								break;
							case '3':   //accent3
								schemeColor = ThemeColors.Accent3;
								break;
							case '4':   //accent4
								schemeColor = ThemeColors.Accent4;
								break;
							case '5':   //accent5
								schemeColor = ThemeColors.Accent5;
								break;
							default:    //accent6
								schemeColor = ThemeColors.Accent6;
								break;
						}
						break;
					case 'h':   //hlink
						schemeColor = ThemeColors.Hyperlink;
						break;
					// Any name not starting with d, l, a or h is taken as the followed-hyperlink
					// colour.
					default:    //folHlink
						schemeColor = ThemeColors.FollowedHyperlink;
						break;
				}
				reader.Read();
				themeColorScheme._c[(int)schemeColor].Import(reader);
				reader.Read();  //reading the ending element of schemeClr
			}
		}

		void ReadLineStyleList(XmlReader reader, UnitConverter unitConverter, ThemeEffectScheme formatScheme)
		{
			// Starts with room for three pens. Each child element becomes one Pen, and the list
			// replaces _c.
			DynamicArray<Pen> pens = new DynamicArray<Pen>(3);
			while (reader.Read() && reader.NodeType == XmlNodeType.Element) {
				var pen = new Pen();
				pen.Import(reader, unitConverter);
				pens.Add(pen);
			}
			formatScheme._c = pens.ToArray();
		}
	}
}
