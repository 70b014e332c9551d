/*
 * Converts report style values, given as strings holding the model's enum names, into Open XML
 * values: justification, dash styles, border kinds, vertical alignment and RRGGBB colors. The
 * InitBorder overloads combine these into a border element, scaling its width and adjusting double
 * and 3D styles. GetBorders yields one such element for each side the style defines. Unknown
 * strings fall back to a default, except in GetJustification, which throws.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;
using PresetLineDashValues = DocumentFormat.OpenXml.Drawing.PresetLineDashValues;
using Border = DocumentFormat.OpenXml.Wordprocessing.Border;

namespace GrapeCity.QuaveRen.Core.Export.Word
{
	internal static class DocxTypes
	{
		/// <summary>
		/// Keys mix TextAlign and TextJustify names, so one lookup serves both kinds of value;
		/// General, NotSet, Inter and Auto all become Both.
		/// </summary>
		private static readonly Dictionary<string, JustificationValues> JustificationDictionary	= new Dictionary<string, JustificationValues>
		{
			{TextAlign.General.ToString(),	 JustificationValues.Both},
			{TextAlign.Left.ToString(),	 JustificationValues.Left},
			{TextAlign.Right.ToString(),	 JustificationValues.Right},
			{TextAlign.Center.ToString(),	 JustificationValues.Center},
			{TextAlign.NotSet.ToString(),	 JustificationValues.Both},
			{TextJustify.Inter.ToString(),	 JustificationValues.Both},
			{TextJustify.Auto.ToString(),	 JustificationValues.Both},
			{TextJustify.Distribute.ToString(),  JustificationValues.Distribute}
		};

		/// <summary>
		/// Static, so the cache lasts for the process and is shared by every HexColor call; the
		/// concurrent dictionary allows parallel calls to read and add entries.
		/// </summary>
		private static readonly ConcurrentDictionary<string, string> ColorDictionary = new ConcurrentDictionary<string, string>();
		
		/// <summary>
		/// A key outside the table throws ArgumentException, and a null key makes ContainsKey throw
		/// ArgumentNullException.
		/// </summary>
		public static JustificationValues GetJustification(string justification)
		{
			if (JustificationDictionary.ContainsKey(justification))
				return JustificationDictionary[justification];
			throw new System.ArgumentException($"Value {justification} is not valid for JustificationValues property.");
		}

		/// <summary>
		/// null, Transparent and None give "none", and DashDotDot becomes "longdashdotdot". Any
		/// unlisted style, Double included, gives "solid".
		/// </summary>
		public static string GetDashStyle(string style)
		{
			if (style == null) 
				return "none";

			if (style == BorderStyle.Solid.ToString()) 
				return "solid";
			if (style == BorderStyle.Dashed.ToString())
				return "dash";
			if (style == BorderStyle.Dotted.ToString())
				return "dot";
			if (style == BorderStyle.DashDot.ToString()) 
				return "dashdot";
			if (style == BorderStyle.DashDotDot.ToString())
				return "longdashdotdot";
			if (style == BorderStyle.Transparent.ToString())
				return "none";
			if (style == BorderStyle.None.ToString())
				return "none";
			return "solid";
		}

		/// <summary>
		/// The comparison ignores case, so "none" in any casing gives "0". Null gives "1", because
		/// Compare orders null before any string.
		/// </summary>
		public static string GetOpacity(string style)
		{
			if (string.Compare(style, BorderStyle.None.ToString(), true) != 0)
				return "1";
			return "0";
		}	

		/// <summary>
		/// Null or empty input comes back unchanged. A string that ToColor cannot parse is returned
		/// as given and is not cached, so it is parsed again on every call.
		/// </summary>
		public static string HexColor(string color)
		{
			if (string.IsNullOrEmpty(color))
				return color;

			if (ColorDictionary.TryGetValue(color, out var value))
				return value;
			var paintColor = color.ToColor(System.Drawing.Color.Empty);
			if(paintColor.IsEmpty)
				return color;
			// Alpha is dropped and the hex digits are upper case: R=255, G=128, B=0 becomes
			// "FF8000".
			value = $"{paintColor.R:X2}{paintColor.G:X2}{paintColor.B:X2}";
			ColorDictionary.TryAdd(color, value);
			return value;
		}

		/// <summary>
		/// The '#' goes in front of whatever HexColor returns, including a color string it could
		/// not parse.
		/// </summary>
		public static string SharpHexColor(string color)
		{
			if (string.IsNullOrEmpty(color))
				return color;
			return "#" + HexColor(color);
		}

		/// <summary>
		/// Double, Inset and Outset map to Solid, as does any unlisted style, including None and
		/// null.
		/// </summary>
		public static PresetLineDashValues BorderStyleToPresetLineDashValue(string style)
		{
			if (style == BorderStyle.Solid.ToString())
				return PresetLineDashValues.Solid;
			if (style == BorderStyle.Dotted.ToString())
				return PresetLineDashValues.Dot;
			if (style == BorderStyle.Dashed.ToString())
				return PresetLineDashValues.Dash;
			if (style == BorderStyle.Double.ToString())
				return PresetLineDashValues.Solid;
			if (style == BorderStyle.DashDot.ToString())
				return PresetLineDashValues.DashDot;
			if (style == BorderStyle.DashDotDot.ToString())
				return PresetLineDashValues.SystemDashDotDot;
			if (style == BorderStyle.Inset.ToString())
				return PresetLineDashValues.Solid;
			if (style == BorderStyle.Outset.ToString())
				return PresetLineDashValues.Solid;
			
			return PresetLineDashValues.Solid;
		}

		/// <summary>
		/// Groove and Ridge map to the 3D engrave and emboss kinds. Anything unlisted, including
		/// None, Transparent and null, gives None.
		/// </summary>
		public static BorderValues BorderStyleToBorderValues(string style)
		{
			if (style == BorderStyle.Solid.ToString())
				return BorderValues.Single;
			if (style == BorderStyle.Dotted.ToString())
				return BorderValues.Dotted;
			if (style == BorderStyle.Dashed.ToString())
				return BorderValues.Dashed;
			if (style == BorderStyle.Double.ToString())
				return BorderValues.Double;
			if (style == BorderStyle.DashDot.ToString())
				return BorderValues.DotDash;
			if (style == BorderStyle.DashDotDot.ToString())
				return BorderValues.DotDotDash;
			if (style == BorderStyle.Inset.ToString())
				return BorderValues.Inset;
			if (style == BorderStyle.Outset.ToString())
				return BorderValues.Outset;
			if (style == BorderStyle.Groove.ToString())
				return BorderValues.ThreeDEngrave;
			if (style == BorderStyle.Ridge.ToString())
				return BorderValues.ThreeDEmboss;
			return BorderValues.None;
		}

		public static TableVerticalAlignmentValues GetVerticalAlignment(string verticalAlign)
		{
			if (verticalAlign == VerticalAlignment.Top.ToString())
				return TableVerticalAlignmentValues.Top;
			if (verticalAlign == VerticalAlignment.Middle.ToString())
				return TableVerticalAlignmentValues.Center;
			if (verticalAlign == VerticalAlignment.Bottom.ToString())
				return TableVerticalAlignmentValues.Bottom;

			return TableVerticalAlignmentValues.Top;
		}

		/// <summary>
		/// Size is used as given for the Size attribute, in eighths of a point, and Space is 0. The
		/// Length overloads convert the width to that unit first.
		/// </summary>
		public static BorderType InitBorder<TBorderType>(string borderStyle, string borderColor, int size)
			where TBorderType : BorderType, new()
		{
			var style = BorderStyleToBorderValues(borderStyle);
			if (style == BorderValues.Double)
			{
				// The value is divided by 2.7 and truncated, so 24 gives 8.
				size = (int)(size / 2.7);
			}

			if (style > 0 && style == BorderValues.ThreeDEmboss || style == BorderValues.ThreeDEngrave)
			{
				size -= 16;
				if (size < 0)
				{
					size = 1;
					style = BorderValues.Single;
				}
			}

			TBorderType border = new TBorderType
			{
				Val = style,
				Size = (uint)size,
				Color = HexColor(borderColor),
				Space = 0
			};
			return border;
		}
		
		/// <summary>
		/// The color is formatted with ToString and then passed through HexColor. The width
		/// expression is parsed as a Length and converted to eighths of a point, and Space is left
		/// unset.
		/// </summary>
		public static Border GetDocxBorderFromStyleBorder(PageReportModel.Border border)
		{
			var DocxBorder = new Border();
			DocxBorder.Val = BorderStyleToBorderValues(border.Style);
			DocxBorder.Color = HexColor(border.Color.ToString());
			// The multiply applies before the cast, so points are scaled first: 1.5pt gives 12.
			DocxBorder.Size = (uint)(new Length(border.Width.Expression).ToPoints() * 8);
			return DocxBorder;
		}

		public static BorderType InitBorder<TBorderType>(string borderStyle, string borderColor, Length width)
			where TBorderType : BorderType, new()
		{
			return InitBorder<TBorderType>(borderStyle, borderColor, width, new Length("0pt") );
		}

		public static BorderType InitBorder<TBorderType>(string borderStyle, string borderColor, Length width, Length padding)
            where TBorderType : BorderType, new()
        {
			// Padding becomes whole points, truncated, so 2.9pt gives Space 2.
			uint space = (uint) padding.ToPoints();
			int size = (int)width.ToEighthsOfPoint();
            var style = BorderStyleToBorderValues(borderStyle);
            if (style == BorderValues.Double)
            {
                size = (int)(size / 2.7);
            }
            if (style > 0 && style == BorderValues.ThreeDEmboss || style == BorderValues.ThreeDEngrave)
            {
                size -= 16;
                if (size < 0)
                {
                    size = 1;
                    style = BorderValues.Single;
                }
            }

			string color = HexColor(borderColor);

			// https://support.microsoft.com/en-us/help/2951372/contents-of-documents-that-are-opened-in-word-may-be-displayed-with-b
			if (style == BorderValues.None)
			{
				// Border is visible in Word when color="auto" and sz="0".
				color = "auto";
				size = 0;
			}

            TBorderType border = new TBorderType
            {
                Val = style,
                Size = (uint)size,
                Color = color,
				Space = space
			};
            return border;
        }

		/// <summary>
		/// Yields lazily in the order left, top, right, bottom, skipping sides without a border.
		/// Elements are built during enumeration, so enumerating twice builds new ones.
		/// </summary>
		public static IEnumerable<OpenXmlElement> GetBorders(IStyle style)
		{
			if (style.HasLeftBorder())
			{
				yield return InitBorder<LeftBorder>(style.GetLeftBorderStyle(), style.GetLeftBorderColor(), style.GetLeftBorderWidth());
			}

			if (style.HasTopBorder())
			{
				yield return InitBorder<TopBorder>(style.GetTopBorderStyle(), style.GetTopBorderColor(), style.GetTopBorderWidth());
			}

			if (style.HasRightBorder())
			{
				yield return InitBorder<RightBorder>(style.GetRightBorderStyle(), style.GetRightBorderColor(), style.GetRightBorderWidth());
			}

			if (style.HasBottomBorder())
			{
				yield return InitBorder<BottomBorder>(style.GetBottomBorderStyle(), style.GetBottomBorderColor(), style.GetBottomBorderWidth());
			}
		}

		public static TabStop GetTabStop(IStyle style, Length width)
		{
			return new TabStop()
			{
				Val = TabStopValues.Right,
				Leader = GetTabStopLeaderChar(style),
				Position = int.Parse((width - DocxConstants.TocBorder).ToDocxTwips())
			};
		}

		static TabStopLeaderCharValues GetTabStopLeaderChar(IStyle style)
		{
			// The leader is drawn only when the label expression matches this text exactly and
			// LeadingChar is non-empty. It is always Dot, whatever character LeadingChar holds.
			bool drawLeaderChars = style.LabelExpression == "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber";
			if (string.IsNullOrEmpty(style.LeadingChar)) drawLeaderChars = false;
			return drawLeaderChars ? TabStopLeaderCharValues.Dot : TabStopLeaderCharValues.None;
		}
	}
}
