/*
 * Holds the render state that writers pass around for one OpenXML part: settings, the target part,
 * cancellation, the font resolver and per-context caches. It also holds StyleConverter, which maps
 * report-model style strings (border styles, alignment, colours, tab leaders) to WordprocessingML
 * and DrawingML values. StyleConverter keeps parsed colours in a static cache that every render
 * shares. A Fork for a new part keeps the settings and links but starts empty caches and reset
 * flags.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System;
using System.Collections.Generic;
using System.Threading;
using Border = DocumentFormat.OpenXml.Wordprocessing.Border;
using TabStop = DocumentFormat.OpenXml.Wordprocessing.TabStop;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	using Border = DocumentFormat.OpenXml.Wordprocessing.Border;
	internal sealed class PageContext
	{
		public readonly string CurrentSectionLabel;
		public readonly string BookmarkLink;
		public readonly CancellationToken Cancel;
		/// <summary>
		/// Starts empty for each instance, including each Fork.
		/// </summary>
		public readonly Dictionary<string, string> PicturesCache = new Dictionary<string, string>();
		private readonly IFontNameResolver _fontNameResolver;
		private WordExportSettings _wordSettings;
		private OpenXmlPart _currentPart;
		private readonly string _licenseMessage;
		private readonly IRenderersFactory _renderersFactory;
		/// <summary>
		/// Keyed by the CellProperties value, so lookups depend on its Equals and GetHashCode
		/// overrides below.
		/// </summary>
		private Dictionary<CellProperties, string> _propertiesDictionary;
		public IFontNameResolver FontNameResolver => _fontNameResolver;
		/// <summary>
		/// Mutable flags that the constructor sets to false, so a forked context starts with both
		/// reset.
		/// </summary>
		public bool IsFirstItemRendered;
		public WordExportSettings WordSettings
		{
			get => _wordSettings;
			private set => _wordSettings = value;
		}

		public OpenXmlPart CurrentPart
		{
			get => _currentPart;
			private set => _currentPart = value;
		}

		public string LicenseMessage => _licenseMessage;

		public IRenderersFactory RenderersFactory => _renderersFactory;

		public Dictionary<CellProperties, string> PropertiesDictionary
		{
			get => _propertiesDictionary;
			private set => _propertiesDictionary = value;
		}

		public bool HasTocChild;
        /// <summary>
        /// Value type used as a dictionary key; its nine fields are set only by the constructor.
        /// </summary>
        public struct CellProperties
        {
            public readonly string BgColor;
            public readonly bool? VerticalMerge;
            public readonly int ColumnSpan;
            public readonly GrapeCity.QuaveRen.PageReportModel.Length Width;
            public readonly string VerticalAlign;
            public readonly BorderDescriptor TopBorder;
            public readonly BorderDescriptor BottomBorder;
            public readonly BorderDescriptor LeftBorder;
            public readonly BorderDescriptor RightBorder;
            public CellProperties(string bgColor, bool? verticalMerge, int columnSpan, GrapeCity.QuaveRen.PageReportModel.Length width, string verticalAlign,
                BorderDescriptor topBorder, BorderDescriptor bottomBorder, BorderDescriptor leftBorder, BorderDescriptor rightBorder)
            {
                BgColor = bgColor;
                VerticalMerge = verticalMerge;
                ColumnSpan = columnSpan;
                Width = width;
                VerticalAlign = verticalAlign;
                TopBorder = topBorder;
                BottomBorder = bottomBorder;
                LeftBorder = leftBorder;
                RightBorder = rightBorder;
            }
            /// <summary>
            /// Hashes only the background colour, column span, width and the four border widths.
            /// Keys that differ only in vertical merge, vertical alignment or border colour or
            /// style collide but are still told apart by Equals. XOR also cancels equal widths: top
            /// 8 and bottom 8 contribute 8^8 = 0.
            /// </summary>
            public override int GetHashCode()
            {
                return (BgColor ?? string.Empty).GetHashCode() ^ ColumnSpan ^ Width.GetHashCode()
                    ^ TopBorder.Width ^ BottomBorder.Width ^ LeftBorder.Width ^ RightBorder.Width;
            }
            /// <summary>
            /// Equal only when every field matches, including colour, style and width for all four
            /// borders.
            /// </summary>
            public override bool Equals(object obj)
            {
                CellProperties cellProperties = (CellProperties)obj;
                if (cellProperties.BgColor == BgColor)
                {
                    bool? verticalMerge = cellProperties.VerticalMerge;
                    bool? verticalMerge2 = VerticalMerge;
                    // Comparing HasValue as well keeps a null VerticalMerge distinct from false,
                    // though both give false from GetValueOrDefault.
                    if (verticalMerge.GetValueOrDefault() == verticalMerge2.GetValueOrDefault() && verticalMerge.HasValue == verticalMerge2.HasValue && cellProperties.ColumnSpan
                                       == ColumnSpan && cellProperties.Width == Width && cellProperties.VerticalAlign == VerticalAlign &&
                        cellProperties.TopBorder.Width == TopBorder.Width && cellProperties.TopBorder.BorderColor == TopBorder.BorderColor &&
                        cellProperties.TopBorder.BorderStyle == TopBorder.BorderStyle &&
                        cellProperties.BottomBorder.Width == BottomBorder.Width && cellProperties.BottomBorder.BorderColor == BottomBorder.BorderColor &&
                        cellProperties.BottomBorder.BorderStyle == BottomBorder.BorderStyle &&
                        cellProperties.LeftBorder.Width == LeftBorder.Width && cellProperties.LeftBorder.BorderColor == LeftBorder.BorderColor &&
                        cellProperties.LeftBorder.BorderStyle == LeftBorder.BorderStyle
                        &&
                        cellProperties.RightBorder.Width == RightBorder.Width && cellProperties.RightBorder.BorderColor == RightBorder.BorderColor &&
                        cellProperties.RightBorder.BorderStyle == RightBorder.BorderStyle)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

		public PageContext(WordExportSettings wordSettings, OpenXmlPart currentPart, string licenseMessage, IRenderersFactory renderersFactory, CancellationToken cancel
			, string currentSectionLabel = null, string bookmarkLink = null, IFontNameResolver fontNameResolver = null)
		{
			CurrentPart = currentPart;
			WordSettings = wordSettings;
			_licenseMessage = licenseMessage;
			_renderersFactory = renderersFactory;
			PropertiesDictionary = new Dictionary<CellProperties, string>();
			Cancel = cancel;
			IsFirstItemRendered = false;
			CurrentSectionLabel = currentSectionLabel;
			HasTocChild = false;
			BookmarkLink = bookmarkLink;
			_fontNameResolver = fontNameResolver;
		}

		/// <summary>
		/// Has no section label or bookmark link and never cancels.
		/// </summary>
		public PageContext(WordExportSettings wordSettings, OpenXmlPart currentPart, string licenseMessage, IRenderersFactory renderersFactory = null
			, IFontNameResolver fontNameResolver = null)
			: this(wordSettings, currentPart, licenseMessage, renderersFactory, CancellationToken.None, null, null, fontNameResolver) { }

		/// <summary>
		/// Copies the settings, license message, factory, token, section label, bookmark link and
		/// resolver. The caches and flags start fresh, so nothing cached in one part is seen by
		/// another.
		/// </summary>
		public PageContext Fork(OpenXmlPart currentPart)
		{
			return new PageContext(WordSettings, currentPart, LicenseMessage, RenderersFactory, Cancel, CurrentSectionLabel, BookmarkLink, FontNameResolver);
		}
	}
}

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	using Border = DocumentFormat.OpenXml.Wordprocessing.Border;
	internal static class StyleConverter
	{
		/// <summary>
		/// Keys are TextAlign and TextJustify member names, so the match is case-sensitive, and an
		/// unknown name throws ArgumentException.
		/// </summary>
		public static JustificationValues GetJustification(string justification)
		{
			if (JustificationDictionary.ContainsKey(justification))
			{
				return JustificationDictionary[justification];
			}

			throw new ArgumentException($"Value {justification} is not valid for JustificationValues property.");
		}

		/// <summary>
		/// Case-sensitive. Null, "Transparent" and "None" give "none", "DashDotDot" gives
		/// "longdashdotdot", and any other unknown name falls back to "solid".
		/// </summary>
		public static string GetDashStyle(string style)
		{
			if (style == null)
			{
				return "none";
			}

			if (style == "Solid")
			{
				return "solid";
			}

			if (style == "Dashed")
			{
				return "dash";
			}

			if (style == "Dotted")
			{
				return "dot";
			}

			if (style == "DashDot")
			{
				return "dashdot";
			}

			if (style == "DashDotDot")
			{
				return "longdashdotdot";
			}

			if (style == "Transparent")
			{
				return "none";
			}

			if (style == "None")
			{
				return "none";
			}

			return "solid";
		}

		/// <summary>
		/// Ignores case and returns "0" only for "none"; any other input, null included, returns
		/// "1".
		/// </summary>
		public static string GetOpacity(string style)
		{
			if (string.Compare(style, "none", true) != 0)
			{
				return "1";
			}

			return "0";
		}

		/// <summary>
		/// Gives six uppercase hex digits RRGGBB and drops alpha: a colour with R=255, G=0, B=128
		/// becomes "FF0080". Null or empty input and strings that fail to parse come back unchanged
		/// and are not cached, so they are parsed again on each call.
		/// </summary>
		public static string HexColor(this string color)
		{
			if (string.IsNullOrEmpty(color))
            {
                return color;
            }

            if (ColorDictionary.TryGetValue(color, out var cachedValue))
            {
                return cachedValue;
            }

			var value = GrapeCity.QuaveRen.Rendering.Tools.ColorExtension.ToColor(color, System.Drawing.Color.Empty);
			if (value.IsEmpty)
            {
                return color;
            }

			var result = $"{value.R:X2}{value.G:X2}{value.B:X2}";
			// TryAdd tolerates two threads computing the same colour; the first stored value
			// remains, and both values are the same.
			ColorDictionary.TryAdd(color, result);
			return result;
		}

		/// <summary>
		/// Prefixes "#" even when HexColor returned an unparsed input unchanged.
		/// </summary>
		public static string SharpHexColor(string color)
        {
			if(string.IsNullOrEmpty(color))
				return color;
			return "#" + HexColor(color);
		}

		/// <summary>
		/// "Double", "Inset", "Outset" and any unknown or null style all draw solid, because
		/// DrawingML dashes have no such styles.
		/// </summary>
		public static DocumentFormat.OpenXml.Drawing.PresetLineDashValues BorderStyleToPresetLineDashValue(string style)
		{
			if (style == "Solid")
			{
				return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Solid;
			}

			if (style == "Dotted")
			{
				return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Dot;
			}

			if (style == "Dashed")
			{
				return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Dash;
			}

			if (style == "Double")
			{
				return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Solid;
			}

			if (style == "DashDot")
			{
				return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.DashDot;
			}

			if (style == "DashDotDot")
			{
				return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDashDotDot;
			}

			if (style == "Inset")
			{
				return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Solid;
			}

			if (style == "Outset")
			{
				return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Solid;
			}

			return DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Solid;
		}

		/// <summary>
		/// "Groove" maps to ThreeDEngrave and "Ridge" to ThreeDEmboss. Null or unrecognised names
		/// give None, which draws no border.
		/// </summary>
		public static BorderValues BorderStyleToBorderValues(string style)
		{
			if (style == "Solid")
			{
				return BorderValues.Single;
			}

			if (style == "Dotted")
			{
				return BorderValues.Dotted;
			}

			if (style == "Dashed")
			{
				return BorderValues.Dashed;
			}

			if (style == "Double")
			{
				return BorderValues.Double;
			}

			if (style == "DashDot")
			{
				return BorderValues.DotDash;
			}

			if (style == "DashDotDot")
			{
				return BorderValues.DotDotDash;
			}

			if (style == "Inset")
			{
				return BorderValues.Inset;
			}

			if (style == "Outset")
			{
				return BorderValues.Outset;
			}

			if (style == "Groove")
			{
				return BorderValues.ThreeDEngrave;
			}

			if (style == "Ridge")
			{
				return BorderValues.ThreeDEmboss;
			}

			return BorderValues.None;
		}

		/// <summary>
		/// "Middle" maps to Center; any other value, null included, falls back to Top.
		/// </summary>
		public static TableVerticalAlignmentValues GetVerticalAlignment(this string verticalAlign)
		{
			if (verticalAlign == "Top")
			{
				return TableVerticalAlignmentValues.Top;
			}

			if (verticalAlign == "Middle")
			{
				return TableVerticalAlignmentValues.Center;
			}

			if (verticalAlign == "Bottom")
			{
				return TableVerticalAlignmentValues.Bottom;
			}

			return TableVerticalAlignmentValues.Top;
		}

		/// <summary>
		/// Size is in eighths of a point, matching the second overload's ToEighthsOfPoint. Double
		/// borders are truncated to size / 2.7, so 24 becomes 8. 3D borders lose 16, and if that
		/// goes below zero they become a plain Single of size 1: 12 gives -4, which becomes Single
		/// 1, while 16 stays 3D at 0. Space is always 0.
		/// </summary>
		public static BorderType InitBorder<TBorderType>(string borderStyle, string borderColor, int size) where TBorderType : BorderType, new()
		{
			var borderValue = BorderStyleToBorderValues(borderStyle);

			if (borderValue == BorderValues.Double)
			{
				size = (int)(size / 2.7);
			}

			if (borderValue == BorderValues.ThreeDEngrave || borderValue == BorderValues.ThreeDEmboss)
			{
				size -= 16;

				if (size < 0)
				{
					size = 1;
					borderValue = BorderValues.Single;
				}
			}

			var border = new TBorderType();
			border.Val = borderValue;
			border.Size = (uint)size;
			border.Color = HexColor(borderColor);
			border.Space = 0;

		    return border;
		}

		public static Border GetDocxBorderFromStyleBorder(GrapeCity.QuaveRen.PageReportModel.Border border)
		{
			var result = new Border();
			result.Val = BorderStyleToBorderValues((string)border.Style);
			// Uses the colour's string form, so it goes through the same parsing and cache as the
			// other callers.
			result.Color = HexColor(border.Color.ToString());
			// Points are scaled before the cast, so 1.5pt gives 12.
			result.Size = (uint)(new GrapeCity.QuaveRen.PageReportModel.Length(border.Width.Expression).ToPoints() * 8);
			return result;
		}

		/// <summary>
		/// Passes zero padding, so the resulting Space is 0.
		/// </summary>
		public static BorderType InitBorder<TBorderType>(string borderStyle, string borderColor, GrapeCity.QuaveRen.PageReportModel.Length width)
			where TBorderType : BorderType, new()
		{
			return InitBorder<TBorderType>(borderStyle, borderColor, width, new GrapeCity.QuaveRen.PageReportModel.Length("0pt"));
		}

		/// <summary>
		/// Same Double and 3D size rules as the int overload, but Space comes from the padding in
		/// points, truncated (2.5pt gives 2). A None style also forces the colour to "auto" and the
		/// size to 0.
		/// </summary>
		public static BorderType InitBorder<TBorderType>(string borderStyle, string borderColor, GrapeCity.QuaveRen.PageReportModel.Length width, GrapeCity.QuaveRen.PageReportModel.Length padding)
			where TBorderType : BorderType, new()
		{
			uint space = (uint)padding.ToPoints();
			var size = (int)LengthExtensions.ToEighthsOfPoint(width);
			var borderValue = BorderStyleToBorderValues(borderStyle);

			if (borderValue == BorderValues.Double)
			{
				size = (int)(size / 2.7);
			}

			if (borderValue == BorderValues.ThreeDEngrave || borderValue == BorderValues.ThreeDEmboss)
			{
				size -= 16;

				if (size < 0)
				{
					size = 1;
					borderValue = BorderValues.Single;
				}
			}

			var hexColor = HexColor(borderColor);
			if (borderValue == BorderValues.None)
			{
				// The int overload leaves colour and size untouched for None; only this overload
				// clears them.
				hexColor = "auto";
				size = 0;
			}

			var border = new TBorderType();
			border.Val = borderValue;
			border.Size = (uint)size;
			border.Color = hexColor;
			border.Space = space;
			return border;
		}

		/// <summary>
		/// Yields lazily, in the order left, top, right, bottom, and only for sides the style
		/// reports as present. The style is read only when the sequence is enumerated.
		/// </summary>
		public static IEnumerable<OpenXmlElement> GetBorders(this IStyle style)
		{
            if (style.HasLeftBorder())
                yield return InitBorder<LeftBorder>(style.GetLeftBorderStyle(), style.GetLeftBorderColor(), style.GetLeftBorderWidth());

			if (style.HasTopBorder())
                yield return InitBorder<TopBorder>(style.GetTopBorderStyle(), style.GetTopBorderColor(), style.GetTopBorderWidth());

            if (style.HasRightBorder())
                yield return InitBorder<RightBorder>(style.GetRightBorderStyle(), style.GetRightBorderColor(), style.GetRightBorderWidth());

            if (style.HasBottomBorder())
                yield return InitBorder<BottomBorder>(style.GetBottomBorderStyle(), style.GetBottomBorderColor(), style.GetBottomBorderWidth());
        }

        /// <summary>
        /// Puts a right-aligned tab at the width minus ContentAlignment.TocBorder. int.Parse
        /// expects the twips string to be a whole number.
        /// </summary>
        public static TabStop GetTabStop(IStyle style, GrapeCity.QuaveRen.PageReportModel.Length width)
        {
            return new TabStop()
            {
                Val = TabStopValues.Right,
                Leader = GetTabLeader(style),
                Position = int.Parse(LengthExtensions.ToDocxTwips(width - ContentAlignment.TocBorder))
            };
        }
        /// <summary>
        /// Dots appear only for that exact label expression with a non-empty LeadingChar. The
        /// character itself is not used, so any leading char yields dots.
        /// </summary>
        private static TabStopLeaderCharValues GetTabLeader(IStyle style)
        {
            bool isLeaderVisible = style.LabelExpression == "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber";
            if (string.IsNullOrEmpty(style.LeadingChar)) isLeaderVisible = false;
            if (!isLeaderVisible) return TabStopLeaderCharValues.None;
            return TabStopLeaderCharValues.Dot;
        }
		/// <summary>
		/// Justify, General, Distribute and Auto all map to Both; only DistributeAllLines gives
		/// Distribute.
		/// </summary>
		private static readonly Dictionary<string, JustificationValues> JustificationDictionary = new Dictionary<string, JustificationValues>
        {
            { GrapeCity.QuaveRen.PageReportModel.TextAlign.Right.ToString(), JustificationValues.Right },
            { GrapeCity.QuaveRen.PageReportModel.TextAlign.Left.ToString(), JustificationValues.Left },
            { GrapeCity.QuaveRen.PageReportModel.TextAlign.Center.ToString(), JustificationValues.Center },
            { GrapeCity.QuaveRen.PageReportModel.TextAlign.Justify.ToString(), JustificationValues.Both  },
            { GrapeCity.QuaveRen.PageReportModel.TextAlign.General.ToString(), JustificationValues.Both  },
            { GrapeCity.QuaveRen.PageReportModel.TextJustify.Distribute.ToString(), JustificationValues.Both},
            { GrapeCity.QuaveRen.PageReportModel.TextJustify.Auto.ToString(), JustificationValues.Both},
            { GrapeCity.QuaveRen.PageReportModel.TextJustify.DistributeAllLines.ToString(), JustificationValues.Distribute }
        };

        /// <summary>
        /// Static and concurrent, so every render on any thread shares it, and it gains one entry
        /// per distinct parsable colour string.
        /// </summary>
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> ColorDictionary = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();
	}
}
