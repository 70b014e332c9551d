using System;
using System.Collections.Generic;
using System.Linq;

using GrapeCity.Documents.Excel.AutoIo.Styles;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Turns the records of a StyleTable into the JSON models of a StyleSheetData and back. A record
	/// value goes into the model only when the record holds it, and a model value goes back only
	/// when it is set, so unset values stay unset both ways and keep their record defaults. A null
	/// entry stays null.
	/// </summary>
	internal static class StyleConverters
	{
		/// <summary>
		/// "borderItems": s = line style, c = color index.
		/// </summary>
		public static BorderSideRecord a(ValueKey item)
		{
			if (item == null)
			{
				return null;
			}

			var record = new BorderSideRecord();

			Set(record, BorderSideRecord.StyleProperty, item.Category);
			Set(record, BorderSideRecord.ColorIndexProperty, item.Index);

			return record;
		}

		/// <summary>
		/// "borders": the JSON keys l, r, t, b, v, h, u, d are the left, right, top, bottom,
		/// vertical, horizontal, diagonal-up and diagonal-down border items, which the model holds
		/// under the names Left, Top, Right, Bottom, MinWidth, MinHeight, MaxWidth, MaxHeight.
		/// </summary>
		public static GridMetrics b(BorderRecord record)
		{
			if (record == null)
			{
				return null;
			}

			return new GridMetrics
			{
				Left = Get<int>(record, BorderRecord.LeftProperty),
				Top = Get<int>(record, BorderRecord.RightProperty),
				Right = Get<int>(record, BorderRecord.TopProperty),
				Bottom = Get<int>(record, BorderRecord.BottomProperty),
				MinWidth = Get<int>(record, BorderRecord.VerticalProperty),
				MinHeight = Get<int>(record, BorderRecord.HorizontalProperty),
				MaxWidth = Get<int>(record, BorderRecord.DiagonalUpProperty),
				MaxHeight = Get<int>(record, BorderRecord.DiagonalDownProperty)
			};
		}

		public static ValueKey c(BorderSideRecord record)
		{
			if (record == null)
			{
				return null;
			}

			return new ValueKey
			{
				Category = Get<AutoIo.Styles.BorderLineStyle2>(record, BorderSideRecord.StyleProperty),
				Index = Get<int>(record, BorderSideRecord.ColorIndexProperty)
			};
		}

		public static BorderRecord d(GridMetrics item)
		{
			if (item == null)
			{
				return null;
			}

			var record = new BorderRecord();

			Set(record, BorderRecord.LeftProperty, item.Left);
			Set(record, BorderRecord.RightProperty, item.Top);
			Set(record, BorderRecord.TopProperty, item.Right);
			Set(record, BorderRecord.BottomProperty, item.Bottom);
			Set(record, BorderRecord.VerticalProperty, item.MinWidth);
			Set(record, BorderRecord.HorizontalProperty, item.MinHeight);
			Set(record, BorderRecord.DiagonalUpProperty, item.MaxWidth);
			Set(record, BorderRecord.DiagonalDownProperty, item.MaxHeight);

			return record;
		}

		/// <summary>
		/// "fills": an entry is a number or an encoded object. A number is the color index of a
		/// solid fill. In the object, t holds the pattern type, p and b the foreground and background
		/// color indices of a pattern fill; s holds the stops and l, r, a, c, d the left, right, top,
		/// bottom and degree of a gradient fill.
		/// </summary>
		public static StyleRecordBase e(ValueContainer item)
		{
			if (item == null)
			{
				return null;
			}

			if (item.Value.HasValue)
			{
				return new PatternFillRecord { PatternType = BrushPattern.Solid, ForegroundIndex = item.Value.Value };
			}

			var details = item.Details;

			if (details == null)
			{
				return null;
			}

			if (details.Items != null || details.Minimum.HasValue || details.Maximum.HasValue || details.MajorUnit.HasValue
				|| details.MinorUnit.HasValue || details.CrossValue.HasValue)
			{
				var gradient = new GradientFillRecord();

				if (details.Items != null)
				{
					gradient.Stops = new ChildList<GradientStop3>();

					foreach (var point in details.Items)
					{
						var stop = new GradientStop3();

						Set(stop, GradientStop3.PositionProperty, point.Value);
						Set(stop, GradientStop3.ColorIndexProperty, point.Index);

						gradient.Stops.Add(stop);
					}
				}

				Set(gradient, GradientFillRecord.LeftProperty, details.Minimum);
				Set(gradient, GradientFillRecord.RightProperty, details.Maximum);
				Set(gradient, GradientFillRecord.TopProperty, details.MajorUnit);
				Set(gradient, GradientFillRecord.BottomProperty, details.MinorUnit);
				Set(gradient, GradientFillRecord.DegreeProperty, details.CrossValue);

				return gradient;
			}

			var pattern = new PatternFillRecord();

			Set(pattern, PatternFillRecord.PatternTypeProperty, details.Header?.Decoration);
			Set(pattern, PatternFillRecord.ForegroundIndexProperty, details.Precision);
			Set(pattern, PatternFillRecord.BackgroundIndexProperty, details.Iteration);

			return pattern;
		}

		/// <summary>
		/// Only pattern and gradient fills are stored (see e); any other record throws
		/// NotSupportedException, as StyleTable.GetFill does.
		/// </summary>
		public static ValueContainer f(StyleRecordBase record)
		{
			if (record == null)
			{
				return null;
			}

			var details = new ChartSettings();

			if (record is PatternFillRecord pattern)
			{
				if (pattern.HasValue(PatternFillRecord.PatternTypeProperty))
				{
					details.Header = new AutoIo.Styles.FontSettings { Decoration = pattern.PatternType };
				}

				details.Precision = Get<int>(pattern, PatternFillRecord.ForegroundIndexProperty);
				details.Iteration = Get<int>(pattern, PatternFillRecord.BackgroundIndexProperty);
			}
			else if (record is GradientFillRecord gradient)
			{
				if (gradient.HasValue(GradientFillRecord.StopsProperty))
				{
					details.Items = gradient.Stops.Select(stop => new AutoIo.Styles.DataPoint
					{
						Value = Get<double>(stop, GradientStop3.PositionProperty),
						Index = Get<int>(stop, GradientStop3.ColorIndexProperty)
					}).ToList();
				}

				details.Minimum = Get<double>(gradient, GradientFillRecord.LeftProperty);
				details.Maximum = Get<double>(gradient, GradientFillRecord.RightProperty);
				details.MajorUnit = Get<double>(gradient, GradientFillRecord.TopProperty);
				details.MinorUnit = Get<double>(gradient, GradientFillRecord.BottomProperty);
				details.CrossValue = Get<double>(gradient, GradientFillRecord.DegreeProperty);
			}
			else
			{
				throw new NotSupportedException();
			}

			return new ValueContainer { Details = details };
		}

		/// <summary>
		/// "fonts": f html font, v vertical alignment, d text decoration, c color, t theme font,
		/// i style, b weight, s size, n family; all indices into the style table's lists.
		/// </summary>
		public static FontRecord g(ParagraphSettings item)
		{
			if (item == null)
			{
				return null;
			}

			var record = new FontRecord();

			Set(record, FontRecord.HtmlFontIndexProperty, item.Mode);
			Set(record, FontRecord.VerticalAlignmentProperty, item.Justify);
			Set(record, FontRecord.TextDecorationProperty, item.Format);
			Set(record, FontRecord.ForegroundColorIndexProperty, item.Start);
			Set(record, FontRecord.ThemeFontIndexProperty, item.Stop);
			Set(record, FontRecord.FontStyleIndexProperty, item.Increment);
			Set(record, FontRecord.FontWeightIndexProperty, item.Repeat);
			Set(record, FontRecord.FontSizeIndexProperty, item.Limit);
			Set(record, FontRecord.FontFamilyIndexProperty, item.Anchor);

			return record;
		}

		public static ParagraphSettings h(FontRecord record)
		{
			if (record == null)
			{
				return null;
			}

			return new ParagraphSettings
			{
				Mode = Get<int>(record, FontRecord.HtmlFontIndexProperty),
				Justify = Get<AutoIo.Styles.VerticalAlignment2>(record, FontRecord.VerticalAlignmentProperty),
				Format = Get<AutoIo.Styles.TextDecoration>(record, FontRecord.TextDecorationProperty),
				Start = Get<int>(record, FontRecord.ForegroundColorIndexProperty),
				Stop = Get<int>(record, FontRecord.ThemeFontIndexProperty),
				Increment = Get<int>(record, FontRecord.FontStyleIndexProperty),
				Repeat = Get<int>(record, FontRecord.FontWeightIndexProperty),
				Limit = Get<int>(record, FontRecord.FontSizeIndexProperty),
				Anchor = Get<int>(record, FontRecord.FontFamilyIndexProperty)
			};
		}

		/// <summary>
		/// "htmlFonts": FontKey.Bold carries the italic flag and FontKey.Italic the bold one (see
		/// FontConverter and FontKey.ToFontSpec).
		/// </summary>
		public static HtmlFontStyle i(FontKey item)
		{
			if (item == null)
			{
				return null;
			}

			var font = new HtmlFontStyle { Italic = item.Bold, Bold = item.Italic, Size = item.Size };

			if (item.FontNames != null)
			{
				foreach (var name in item.FontNames)
				{
					font.FontFamily.Add(name);
				}
			}

			return font;
		}

		public static FontKey j(HtmlFontStyle font)
		{
			if (font == null)
			{
				return null;
			}

			return new FontKey
			{
				Bold = font.Italic,
				Italic = font.Bold,
				Size = font.Size,
				FontNames = font.HasValue(HtmlFontStyle.FontFamilyKey) ? font.FontFamily.ToArray() : null
			};
		}

		/// <summary>
		/// "formatStrings": n number type, c the format code (its text form), json the Json index.
		/// </summary>
		public static NumberFormatRecord k(BorderSettings item)
		{
			if (item == null)
			{
				return null;
			}

			var record = new NumberFormatRecord();

			Set(record, NumberFormatRecord.NumberTypeProperty, item.Thickness);

			if (item.Border != null)
			{
				record.FormatCode = item.Border.Key;
			}

			Set(record, NumberFormatRecord.JsonProperty, item.Color);

			return record;
		}

		public static BorderSettings l(NumberFormatRecord record)
		{
			if (record == null)
			{
				return null;
			}

			return new BorderSettings
			{
				Thickness = Get<int>(record, NumberFormatRecord.NumberTypeProperty),
				Border = record.HasValue(NumberFormatRecord.FormatCodeProperty) ? new AutoIo.WorksheetStyles.StyleEntry { Key = record.FormatCode } : null,
				Color = Get<int>(record, NumberFormatRecord.JsonProperty)
			};
		}

		/// <summary>
		/// "sharedObjects": a cell type is an object (Source); a button or drop-down list and a
		/// decoration or mask are an encoded array or object (Scale). Lists come back wrapped in a
		/// ReadOnlyValueList, as StyleTable.AddStyle stores them.
		/// </summary>
		public static object m(ReferencePair item)
		{
			if (item == null)
			{
				return null;
			}

			if (item.Source != null)
			{
				return item.Source;
			}

			if (item.Scale?.Entries != null)
			{
				return new ReadOnlyValueList<CombinedStyle>(item.Scale.Entries);
			}

			return item.Scale?.Extended;
		}

		public static ReferencePair n(object value)
		{
			switch (value)
			{
				case null:
					return null;
				case ColumnSpec cellType:
					return new ReferencePair { Source = cellType };
				case IReadOnlyList<CombinedStyle> list:
					return new ReferencePair { Scale = new StyleGroup2 { Entries = list } };
				case ExtendedStyle style:
					return new ReferencePair { Scale = new StyleGroup2 { Extended = style } };
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// "cellXfs", "originCellXfs", "cellStyleXfs": one JSON key a record value. c fill, f font,
		/// a alignment, pf partial font, h/v alignments, b border; l locked, w word wrap, se show
		/// ellipsis, st show tip, s shrink to fit, ts tab stop, q quote prefix, va vertical text,
		/// y z r e u g the six apply flags; i text indent, im ime mode, o opacity, bl background
		/// image layout, x text orientation, bi background image, n style name, k watermark,
		/// p cell padding, tb text baseline, lo label options, ct cell type, cb cell buttons,
		/// dd drop-downs, j number format, t sheet, dc decoration, ma mask, d xf, hi hidden.
		/// </summary>
		public static CellFormatRecord o(StyleOptions3 item)
		{
			if (item == null)
			{
				return null;
			}

			var record = new CellFormatRecord();

			Set(record, CellFormatRecord.FillIdProperty, item.Indent);
			Set(record, CellFormatRecord.FontIdProperty, item.Rotation);
			Set(record, CellFormatRecord.AlignmentIdProperty, item.Extent);
			Set(record, CellFormatRecord.PartialFontIdProperty, item.Columns);
			Set(record, CellFormatRecord.HalignProperty, item.Pattern);
			Set(record, CellFormatRecord.ValignProperty, item.HorizontalAlignment);
			Set(record, CellFormatRecord.BorderIdProperty, item.Padding);
			Set(record, CellFormatRecord.LockedProperty, item.Bold);
			Set(record, CellFormatRecord.WordWrapProperty, item.Italic);
			Set(record, CellFormatRecord.ShowEllipsisProperty, item.Strikethrough);
			Set(record, CellFormatRecord.ShowTipProperty, item.Underlined);
			Set(record, CellFormatRecord.ShrinkToFitProperty, item.WrapText);
			Set(record, CellFormatRecord.TabStopProperty, item.ShrinkToFit);
			Set(record, CellFormatRecord.QuotePrefixProperty, item.Locked);
			Set(record, CellFormatRecord.IsVerticalTextProperty, item.Hidden);
			Set(record, CellFormatRecord.ApplyFontProperty, item.Merged);
			Set(record, CellFormatRecord.ApplyFillProperty, item.Visible);
			Set(record, CellFormatRecord.ApplyAlignmentProperty, item.Outline);
			Set(record, CellFormatRecord.ApplyBorderProperty, item.Protect);
			Set(record, CellFormatRecord.ApplyProtectionProperty, item.Gradient);
			Set(record, CellFormatRecord.ApplyNumberFormatProperty, item.Hyperlink);
			Set(record, CellFormatRecord.TextIndentProperty, item.Level);
			Set(record, CellFormatRecord.ImeModeProperty, item.Order);
			Set(record, CellFormatRecord.OpacityProperty, item.Weight);
			Set(record, CellFormatRecord.BackgroundImageLayoutProperty, item.Count);
			Set(record, CellFormatRecord.TextOrientationProperty, item.Scale);
			Set(record, CellFormatRecord.BackgroundImageProperty, item.Start);
			Set(record, CellFormatRecord.StyleNameProperty, item.Gap);
			Set(record, CellFormatRecord.WatermarkProperty, item.Step);
			Set(record, CellFormatRecord.CellPaddingProperty, item.Offset);
			Set(record, CellFormatRecord.TextBaselineProperty, item.Top);
			Set(record, CellFormatRecord.LabelOptionsProperty, item.Bottom);
			Set(record, CellFormatRecord.CellTypeProperty, item.Left);
			Set(record, CellFormatRecord.CellButtonsProperty, item.Right);
			Set(record, CellFormatRecord.DropDownsProperty, item.Width);
			Set(record, CellFormatRecord.NumberFormatIdProperty, item.Height);
			Set(record, CellFormatRecord.SheetIdProperty, item.Depth);
			Set(record, CellFormatRecord.DecorationProperty, item.Margin);
			Set(record, CellFormatRecord.MaskProperty, item.Spacing);
			Set(record, CellFormatRecord.XfIdProperty, item.End);
			Set(record, CellFormatRecord.HiddenProperty, item.Enabled);

			return record;
		}

		public static StyleOptions3 p(CellFormatRecord record)
		{
			if (record == null)
			{
				return null;
			}

			return new StyleOptions3
			{
				Indent = Get<int>(record, CellFormatRecord.FillIdProperty),
				Rotation = Get<int>(record, CellFormatRecord.FontIdProperty),
				Extent = Get<int>(record, CellFormatRecord.AlignmentIdProperty),
				Columns = Get<int>(record, CellFormatRecord.PartialFontIdProperty),
				Pattern = Get<AutoIo.Styles.HorizontalAlignment2>(record, CellFormatRecord.HalignProperty),
				HorizontalAlignment = Get<AutoIo.Styles.VerticalAlignment2>(record, CellFormatRecord.ValignProperty),
				Padding = Get<int>(record, CellFormatRecord.BorderIdProperty),
				Bold = Get<bool>(record, CellFormatRecord.LockedProperty),
				Italic = Get<bool>(record, CellFormatRecord.WordWrapProperty),
				Strikethrough = Get<bool>(record, CellFormatRecord.ShowEllipsisProperty),
				Underlined = Get<bool>(record, CellFormatRecord.ShowTipProperty),
				WrapText = Get<bool>(record, CellFormatRecord.ShrinkToFitProperty),
				ShrinkToFit = Get<bool>(record, CellFormatRecord.TabStopProperty),
				Locked = Get<bool>(record, CellFormatRecord.QuotePrefixProperty),
				Hidden = Get<bool>(record, CellFormatRecord.IsVerticalTextProperty),
				Merged = Get<bool>(record, CellFormatRecord.ApplyFontProperty),
				Visible = Get<bool>(record, CellFormatRecord.ApplyFillProperty),
				Outline = Get<bool>(record, CellFormatRecord.ApplyAlignmentProperty),
				Protect = Get<bool>(record, CellFormatRecord.ApplyBorderProperty),
				Gradient = Get<bool>(record, CellFormatRecord.ApplyProtectionProperty),
				Hyperlink = Get<bool>(record, CellFormatRecord.ApplyNumberFormatProperty),
				Level = Get<int>(record, CellFormatRecord.TextIndentProperty),
				Order = Get<int>(record, CellFormatRecord.ImeModeProperty),
				Weight = Get<double>(record, CellFormatRecord.OpacityProperty),
				Count = Get<int>(record, CellFormatRecord.BackgroundImageLayoutProperty),
				Scale = Get<double>(record, CellFormatRecord.TextOrientationProperty),
				Start = Get<int>(record, CellFormatRecord.BackgroundImageProperty),
				Gap = Get<int>(record, CellFormatRecord.StyleNameProperty),
				Step = Get<int>(record, CellFormatRecord.WatermarkProperty),
				Offset = Get<int>(record, CellFormatRecord.CellPaddingProperty),
				Top = Get<int>(record, CellFormatRecord.TextBaselineProperty),
				Bottom = Get<int>(record, CellFormatRecord.LabelOptionsProperty),
				Left = Get<int>(record, CellFormatRecord.CellTypeProperty),
				Right = Get<int>(record, CellFormatRecord.CellButtonsProperty),
				Width = Get<int>(record, CellFormatRecord.DropDownsProperty),
				Height = Get<int>(record, CellFormatRecord.NumberFormatIdProperty),
				Depth = Get<int>(record, CellFormatRecord.SheetIdProperty),
				Margin = Get<int>(record, CellFormatRecord.DecorationProperty),
				Spacing = Get<int>(record, CellFormatRecord.MaskProperty),
				End = Get<int>(record, CellFormatRecord.XfIdProperty),
				Enabled = Get<bool>(record, CellFormatRecord.HiddenProperty)
			};
		}

		private static T? Get<T>(PropertyBag record, PropertyKey key) where T : struct
		{
			return record.HasValue(key) ? record.GetTypedValue<T>(key) : (T?)null;
		}

		private static void Set<T>(PropertyBag record, PropertyKey key, T? value) where T : struct
		{
			if (value.HasValue)
			{
				record.SetValue(key, value.Value);
			}
		}
	}
}
