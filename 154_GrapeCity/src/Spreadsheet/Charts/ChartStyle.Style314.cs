/*
 * Builds the built-in chart style numbered 314: a ChartStyle with a circle marker of size 6 and a
 * table of thirty StyleEntry objects. For each slot, one local entry is passed by reference to
 * SetStyleEntry. It is then given shape, line, fill, effect, text or body properties and stored in
 * the array. ApplyLineProperties and CreateSpPr supply the shape properties.
 * CreateThemeColorWithTransforms and SchemeColor build colors from theme slots such as Dark1,
 * Light1 and PhColor. The finished array is attached to the style, and the style is returned.
 */
#nullable enable
#pragma warning disable CS0108

using GrapeCity.Core;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using CV = GrapeCity.Core.SchemeColor;
using LC = GrapeCity.Drawing.LineCap; 
using LJ = GrapeCity.Drawing.LineJoin;
using LS = GrapeCity.Drawing.LineStyle;
using PA = GrapeCity.Drawing.PenAlignment;
using DS = GrapeCity.Drawing.DashStyle;
using static GrapeCity.Core.SchemeThemeColors;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Returns a new ChartStyle on every call, because nothing here caches it.
		/// </summary>
		private static ChartStyle CreateDefaultStyles47()
		{
			var r1 =
				new ChartStyle(314)
				{
					defaultMarker =
						new MarkerLayout
						{
							_symbol = MarkerStyle.Circle,
							_size = 6
						}
				};

			// Every index from 0 to 29 is assigned below, so no slot stays null; adding or
			// removing an entry means changing this size and the indexes together.
			StyleEntry[] entries = new StyleEntry[30];
			// null! only silences the nullable warning. The first SetStyleEntry call gives entry
			// its value through the ref parameter, and the statements after it dereference entry,
			// so that call must leave it non-null.
			StyleEntry entry = null!;

			// The two numbers after Dark1 add up to 1. This holds for every call in this method
			// that passes both, for example 0.65 and 0.35 further down.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			// Each TextFormat made in this method is followed by clearing Effects._innerArray, so
			// every text format here leaves with no effect array set.
			entry._defRPr = new TextFormat(true) { FontSize = 9.0, Bold = true, Kerning = 1200 };
			entry._defRPr.Effects._innerArray = null;
			entries[0] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			// _spPr is passed by reference, so ApplyLineProperties can assign the shape properties
			// itself; several blocks therefore call it without calling CreateSpPr first.
			ApplyLineProperties(ref entry._spPr, Dark1, 0.75, 0.25, null, 19050d, LC.Round, LS.Single, PA.Center, LJ.Round, null, null, null, null, null);
			entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200, Capitalization = TextCaps.All,Baseline = 0 };
			entry._defRPr.Effects._innerArray = null;
			entries[1] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, Dark1, 0.25, 0.75, null, 9525d, LC.Round, LS.Single, PA.Center, LJ.Round, null, null, null, null, null);
			// Assigned after ApplyLineProperties, so the gradient lands on the shape properties
			// that call left in entry._spPr. The first two stops are both plain Light1, so the
			// color stays flat from 0 to 39000 and then shifts toward the transformed Light1 at
			// 100000.
			entry._spPr._fill =
				new GradientBrush
				{
					TileFlipMode = TileFlipMode.None,
					RotateWithShape = true,
					GradientStops =
					[
						new SchemeGradientStop(CV.CreateThemeColor(Light1), 0),
						new SchemeGradientStop(CV.CreateThemeColor(Light1), 39000),
						new SchemeGradientStop(CreateThemeColorWithTransforms(Light1, 0.75, null, null, null, null, null), 100000)
					],
					PathShadeType = PathShadeType.Circle,
					FillToRect = new Rectangle(50000, -80000, 50000, 180000),
					TileRect = default
				};
			entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
			entry._defRPr.Effects._innerArray = null;
			entries[2] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Light1), StyleEntryModifier.None);
			// Italic, underline and strike are written explicitly as off rather than left unset.
			entry._defRPr = new TextFormat(true) { FontSize = 9.0, Bold = true, Italic = false, Underline = TextUnderline.None, Strike = TextStrike.None,Kerning = 1200,Baseline = 0 };
			entry._defRPr.Effects._innerArray = null;
			entries[3] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Light1), StyleEntryModifier.None);
			entry._spPr = CreateSpPr();
			entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(Dark1, 0.65, 0.35, 0.75, null, null, null));
			entry._defRPr = new TextFormat(true) { FontSize = 9.0, Bold = true, Kerning = 1200 };
			entry._defRPr.Effects._innerArray = null;
			// entry._bodyPr is created and also kept in body, so the assignments below write
			// straight into the entry's body properties.
			var body =
				entry._bodyPr = new();
			body.Rotation = 0.0;
			body.SpaceFirstLastParagraph = true;
			body.VerticalOverflowValue = TextOverflowType.Clip;
			body.HorizontalOverflowValue = TextOverflowType.Clip;
			body.VerticalText = TextOrientation.Horizontal;
			body.WrapText = true;
			// The left and right insets of 3.84 are twice the top and bottom insets of 1.92.
			body.InsetLeft = 3.84;
			body.InsetTop = 1.92;
			body.InsetRight = 3.84;
			body.InsetBottom = 1.92;
			body.AnchorAlignment = VerticalAlignment.Center;
			body.AnchorCentered = true;
			body.AutoFit = ChartDefaults.Rect;
			entries[4] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			// Entries 5 to 9 and 25 pair a style color made from -1 in the fill or line reference
			// with PhColor in the shape properties.
			entry._fillRef._color = CV.CreateStyleColor(-1);
			entry._spPr = new(false);
			entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(PhColor, null, null, 0.85, null, null, null));

			// Starts with capacity 0 and receives one inner shadow, then becomes the effect list
			// of the shape properties.
			DynamicArray<Effect> effectList =
				new(0);
			InnerShadowEffect effect =
				new()
				{
					Distance = 1.3333333333333333,
					Direction = 270d,
					_e = CV.CreateThemeColor(Light1)
				};
			effectList.Add(effect);
			entry._spPr._effects = effectList;
			// StyleEntry is a reference type, since the local starts as null, so slots 5 and 6
			// hold the very same object. A later change made through either slot shows in the
			// other.
			entries[5] =
				entries[6] =
					entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			entry._lnRef._color = CV.CreateStyleColor(-1);
			// This is the widest line in the table, 31750, with a flat cap. The line color is
			// PhColor with only the fourth argument set.
			ApplyLineProperties(ref entry._spPr, PhColor, null, null, 0.85, 31750d, LC.Flat, null, null, LJ.Round, null, null, null, null, null);
			entries[7] =
				entry;


			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			entry._fillRef._color = CV.CreateStyleColor(-1);
			entry._spPr = CreateSpPr();
			entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(PhColor, null, null, 0.85, null, null, null));
			entries[8] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			entry._lnRef._color = CV.CreateStyleColor(-1);
			ApplyLineProperties(ref entry._spPr, PhColor, null, null, null, 9525d, LC.Flat, null, null, LJ.Round, null, null, null, null, null);
			entries[9] =
				entry;

			// All eight Major-font entries (0, 1, 10, 19, 22, 24, 26, 28) take Dark1 with 0.75 and
			// 0.25 as their color. Every other entry uses the Minor font.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, Dark1, 0.35, 0.65, null, 9525d, null, null, null, null, null, null, null, null, null);
			entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
			entry._defRPr.Effects._innerArray = null;
			entries[10] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, Dark1, 0.65, 0.35, null, 9525d, null, null, null, null, null, null, null, null, null);
			entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(Dark1, 0.5, 0.5, null, null, null, null));
			entries[11] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			// Entries 12 and 17 are built with identical arguments, each a dashed 9525 line.
			ApplyLineProperties(ref entry._spPr, Dark1, 0.35, 0.65, null, 9525d, null, null, null, null, DS.Dash, null, null, null, null);
			entries[12] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, Dark1, 0.65, 0.35, null, 9525d, null, null, null, LJ.Round, null, null, null, null, null);
			entries[13] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			// Combines fresh shape properties with a Light1 fill and a Shape3D object created with
			// its defaults.
			entry._spPr = CreateSpPr();
			entry._spPr._fill = new SolidColorBrush(CV.CreateThemeColor(Light1));
			entry._spPr._shape3D = new();
			entries[14] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			// Entries 15 and 16 differ only in the transform pair, 0.15 and 0.85 against 0.05 and
			// 0.95, and both use 6350, the thinnest width in the table.
			ApplyLineProperties(ref entry._spPr, Dark1, 0.15, 0.85, null, 6350d, LC.Round, LS.Single, PA.Center, LJ.Round, null, null, null, null, null);
			entries[15] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, Dark1, 0.05, 0.95, null, 6350d, LC.Round, LS.Single, PA.Center, LJ.Round, null, null, null, null, null);
			entries[16] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, Dark1, 0.35, 0.65, null, 9525d, null, null, null, null, DS.Dash, null, null, null, null);
			entries[17] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, Dark1, 0.5, 0.5, null, 9525d, null, null, null, null, null, null, null, null, null);
			entries[18] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			entry._spPr = CreateSpPr();
			// Only two transform values are given here, with the third argument left null.
			entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(Light1, 0.95, null, 0.39, null, null, null));
			entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
			entry._defRPr.Effects._innerArray = null;
			entries[19] =
				entry;

			// Slots 20 and 21 share one object that carries only what SetStyleEntry set.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			entries[20] =
				entries[21] =
					entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
			entry._defRPr.Effects._innerArray = null;
			entries[22] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, Dark1, 0.5, 0.5, null, 9525d, null, null, null, LJ.Round, null, null, null, null, null);
			entries[23] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			// This is the only text format sized 18; every other one in this method uses 9.
			entry._defRPr = new TextFormat(true) { FontSize = 18.0, Bold = true, Kerning = 1200, Baseline=0};
			entry._defRPr.Effects._innerArray = null;
			entries[24] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			entry._lnRef._color = CV.CreateStyleColor(-1);
			// Follows the same reference-color pattern as entry 7, but with width 19050 and no
			// line join.
			ApplyLineProperties(ref entry._spPr, PhColor, null, null, null, 19050d, LC.Flat, null, null, null, null, null, null, null, null);
			entries[25] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
			entry._defRPr.Effects._innerArray = null;
			entries[26] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, Dark1, 0.65, 0.35, null, 9525d, null, null, null, null, null, null, null, null, null);
			entry._spPr._fill = new SolidColorBrush(CV.CreateThemeColor(Light1));
			entries[27] =
				entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			entry._spPr = CreateSpPr();
			// Pen.NoPen is set on the fresh shape properties, so this entry states outright that
			// it has no line.
			entry._spPr._lineProperties = Pen.NoPen;
			entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
			entry._defRPr.Effects._innerArray = null;
			entries[28] =
				entry;

			// The last slot, like slots 20 and 21, keeps only the values from SetStyleEntry.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CV.CreateThemeColor(Dark1), StyleEntryModifier.None);
			entries[29] =
				entry;

			// The array is stored by reference, so the style and this local share the same thirty
			// entries.
			r1.styleEntries = entries;
			return r1;
		}
	}
}
