/*
 * Maps report definitions between two object models in both directions. One is the page report
 * model (ROM), whose absent values are replaced by defaults. The other is the JSON design model
 * (ROJ), whose members may be null. Item, data region, grouping and action converters call the
 * smaller filter, page break, parameter and drillthrough helpers. ROM→ROJ copies values as they
 * are, while ROJ→ROM fills every null with an empty expression, an empty string, false, zero or a
 * DefaultValues3 member. Two static dictionaries map designer type names to ROM types. Report
 * style and palette data travel inside a Custom element's inner XML, which is read with a regex
 * and extended by appending text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

using ExpressionExtensions = GrapeCity.Enterprise.Data.Expressions.ExpressionExtensions;
using System.Text.RegularExpressions;


namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// This class contains methods (1) for converting a ROM model to a corresponding ROJ and (2) the converse.
	/// </summary>
	static class ReportConverter2
	{
		/// <summary>
		/// Converts a ROM <see cref="GrapeCity.QuaveRen.PageReportModel.ReportItem"/> to a ROJ (<see cref="GrapeCity.QuaveRen.Rdl.Json.Design.ReportItem"/>).
		/// </summary>
		public static void ConvertReportItem(GrapeCity.QuaveRen.Rdl.Json.Design.ReportItem target, GrapeCity.QuaveRen.PageReportModel.ReportItem source)
		{
			// Every value is copied as it is, so nulls in the ROM item stay null in the ROJ item.
			// The ROJ side has no Custom member, so the report style is pulled out of the Custom
			// XML instead.
			target.Name = source.Name;
			target.ZIndex = source.ZIndex;
			target.Style = source.Style;
			target.Visibility = source.Visibility;
			target.Label = source.Label;
			target.Bookmark = source.Bookmark;
			target.ToolTip = source.ToolTip;
			target.LayerName = source.LayerName;
			target.KeepTogether = source.KeepTogether;
			target.DataElementName = source.DataElementName;
			target.DataElementOutput = source.DataElementOutput;
			target.Left = source.Left;
			target.Top = source.Top;
			target.Width = source.Width;
			target.Height = source.Height;
			// ConvertAction returns null for a null action, so a ROJ item with no action gets a
			// null Action here.
			target.Action = ConvertAction(source.Action);
			target.ReportStyle = GetReportStyle(source.Custom);
		}

		/// <summary>
		/// Converts a ROJ <see cref="GrapeCity.QuaveRen.Rdl.Json.Design.ReportItem"/> to a ROM <see cref="GrapeCity.QuaveRen.PageReportModel.ReportItem"/>.
		/// </summary>
		/// <param name="target"></param>
		/// <param name="source"></param>
		public static void ConvertReportItem(GrapeCity.QuaveRen.PageReportModel.ReportItem target, GrapeCity.QuaveRen.Rdl.Json.Design.ReportItem source)
		{
			target.Name = source.Name;
			// Each null ROJ member gets a ROM default: an empty expression, an empty string, zero,
			// false, the "default" layer, or a DefaultValues3 member.
			target.ZIndex = source.ZIndex ?? 0;
			target.Style = source.Style ?? new GrapeCity.QuaveRen.PageReportModel.Style();
			target.Visibility = source.Visibility ?? new GrapeCity.QuaveRen.PageReportModel.Visibility();
			target.Label = source.Label ?? ExpressionInfo.EmptyString;
			target.Bookmark = source.Bookmark ?? ExpressionInfo.EmptyString;
			target.ToolTip = source.ToolTip ?? ExpressionInfo.EmptyString;
			target.LayerName = source.LayerName ?? "default";
			target.KeepTogether = source.KeepTogether ?? false;
			target.DataElementName = source.DataElementName ?? string.Empty;
			target.DataElementOutput = source.DataElementOutput ?? DefaultValues3.DataElementOutput;
			target.Left = source.Left ?? Length.Zero;
			target.Top = source.Top ?? Length.Zero;
			// Width and Height are the only geometry members assigned without a fallback, unlike
			// Left and Top just above.
			target.Width = source.Width;
			target.Height = source.Height;
			// The ROJ→ROM ConvertAction never returns null; for a missing action it returns an
			// empty Action.
			target.Action = ConvertAction(source.Action);
			// Reads target.Custom after the other members are set, and replaces it with a new
			// Custom that has the style block appended. When source.ReportStyle is null, the
			// current Custom is kept unchanged.
			target.Custom = SetReportStyle(target.Custom, source.ReportStyle);
		}

		/// <summary>
		/// Converts a ROM <see cref="GrapeCity.QuaveRen.PageReportModel.DataRegion"/> to a ROJ (<see cref="GrapeCity.QuaveRen.Rdl.Json.Design.DataRegion"/>).
		/// </summary>
		public static void ConvertDataRegion(GrapeCity.QuaveRen.Rdl.Json.Design.DataRegion target, GrapeCity.QuaveRen.PageReportModel.DataRegion source)
		{
			target.DataSetName = source.DataSetName;
			target.DataSetParameters = source.DataSetParameters;
			// The two ROM flags are folded into one BreakLocation. For example, AtStart true and
			// AtEnd false gives Start.
			target.PageBreak = ConvertPageBreak(source.PageBreakAtStart, source.PageBreakAtEnd);
			target.NewSection = source.NewSection;
			// ConvertFilters indexes filters.Count straight away, so the ROM Filters collection
			// must be non-null here.
			target.Filters = ConvertFilters(source.Filters);
			target.NoRowsMessage = source.NoRows;
			target.PageName = source.PageName;
		}

		/// <summary>
		/// Converts a ROJ <see cref="GrapeCity.QuaveRen.Rdl.Json.Design.DataRegion"/> to a ROM <see cref="GrapeCity.QuaveRen.PageReportModel.DataRegion"/>.
		/// </summary>
		public static void ConvertDataRegion(GrapeCity.QuaveRen.PageReportModel.DataRegion target, GrapeCity.QuaveRen.Rdl.Json.Design.DataRegion source)
		{
			target.DataSetName = source.DataSetName ?? string.Empty;
			// AddRange appends to whatever the target collection already holds, so converting into
			// the same target twice duplicates the parameters.
			target.DataSetParameters.AddRange(source.DataSetParameters ?? Enumerable.Empty<GrapeCity.QuaveRen.PageReportModel.Parameter>());
			// The ROJ break location is split back into the two flags. A missing value falls back
			// to DefaultValues3.PageBreak before the split.
			var pageBreak = ConvertPageBreak(source.PageBreak ?? DefaultValues3.PageBreak);
			target.PageBreakAtStart = pageBreak.AtStart;
			target.PageBreakAtEnd = pageBreak.AtEnd;
			target.NewSection = source.NewSection ?? false;
			// Appends, like the parameters above. An absent filter list is treated as an empty
			// array, so nothing is added.
			target.Filters.AddRange(ConvertFilters(source.Filters ?? new GrapeCity.QuaveRen.Rdl.Json.Design.Filter[0]));
			target.NoRows = source.NoRowsMessage ?? ExpressionInfo.EmptyString;
			target.PageName = source.PageName ?? ExpressionInfo.EmptyString;
		}

		/// <summary>
		/// Converts a ROM.Filter expression type to a ROJ.Filter.
		/// </summary>
		/// <param name="filters"></param>
		/// <returns></returns>
		public static GrapeCity.QuaveRen.Rdl.Json.Design.Filter[] ConvertFilters(IList<GrapeCity.QuaveRen.PageReportModel.Filter> filters)
		{
			// The output array has one slot per input filter, in the same order. An empty list
			// gives an empty array.
			var filtersRoj = new GrapeCity.QuaveRen.Rdl.Json.Design.Filter[filters.Count];

			for (var i = 0; i < filtersRoj.Length; ++i)
			{
				var filter = filters[i];
				// Every ROJ filter gets the literal Type "filter". Expression, operator and values
				// are copied by reference without defaults.
				filtersRoj[i] = new GrapeCity.QuaveRen.Rdl.Json.Design.Filter
				{
					Type = "filter",
					FilterExpression = filter.FilterExpression,
					FilterValues = filter.FilterValues,
					Operator =filter.Operator
				};
			}
			return filtersRoj;
		}
		/// <summary>
		/// Converts a ROJ Filter Expression to a ROM.Filter.
		/// </summary>
		/// <param name="filters"></param>
		/// <returns></returns>
		public static GrapeCity.QuaveRen.PageReportModel.Filter[] ConvertFilters(GrapeCity.QuaveRen.Rdl.Json.Design.Filter[] filters)
		{
			// The output has the same length and order as the input. Each null member is replaced
			// with an empty expression or the default operator.
			var filtersRom = new GrapeCity.QuaveRen.PageReportModel.Filter[filters.Length];

			for (var i = 0; i < filtersRom.Length; ++i)
			{
				var filter = filters[i];
				filtersRom[i] = new GrapeCity.QuaveRen.PageReportModel.Filter
				{
					FilterExpression = filter.FilterExpression ?? ExpressionInfo.EmptyString,
					Operator = filter.Operator ?? DefaultValues3.Operator,
				};
				// The values go into the FilterValues collection that the new ROM filter already
				// holds, not assigned as a new collection. A null ROJ list adds nothing.
				filtersRom[i].FilterValues.AddRange(filter.FilterValues ?? new ExpressionInfoCollection());
			}

			return filtersRom;
		}

		/// <summary>
		/// BreakLocation specifies location(s). The location may be the start and the end of the current data region.
		/// Converts BreakLocation enum value to a PageBreakLocation struct in ROJ
		/// </summary>
		public struct PageBreakLocation
		{
			/// <summary>
			/// Gets or sets the value of "pageBreakAtStart".
			/// </summary>
			public bool AtStart { get; set; }

			/// <summary>
			/// Gets or sets the value of "pageBreakAtEnd".
			/// </summary>
			public bool AtEnd { get; set; }
		}

		/// <summary>
		/// Converts BreakLocation enum value to a PageBreakLocation in ROJ
		/// </summary>
		public static PageBreakLocation ConvertPageBreak(GrapeCity.QuaveRen.PageReportModel.BreakLocation breakLocation)
		{
			// A new struct starts with both flags false. That is why the default branch returns no
			// breaks.
			var @break = new PageBreakLocation();

			// Only the three named locations set a flag. None, and any other value such as
			// Between, fall to default and yield false/false, so Between cannot be told apart from
			// None here.
			switch (breakLocation)
			{
				case GrapeCity.QuaveRen.PageReportModel.BreakLocation.StartAndEnd:
					@break.AtStart = true;
					@break.AtEnd = true;
					break;
				case GrapeCity.QuaveRen.PageReportModel.BreakLocation.Start:
					@break.AtStart = true;
					@break.AtEnd = false;
					break;
				case GrapeCity.QuaveRen.PageReportModel.BreakLocation.End:
					@break.AtStart = false;
					@break.AtEnd = true;
					break;
				default:
					@break.AtStart = false;
					@break.AtEnd = false;
					break;
			}

			return @break;
		}

		/// <summary>
		/// Converts the "page break at start" and "page break at end" flags to a BreakLocation enum value.
		/// </summary>
		public static GrapeCity.QuaveRen.PageReportModel.BreakLocation ConvertPageBreak(bool pageBreakAtStart, bool pageBreakAtEnd)
		{
			// This is the inverse of the method above for the four flag combinations. For example,
			// (true, true) → StartAndEnd and (false, false) → None. This method never returns
			// Between.
			if (pageBreakAtStart && pageBreakAtEnd)
			{
				return GrapeCity.QuaveRen.PageReportModel.BreakLocation.StartAndEnd;
			}
			if (pageBreakAtStart && !pageBreakAtEnd)
			{
				return GrapeCity.QuaveRen.PageReportModel.BreakLocation.Start;
			}
			if (!pageBreakAtStart && pageBreakAtEnd)
			{
				return GrapeCity.QuaveRen.PageReportModel.BreakLocation.End;
			}
			return GrapeCity.QuaveRen.PageReportModel.BreakLocation.None;
		}

		/// <summary>
		/// Convert ROM SortBy collection to ROJ SortExpressions
		/// </summary>
		/// <param name="sorting"></param>
		/// <returns></returns>
		public static GrapeCity.QuaveRen.Rdl.Json.Design.SortExpression[] ConvertSorting(SortByCollection sorting)
		{
			// A null collection is treated as empty, so the result is never null. Direction and
			// expression are copied one to one in the original order.
			return ((IEnumerable<SortBy>)sorting ?? Enumerable.Empty<SortBy>()).Select(s => new GrapeCity.QuaveRen.Rdl.Json.Design.SortExpression { Direction = s.Direction, Value = s.SortExpression }).ToArray();
		}

		/// <summary>
		/// Convert ROJ sortExpressions to ROM SortBy items
		/// </summary>
		/// <param name="sorting"></param>
		/// <returns></returns>
		public static IEnumerable<SortBy> ConvertSorting(IEnumerable<GrapeCity.QuaveRen.Rdl.Json.Design.SortExpression> sorting)
		{
			// ToArray materializes the result, so the SortBy objects are created once, here, and
			// not again on each enumeration. A null input gives an empty array.
			return (sorting ?? Enumerable.Empty<GrapeCity.QuaveRen.Rdl.Json.Design.SortExpression>()).Select(s => new SortBy
			{
				Direction = s.Direction ?? DefaultValues3.SortByDirection,
				SortExpression = s.Value ?? ExpressionInfo.EmptyString
			}).ToArray();
		}

		/// <summary>
		/// Converts a ROM <see cref="GrapeCity.QuaveRen.PageReportModel.Grouping"/> to a ROJ <see cref="GrapeCity.QuaveRen.Rdl.Json.Design.Group"/>.
		/// </summary>
		/// <param name="grouping"></param>
		/// <returns></returns>
		public static GrapeCity.QuaveRen.Rdl.Json.Design.Group ConvertGrouping(GrapeCity.QuaveRen.PageReportModel.Grouping grouping)
		{
			// A missing grouping stays missing in the ROJ model rather than becoming an empty
			// Group.
			if (grouping == null)
			{
				return null;
			}

			// The location comes from the PageBreak object when there is one, otherwise from the
			// DefaultValues3 default.
			var pageBreak = grouping.PageBreak?.BreakLocation ?? DefaultValues3.PageBreak;
			var pageBreakLocation = ConvertPageBreak(pageBreak);

			// The ROM grouping holds break information in two places: the PageBreak object and the
			// separate start and end flags.
			return new GrapeCity.QuaveRen.Rdl.Json.Design.Group
			{
				Name = grouping.Name,
				DocumentMapLabel = grouping.Label,
				GroupExpressions = grouping.GroupExpressions?.ToArray() ?? Enumerable.Empty<ExpressionInfo>().ToArray(),
				Filters = ConvertFilters(grouping.Filters),
				PageBreak = pageBreak == GrapeCity.QuaveRen.PageReportModel.BreakLocation.Between ? pageBreak : ConvertPageBreak(grouping.PageBreakAtStart || pageBreakLocation.AtStart, grouping.PageBreakAtEnd || pageBreakLocation.AtEnd),
				PageBreakDisabled = grouping.PageBreak?.Disabled ?? DefaultValues3.PageBreakDisabled,
				DataElementName = grouping.DataElementName,
				DataCollectionName = grouping.DataCollectionName,
				DataElementOutput = grouping.DataElementOutput,
				ParentGroup = grouping.Parent,
				PrintFooterAtBottom = grouping.PrintFooterAtBottom,
				NewSection = grouping.NewSection
			};
		}

		/// <summary>
		/// Converts a ROJ <see cref="GrapeCity.QuaveRen.Rdl.Json.Design.Group"/> to a ROM <see cref="GrapeCity.QuaveRen.PageReportModel.Grouping"/>.
		/// </summary>
		/// <param name="grouping"></param>
		/// <returns></returns>
		public static GrapeCity.QuaveRen.PageReportModel.Grouping ConvertGrouping(GrapeCity.QuaveRen.Rdl.Json.Design.Group grouping)
		{
			if (grouping == null)
			{
				return null;
			}

			// The flags are derived from the same location that is stored in PageBreak below, so
			// the ROM object and its flags agree. For Between, the derived flags are both false.
			var pageBreak = ConvertPageBreak(grouping.PageBreak ?? DefaultValues3.PageBreak);

			var result = new GrapeCity.QuaveRen.PageReportModel.Grouping
			{
				Name = grouping.Name,
				Label = grouping.DocumentMapLabel ?? ExpressionInfo.EmptyString,
				DataElementName = grouping.DataElementName ?? string.Empty,
				DataCollectionName = grouping.DataCollectionName ?? string.Empty,
				DataElementOutput = grouping.DataElementOutput ?? DefaultValues3.GroupingDataElementOutput,
				Parent = grouping.ParentGroup ?? ExpressionInfo.EmptyString,
				PageBreak = new GrapeCity.QuaveRen.PageReportModel.PageBreak
				{
					BreakLocation = grouping.PageBreak ?? DefaultValues3.PageBreak,
					Disabled = grouping.PageBreakDisabled ?? DefaultValues3.PageBreakDisabled,
				},
				PageBreakAtStart = pageBreak.AtStart,
				PageBreakAtEnd = pageBreak.AtEnd,
				PrintFooterAtBottom = grouping.PrintFooterAtBottom ?? false,
				NewSection = grouping.NewSection ?? false
			};
			// GroupExpressions and Filters are appended to the collections the new Grouping
			// already owns. Null ROJ arrays contribute nothing.
			result.GroupExpressions.AddRange(grouping.GroupExpressions ?? Enumerable.Empty<ExpressionInfo>());
			result.Filters.AddRange(ConvertFilters(grouping.Filters ?? new GrapeCity.QuaveRen.Rdl.Json.Design.Filter[0]));
			return result;
		}

		/// <summary>
		/// Converts a ROM <see cref="GrapeCity.QuaveRen.PageReportModel.Parameter"/> collection to a ROJ <see cref="GrapeCity.QuaveRen.Rdl.Json.Design.Parameter"/> collection.
		/// </summary>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public static GrapeCity.QuaveRen.Rdl.Json.Design.Parameter[] ConvertParameter(IEnumerable<GrapeCity.QuaveRen.PageReportModel.Parameter> parameters)
		{
			// A null input becomes an empty array, so the ROJ side gets an empty list rather than
			// null.
			if (parameters == null)
			{
				return new GrapeCity.QuaveRen.Rdl.Json.Design.Parameter[0];
			}
			// Each ROJ parameter is tagged with the literal Type "parameter". Name, value and omit
			// flag are copied without defaults.
			return parameters.Select(parameter => new GrapeCity.QuaveRen.Rdl.Json.Design.Parameter
			{
				ParameterName = parameter.Name,
				Value = parameter.Value,
				Omit = parameter.Omit,
				Type = "parameter"
			}).ToArray();
		}

		/// <summary>
		/// Converts a ROJ <see cref="GrapeCity.QuaveRen.Rdl.Json.Design.Parameter"/> collection to a ROM <see cref="GrapeCity.QuaveRen.PageReportModel.Parameter"/> collection.
		/// </summary>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public static IEnumerable<GrapeCity.QuaveRen.PageReportModel.Parameter> ConvertParameter(GrapeCity.QuaveRen.Rdl.Json.Design.Parameter[] parameters)
		{
			// Unlike the ROM→ROJ overload, a null array gives null here, not an empty sequence.
			if (parameters == null)
			{
				return null;
			}
			// The sequence is not materialized. Each enumeration runs the Select again and creates
			// new Parameter objects, with an empty value or DefaultValues3.Omit filling nulls.
			return parameters.Select(parameter => new GrapeCity.QuaveRen.PageReportModel.Parameter
			{
				Name = parameter.ParameterName,
				Value = parameter.Value ?? ExpressionInfo.EmptyString,
				Omit = parameter.Omit ?? DefaultValues3.Omit
			});
		}

		/// <summary>
		/// Converts a ROM <see cref="GrapeCity.QuaveRen.PageReportModel.Drillthrough"/> to a ROJ <see cref="GrapeCity.QuaveRen.Rdl.Json.Design.Drillthrough"/>.
		/// </summary>
		/// <param name="drillthrough"></param>
		/// <returns></returns>
		public static GrapeCity.QuaveRen.Rdl.Json.Design.Drillthrough ConvertDrillthrough(GrapeCity.QuaveRen.PageReportModel.Drillthrough drillthrough)
		{
			// A drillthrough whose ReportName expression is null or empty counts as absent. It
			// produces null, so its parameters are dropped.
			if (drillthrough == null || ExpressionExtensions.IsNullOrEmpty(drillthrough.ReportName))
			{
				return null;
			}
			return new GrapeCity.QuaveRen.Rdl.Json.Design.Drillthrough
			{
				ReportName = drillthrough.ReportName,
				Parameters = ConvertParameter((IEnumerable<GrapeCity.QuaveRen.PageReportModel.Parameter>)drillthrough.Parameters)
			};
		}

		/// <summary>
		/// Converts a ROJ <see cref="GrapeCity.QuaveRen.Rdl.Json.Design.Drillthrough"/> to a ROM <see cref="GrapeCity.QuaveRen.PageReportModel.Drillthrough"/>.
		/// </summary>
		/// <param name="drillthrough"></param>
		/// <returns></returns>
		public static GrapeCity.QuaveRen.PageReportModel.Drillthrough ConvertDrillthrough(GrapeCity.QuaveRen.Rdl.Json.Design.Drillthrough drillthrough)
		{
			if (drillthrough == null)
			{
				// A missing ROJ drillthrough becomes an empty ROM drillthrough, not null.
				// ConvertAction below depends on this when it reads the result's members.
				return new GrapeCity.QuaveRen.PageReportModel.Drillthrough();
			}
			var result = new GrapeCity.QuaveRen.PageReportModel.Drillthrough
			{
				ReportName = drillthrough.ReportName ?? ExpressionInfo.EmptyString
			};
			// The lazily produced parameters are enumerated once here and appended to the new
			// drillthrough's collection.
			result.Parameters.AddRange(ConvertParameter(drillthrough.Parameters));
			return result;
		}

		/// <summary>
		/// Converts a ROM <see cref="GrapeCity.QuaveRen.PageReportModel.Action"/> to a ROJ <see cref="GrapeCity.QuaveRen.Rdl.Json.Design.Action"/>.
		/// </summary>
		/// <param name="action"></param>
		/// <returns></returns>
		public static GrapeCity.QuaveRen.Rdl.Json.Design.Action ConvertAction(GrapeCity.QuaveRen.PageReportModel.Action action)
		{
			if (action == null)
			{
				return null;
			}
			// Bookmark link and hyperlink are copied as they are. The drillthrough may come back
			// null when it has no report name.
			return new GrapeCity.QuaveRen.Rdl.Json.Design.Action
			{
				BookmarkLink = action.BookmarkLink,
				Hyperlink = action.Hyperlink,
				Drillthrough = ConvertDrillthrough(action.Drillthrough)
			};
		}

		/// <summary>
		/// Converts a ROJ <see cref="GrapeCity.QuaveRen.Rdl.Json.Design.Action"/> to a ROM <see cref="GrapeCity.QuaveRen.PageReportModel.Action"/>.
		/// </summary>
		/// <param name="action"></param>
		/// <returns></returns>
		public static GrapeCity.QuaveRen.PageReportModel.Action ConvertAction(GrapeCity.QuaveRen.Rdl.Json.Design.Action action)
		{
			if (action == null)
			{
				// A missing ROJ action becomes an empty ROM action, so ROM items always end up
				// with a non-null Action.
				return new GrapeCity.QuaveRen.PageReportModel.Action();
			}

			var result = new GrapeCity.QuaveRen.PageReportModel.Action()
			{
				BookmarkLink = action.BookmarkLink ?? ExpressionInfo.EmptyString,
				Hyperlink = action.Hyperlink ?? ExpressionInfo.EmptyString,
			};
			// The converted drillthrough is copied into the Drillthrough object that the new
			// Action already holds, member by member, rather than replacing that object. The
			// ROJ→ROM ConvertDrillthrough never returns null, so these reads have an object to
			// work on.
			var drillthrough = ConvertDrillthrough(action.Drillthrough);
			result.Drillthrough.ReportName = drillthrough.ReportName;
			result.Drillthrough.Parameters.AddRange(drillthrough.Parameters);
			return result;
		}

		/// <summary>
		/// Normalizes the style of a ROM <see cref="GrapeCity.QuaveRen.PageReportModel.Style"/>.
		/// </summary>
		/// <param name="style"></param>
		/// <returns></returns>
		public static GrapeCity.QuaveRen.PageReportModel.Style NormalizeStyle(GrapeCity.QuaveRen.PageReportModel.Style style)
		{
			// Changes the passed style in place and returns the same instance. Null passes
			// straight through.
			if (style == null)
			{
				return null;
			}

			// The border style expression is compared through its string form. A "Transparent"
			// style is replaced by "None", and width and color are kept from the old border.
			if (style.Border.Style.ToString() == "Transparent")
			{
				style.Border = new GrapeCity.QuaveRen.PageReportModel.Border((ExpressionInfo)"None", style.Border.Width, style.Border.Color);
			}

			// Each length expression goes through NormalizeLengthExpression. The per-side border
			// widths follow below.
			style.FontSize = LengthExpressionExtensions.NormalizeLengthExpression(style.FontSize);
			style.LineHeight = LengthExpressionExtensions.NormalizeLengthExpression(style.LineHeight);
			style.LineSpacing = LengthExpressionExtensions.NormalizeLengthExpression(style.LineSpacing);
			style.PaddingLeft = LengthExpressionExtensions.NormalizeLengthExpression(style.PaddingLeft);
			style.PaddingTop = LengthExpressionExtensions.NormalizeLengthExpression(style.PaddingTop);
			style.PaddingRight = LengthExpressionExtensions.NormalizeLengthExpression(style.PaddingRight);
			style.PaddingBottom = LengthExpressionExtensions.NormalizeLengthExpression(style.PaddingBottom);

			style.BorderWidth.Default = LengthExpressionExtensions.NormalizeLengthExpression(style.BorderWidth.Default);
			style.BorderWidth.Left = LengthExpressionExtensions.NormalizeLengthExpression(style.BorderWidth.Left);
			style.BorderWidth.Top = LengthExpressionExtensions.NormalizeLengthExpression(style.BorderWidth.Top);
			style.BorderWidth.Right = LengthExpressionExtensions.NormalizeLengthExpression(style.BorderWidth.Right);
			style.BorderWidth.Bottom = LengthExpressionExtensions.NormalizeLengthExpression(style.BorderWidth.Bottom);
			return style;
		}

		/// <summary>
		/// Normalizes the style of a ROM <see cref="GrapeCity.QuaveRen.PageReportModel.RoundingRadius"/>.
		/// </summary>
		/// <param name="rr"></param>
		/// <returns></returns>
		public static GrapeCity.QuaveRen.PageReportModel.RoundingRadius NormalizeRoundingRadius(GrapeCity.QuaveRen.PageReportModel.RoundingRadius rr)
		{
			// Like NormalizeStyle, this works in place and returns the same object. Null is
			// returned unchanged.
			if (rr == null)
			{
				return null;
			}
			rr.Default = LengthExpressionExtensions.NormalizeLengthExpression(rr.Default);
			rr.TopLeft = LengthExpressionExtensions.NormalizeLengthExpression(rr.TopLeft);
			rr.TopRight = LengthExpressionExtensions.NormalizeLengthExpression(rr.TopRight);
			rr.BottomRight = LengthExpressionExtensions.NormalizeLengthExpression(rr.BottomRight);
			rr.BottomLeft = LengthExpressionExtensions.NormalizeLengthExpression(rr.BottomLeft);
			return rr;
		}

		/// <summary>
		/// Converts a ROM <see cref="GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo"></see> to a ROM <see cref="GrapeCity.QuaveRen.PageReportModel.PaperOrientation"/>.
		/// </summary>
		/// <param name="pageOrientation"></param>
		/// <returns></returns>
		public static GrapeCity.QuaveRen.PageReportModel.PaperOrientation ConvertOrientation(ExpressionInfo pageOrientation)
		{
			// Compares the expression text with the enum member names exactly, so letter case must
			// match. Any other text, including an expression, falls back to Portrait.
			if (pageOrientation.Expression == GrapeCity.QuaveRen.PageReportModel.PaperOrientation.Portrait.ToString())
			{
				return GrapeCity.QuaveRen.PageReportModel.PaperOrientation.Portrait;
			}
			else if (pageOrientation.Expression == GrapeCity.QuaveRen.PageReportModel.PaperOrientation.Landscape.ToString())
			{
				return GrapeCity.QuaveRen.PageReportModel.PaperOrientation.Landscape;
			}
			return GrapeCity.QuaveRen.PageReportModel.PaperOrientation.Portrait;
		}

		/// <summary>
		/// Converts a ROM <see cref="GrapeCity.QuaveRen.PageReportModel.PaperOrientation"/> to a <see cref="GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo"/>.
		/// </summary>
		/// <param name="pageOrientation"></param>
		/// <returns></returns>
		public static ExpressionInfo ConvertOrientation(GrapeCity.QuaveRen.PageReportModel.PaperOrientation? pageOrientation)
		{
			// A null orientation becomes default(PaperOrientation), the member with value 0. Its
			// name is then wrapped as a plain string expression.
			return ExpressionInfo.FromString(pageOrientation.GetValueOrDefault().ToString());
		}

		/// <summary>
		/// Maps between ReportItem designer (human-readable) type and ReportItem ROM (machine-readable) type.
		/// </summary>
		private static Dictionary<string, Type> Dr2RpItemTypeMapping = new Dictionary<string, Type>
		{
			{ "bandedlist", typeof(GrapeCity.QuaveRen.PageReportModel.CustomReportItem) },
			{ "barcode", typeof(GrapeCity.QuaveRen.PageReportModel.CustomReportItem) },
			{ "bullet", typeof(GrapeCity.QuaveRen.PageReportModel.CustomReportItem) },
			{ "calendar", typeof(GrapeCity.QuaveRen.PageReportModel.CustomReportItem) },
			{ "chart", typeof(GrapeCity.QuaveRen.PageReportModel.Chart) },
			{ "dvchart", typeof(GrapeCity.QuaveRen.PageReportModel.DV.Chart) },
			{ "checkbox", typeof(GrapeCity.QuaveRen.PageReportModel.CheckBox) },
			{ "rectangle", typeof(GrapeCity.QuaveRen.PageReportModel.Container) },
			{ "formattedtext", typeof(GrapeCity.QuaveRen.PageReportModel.CustomReportItem) },
			{ "image", typeof(GrapeCity.QuaveRen.PageReportModel.Image) },
			{ "inputfield", typeof(GrapeCity.QuaveRen.PageReportModel.CustomReportItem) },
			{ "line", typeof(GrapeCity.QuaveRen.PageReportModel.Line) },
			{ "list", typeof(GrapeCity.QuaveRen.PageReportModel.List) },
			{ "map", typeof(GrapeCity.QuaveRen.PageReportModel.Map) },
			{ "matrix", typeof(GrapeCity.QuaveRen.PageReportModel.Matrix) },
			{ "overflowplaceholder", typeof(GrapeCity.QuaveRen.PageReportModel.OverflowPlaceHolder) },
			{ "shape", typeof(GrapeCity.QuaveRen.PageReportModel.Shape) },
			{ "sparkline", typeof(GrapeCity.QuaveRen.PageReportModel.CustomReportItem) },
			{ "subreport", typeof(GrapeCity.QuaveRen.PageReportModel.Subreport) },
			{ "table", typeof(GrapeCity.QuaveRen.PageReportModel.Table) },
			{ "tableofcontents", typeof(GrapeCity.QuaveRen.PageReportModel.TableOfContents) },
			{ "tablix", typeof(GrapeCity.QuaveRen.PageReportModel.Tablix) },
			{ "textbox", typeof(GrapeCity.QuaveRen.PageReportModel.TextBox) }
		};

		/// <summary>
		/// Custom ReportItem designer types
		/// </summary>
		private static Dictionary<string, string> CustomRIRomType = new Dictionary<string, string>
		{
			{ "bandedlist", "BandedList" },
			{ "barcode", "Barcode" },
			{ "bullet", "Bullet" },
			{ "calendar", "Calendar" },
			{ "formattedtext", "FormattedText" },
			{ "inputfield", "InputField" },
			{ "sparkline", "Sparkline" }
		};
		/// <summary>
		/// Gets the ReportItem designer (human-readable) type equivalent to the passed ReportItem ROM (machine-readable) type.
		/// </summary>
		/// <param name="reportItem">ReportItem</param>
		/// <returns>Designer (human-readable) type</returns>
		public static string GetDesignerType(GrapeCity.QuaveRen.PageReportModel.ReportItem reportItem)
		{
			// Throws for null, and also throws when no designer name is known for the item's type.
			if (reportItem == null)
				throw new ArgumentNullException(nameof(reportItem));

			// Custom items are resolved by their Type string first. Their shared CLR type appears
			// under seven keys of the type map, so it cannot identify them. For example, Type
			// "Barcode" → "barcode".
			if (reportItem is GrapeCity.QuaveRen.PageReportModel.CustomReportItem cri)
			{
				var customRIType = cri.Type;

				if (CustomRIRomType.ContainsValue(customRIType))
				{
					var result = CustomRIRomType.First(kv => kv.Value == customRIType);
					return result.Key;
				}
				else
					throw new Exception(string.Format("There exists no CustomReportItem of Type '{0}'.", customRIType));
			}

			// The exact runtime type is matched, so a subclass of a mapped type is not found and
			// raises an exception. Each non-custom type appears under exactly one key.
			var type = reportItem.GetType();
			if (Dr2RpItemTypeMapping.ContainsValue(type))
			{
				var result = Dr2RpItemTypeMapping.First(kv => kv.Value == type);
				return result.Key;
			}
			else
				throw new Exception(string.Format("There exists no ReportItem of Type '{0}'.", type.FullName));
		}
		/// <summary>
		/// Gets a (custom) ReportItem ROM (machine-readable type) corresponding to a ReportItem designer (human-readable) type.
		/// </summary>
		/// <param name="designerType">Type of RI View</param>
		/// <returns>(Custom) ReportItem ROM (machine-readable) type</returns>
		public static string GetCustomReportItemRomType(string designerType)
		{
			// Null or empty names raise ArgumentException. Names absent from the custom table,
			// such as "table", raise a general Exception.
			if (string.IsNullOrEmpty(designerType))
				throw new ArgumentException("Designer type cannot be null or empty", nameof(designerType));

			if (CustomRIRomType.ContainsKey(designerType))
				return CustomRIRomType[designerType];
			else
				throw new Exception(string.Format("There exists no ROM type corresponding to '{0}' Designer type.", designerType));
		}
		/// <summary>
		/// Gets a ReportItem ROM (system) type corresponding to passed ReportItem door model (human-readable) type
		/// </summary>
		/// <param name="designerType">ReportItem door type</param>
		/// <returns>Report item ROM (system) type</returns>
		public static Type GetRomSystemType(string designerType)
		{
			if (string.IsNullOrEmpty(designerType))
				throw new ArgumentException("Designer type cannot be null or empty", nameof(designerType));

			// Custom designer names all resolve to CustomReportItem. Callers still need
			// GetCustomReportItemRomType to get the specific Type string.
			if (Dr2RpItemTypeMapping.ContainsKey(designerType))
				return Dr2RpItemTypeMapping[designerType];
			else
				throw new Exception(string.Format("There exists no ROM type corresponding to '{0}' Designer type.", designerType));
		}

		internal static ReportStyle GetReportStyle(Custom custom)
		{
			// With no Custom XML, an empty ReportStyle is returned rather than null, so ROJ items
			// always carry a style object.
			if (custom == null || string.IsNullOrEmpty(custom.InnerXML))
				return new ReportStyle();

			// Each value is the text between the first matching open and close tags. A missing
			// element gives an empty string, not null.
			var reportStyle = new ReportStyle
			{
				StyleId = ParseElementFromCustom(custom.InnerXML, ReportStyleId),
				StyleName = ParseElementFromCustom(custom.InnerXML, ReportStyleName)
			};
			return reportStyle;
		}

		internal static Custom SetReportStyle(Custom currentCustom, ReportStyle reportStyle)
		{
			// A null style leaves the Custom as it is, so any existing XML survives.
			if (reportStyle == null)
				return currentCustom;

			// Null id or name become empty strings before formatting, so the block always has both
			// elements. For example, id "s1" and name "Blue" give <StyleId>s1</StyleId> and
			// <StyleName>Blue</StyleName> inside <ReportStyle>.
			var reportStyleXML = string.Format(ReportStyleXml, reportStyle.StyleId ?? string.Empty, reportStyle.StyleName ?? string.Empty);
			// The block is appended, not merged. If the XML already had a ReportStyle block,
			// GetReportStyle still reads the earlier one, because the regex takes the first match.
			return AppendCustomXml(currentCustom, reportStyleXML);
		}

		internal static CustomPaletteInfo GetCustomPaletteInfo(Custom custom)
		{
			// Mirrors GetReportStyle for the palette id and name elements. Empty or missing XML
			// gives an empty CustomPaletteInfo.
			if (custom == null || string.IsNullOrEmpty(custom.InnerXML))
				return new CustomPaletteInfo();

			var customPaletteInfo = new CustomPaletteInfo
			{
				PaletteId = ParseElementFromCustom(custom.InnerXML, CustomPaletteInfoId),
				PaletteName = ParseElementFromCustom(custom.InnerXML, CustomPaletteInfoName)
			};

			return customPaletteInfo;
		}

		internal static Custom SetCustomPaletteInfo(Custom currentCustom, CustomPaletteInfo customPaletteInfo)
		{
			if (customPaletteInfo == null)
			{
				return currentCustom;
			}
			//If CustomPaletteInfo is given, convert it to the Custom VM.
			var customPaletteInfoXML = string.Format(CustomPaletteInfoXml, customPaletteInfo.PaletteId ?? string.Empty, customPaletteInfo.PaletteName ?? string.Empty);
			return AppendCustomXml(currentCustom, customPaletteInfoXML);
		}

		internal static Custom AppendCustomXml(Custom currentCustom, string value)
		{
			// Always builds a new Custom, so the one passed in is not modified. The existing
			// InnerXML must be non-null, because only the empty string is tested.
			var newCustom = new Custom();
			// An empty current XML takes the new block as it is. Otherwise the block is joined
			// after a platform newline, so earlier content keeps its place.
			newCustom.InnerXML = currentCustom.InnerXML == string.Empty ? value : string.Join(Environment.NewLine, currentCustom.InnerXML, value);
			return newCustom;
		}

		/// <summary>
		/// The element name is put into the pattern without escaping, which works for the plain
		/// names below. The lazy group stops at the first closing tag. Because . does not match a
		/// newline by default, the element's content must fit on one line.
		/// </summary>
		private const string FilterXml = @"<{0}>(.*?)</{0}>";
		/// <summary>
		/// Each value sits on its own line between its tags, so the single-line regex above can
		/// read it back.
		/// </summary>
		private const string ReportStyleXml = "<ReportStyle>\r\n\t<StyleId>{0}</StyleId>\r\n\t<StyleName>{1}</StyleName>\r\n</ReportStyle>";
		private const string ReportStyleId = "StyleId";
		private const string ReportStyleName = "StyleName";
		private const string CustomPaletteInfoXml = "<CustomPaletteInfo>\r\n\t<PaletteId>{0}</PaletteId>\r\n\t<PaletteName>{1}</PaletteName>\r\n</CustomPaletteInfo>";
		private const string CustomPaletteInfoId = "PaletteId";
		private const string CustomPaletteInfoName = "PaletteName";

		private static string ParseElementFromCustom(string xml, string elementName)
		{
			// Only the first occurrence counts. For example, on
			// "<StyleId>a</StyleId><StyleId>b</StyleId>" with name "StyleId", the result is "a".
			var match = Regex.Match(xml, string.Format(FilterXml, elementName));
			if (match.Success && match.Groups.Count > 1)
			{
				return match.Groups[1].Value;
			}
			// No match gives an empty string, never null. An element that is missing and one that
			// is present but empty therefore look the same to callers.
			return string.Empty;
		}
	}

}
