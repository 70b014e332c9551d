/*
 * Converts report definitions in both directions between the PageReportModel object model and the
 * Design JSON model, with one overload per direction for each concept: page breaks, report items,
 * data regions, filters, sorting, grouping, parameters, actions, orientation and custom data.
 * Conversion toward Design mostly copies values as they are, while conversion toward the model
 * replaces each missing (null) value with a default from Defaults, ExpressionInfo.EmptyString,
 * zero lengths or false. ConvertReportItem and ConvertDataRegion build on the smaller converters,
 * and the Custom helpers move a style or palette id/name between Custom.InnerXML fragments and
 * named custom properties. Two static dictionaries map lowercase designer type names to model
 * types and custom item type names. The normalization helpers change the style objects they are
 * given and return those same objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;
using Filter = GrapeCity.QuaveRen.PageReportModel.Filter;
using Parameter = GrapeCity.QuaveRen.PageReportModel.Parameter;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
	using Border = GrapeCity.QuaveRen.PageReportModel.Border;

	internal static class MapHelper
	{
		#region Pagination
		/// <summary>
		/// Splits a BreakLocation into two independent flags so callers can set the model's
		/// separate at-start and at-end booleans.
		/// </summary>
		public struct PageBreakLocation
		{
			public bool AtStart { get; set; }
			public bool AtEnd { get; set; }
		}

		/// <summary>
		/// None, and any value not listed, falls to the default branch and gives false/false; for
		/// example StartAndEnd gives AtStart=true and AtEnd=true.
		/// </summary>
		public static PageBreakLocation ConvertPageBreak(BreakLocation breakLocation)
		{
			var converted = new PageBreakLocation();

			switch (breakLocation)
			{
				case BreakLocation.StartAndEnd:
					converted.AtStart = true;
					converted.AtEnd = true;
					break;
				case BreakLocation.Start:
					converted.AtStart = true;
					converted.AtEnd = false;
					break;
				case BreakLocation.End:
					converted.AtStart = false;
					converted.AtEnd = true;
					break;
				default:
					converted.AtStart = false;
					converted.AtEnd = false;
					break;
			}

			return converted;
		}

		/// <summary>
		/// Inverse of the overload above: (true,false) gives Start, (false,true) gives End, and
		/// (false,false) falls through to None.
		/// </summary>
		public static BreakLocation ConvertPageBreak(bool pageBreakAtStart, bool pageBreakAtEnd)
		{
			if (pageBreakAtStart && pageBreakAtEnd)
			{
				return BreakLocation.StartAndEnd;
			}

			if (pageBreakAtStart && !pageBreakAtEnd)
			{
				return BreakLocation.Start;
			}

			if (!pageBreakAtStart && pageBreakAtEnd)
			{
				return BreakLocation.End;
			}

			return BreakLocation.None;
		}
		#endregion Pagination
		#region Converting ReportItem and DataRegion
		/// <summary>
		/// Model to Design copy. Values are taken as they are, with no defaults filled in. The
		/// style goes through GetJsonStyle and the custom data through ConvertToCustomProperties,
		/// which merges the style or palette found in Custom.InnerXML with the item's own custom
		/// properties.
		/// </summary>
		public static void ConvertReportItem(Design.ReportItem target, ReportItem source)
		{
			target.Name = source.Name;
			target.ZIndex = source.ZIndex;
			target.Style = GetJsonStyle(source);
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
			target.Action = ConvertAction(source.Action);
			target.CustomProperties = ConvertToCustomProperties(source.Custom, source);
		}

		/// <summary>
		/// Design to model copy. Each null optional value gets a default: ZIndex 0, LayerName
		/// "default", Left/Top Length.Zero, empty expressions for the text fields. Width and Height
		/// are copied without a fallback.
		/// </summary>
		public static void ConvertReportItem(ReportItem target, Design.ReportItem source)
		{
			target.Name = source.Name;
			target.ZIndex = source.ZIndex ?? 0;
			target.Style = GetRdlStyle(source);
			target.Visibility = source.Visibility ?? new Visibility();
			target.Label = source.Label ?? ExpressionInfo.EmptyString;
			target.Bookmark = source.Bookmark ?? ExpressionInfo.EmptyString;
			target.ToolTip = source.ToolTip ?? ExpressionInfo.EmptyString;
			target.LayerName = source.LayerName ?? "default";
			target.KeepTogether = source.KeepTogether ?? false;
			target.DataElementName = source.DataElementName ?? string.Empty;
			target.DataElementOutput = source.DataElementOutput ?? Defaults.DataElementOutput;
			target.Left = source.Left ?? Length.Zero;
			target.Top = source.Top ?? Length.Zero;
            target.Width = source.Width;
            target.Height = source.Height;
            target.Action = ConvertAction(source.Action);
			// This must run before the AddRange calls below. ConvertToCustom removes the style or
			// palette properties it consumes from source.CustomProperties, so those properties end
			// up only in Custom.InnerXML and are not also copied as plain custom properties.
			target.Custom = ConvertToCustom(target.Custom, source.CustomProperties, source);
			// A Tablix also drops any remaining style or palette property names in
			// IgnoredCustomProperties, so they are never copied into its CustomProperties.
			if (target is Tablix tablix)
			{
				tablix.CustomProperties.AddRange(source.CustomProperties?.Where(p=>!IgnoredCustomProperties.Contains(p.Name)));
			}
			else
			{
				target.CustomProperties.AddRange(source.CustomProperties);
			}
		}

		/// <summary>
		/// A missing source style becomes a new Style. When the source style exists, the Shape
		/// change below is written into that same object, because style refers to it.
		/// </summary>
		private static Style GetRdlStyle(Design.ReportItem source)
		{
			// Designer sets borderstyle to a null value if the user does not specify the borderstyle.
			// When that occurs, the border style should be defaulted to 'None' for Shape similar to how designer behaves.

			var style = source.Style ?? new Style();
			if (source is Design.Shape shape)
            {
                // Covers three cases that each become "None": no style at all, a null default
                // border style, and the literal "Inherit" expression.
                if (source.Style == null || source.Style.BorderStyle.Default == null || string.Equals(source.Style.BorderStyle.Default.Expression, "Inherit"))
                {
					style.BorderStyle.Default = ExpressionInfo.FromString("None");
				}
			}

			return style;
		}

		/// <summary>
		/// Counterpart of GetRdlStyle. A Shape whose border style is "None" leaves with a null
		/// default, and GetRdlStyle turns that null back into "None" on the way in. The change is
		/// written into source.Style itself.
		/// </summary>
		private static Style GetJsonStyle(ReportItem source)
		{
			// if source is Shape and BorderStyle.Default is None, set output BorderStyle to null in order to serialize with a default value.
			if (source is Shape shape)
			{
				Style style = source.Style;
				if (string.Equals(style.BorderStyle.Default.Expression, "None"))
				{
					style.BorderStyle.Default = null;
				}
				return style;
			}
			// otherwise, return the style as it is.
			return source.Style;
		}

		/// <summary>
		/// Folds the model's two page-break booleans into a single BreakLocation, and maps NoRows
		/// to NoRowsMessage.
		/// </summary>
		public static void ConvertDataRegion(Design.DataRegion target, DataRegion source)
		{
			target.DataSetName = source.DataSetName;
			target.DataSetParameters = source.DataSetParameters;
			target.PageBreak = ConvertPageBreak(source.PageBreakAtStart, source.PageBreakAtEnd);
			target.NewPage = source.NewPage;
			target.NewSection = source.NewSection;
			target.Filters = ConvertFilters(source.Filters);
			target.NoRowsMessage = source.NoRows;
			target.PageName = source.PageName;
		}

		/// <summary>
		/// Collections are appended with AddRange onto the target's existing collections rather
		/// than replaced. A missing PageBreak uses Defaults.PageBreak before being split into the
		/// two flags.
		/// </summary>
		public static void ConvertDataRegion(DataRegion target, Design.DataRegion source)
		{
			target.DataSetName = source.DataSetName ?? string.Empty;
			target.DataSetParameters.AddRange(source.DataSetParameters ?? Enumerable.Empty<Parameter>());
			var pageBreakLocation = ConvertPageBreak(source.PageBreak ?? Defaults.PageBreak);
			target.PageBreakAtStart = pageBreakLocation.AtStart;
			target.PageBreakAtEnd = pageBreakLocation.AtEnd;
			// A null NewPage becomes the default value of its enum type.
			target.NewPage = source.NewPage.GetValueOrDefault();
			target.NewSection = source.NewSection ?? false;
			target.Filters.AddRange(ConvertFilters(source.Filters ?? Array.Empty<Design.Filter>()));
			target.NoRows = source.NoRowsMessage ?? ExpressionInfo.EmptyString;
			target.PageName = source.PageName ?? ExpressionInfo.EmptyString;
		}
		#endregion Converting ReportItem and DataRegion
		
		#region Converting Filter
		
		/// <summary>
		/// Builds an array the same length and order as the list; it expects a non-null list. Type
		/// "filter" is written as a fixed marker on each entry, and FilterValues is passed across
		/// as the same collection reference.
		/// </summary>
		public static Design.Filter[] ConvertFilters(IList<Filter> filters)
		{
			var result = new Design.Filter[filters.Count];

			for (var i = 0; i < result.Length; i++)
			{
				var filter = filters[i];
				result[i] = new Design.Filter
				{
					Type = "filter",
					FilterExpression = filter.FilterExpression ?? ExpressionInfo.EmptyString,
					FilterValues = filter.FilterValues,
					Operator = filter.Operator
				};
			}

			return result;
		}

		/// <summary>
		/// Inverse of the overload above. A null Operator becomes Defaults.Operator, and null
		/// values become an empty set appended into the new Filter's own FilterValues collection.
		/// </summary>
		public static Filter[] ConvertFilters(Design.Filter[] filters)
		{
			var result = new Filter[filters.Length];

			for (var i = 0; i < result.Length; i++)
			{
				var filter = filters[i];
				result[i] = new Filter
				{
					FilterExpression = filter.FilterExpression ?? ExpressionInfo.EmptyString,
					Operator = filter.Operator ?? Defaults.Operator
				};
				result[i].FilterValues.AddRange(filter.FilterValues ?? new ExpressionInfoCollection());
			}

			return result;
		}
		#endregion Converting Filter

		#region Converting Sorting
		/// <summary>
		/// A null collection gives an empty array rather than null; order is kept and each SortBy
		/// maps to Direction plus Value.
		/// </summary>
		public static Design.SortExpression[] ConvertSorting(SortByCollection sorting) => sorting?.Select(s =>
			new Design.SortExpression { Direction = s.Direction, Value = s.SortExpression }).ToArray() ?? Array.Empty<Design.SortExpression>();

		/// <summary>
		/// Each null Direction becomes Defaults.SortByDirection and each null Value becomes an
		/// empty expression. A null sequence gives an empty array.
		/// </summary>
		public static IEnumerable<SortBy> ConvertSorting(IEnumerable<Design.SortExpression> sorting) => sorting?.Select(s =>
			new SortBy
			{
				Direction = s.Direction ?? Defaults.SortByDirection,
				SortExpression = s.Value ?? ExpressionInfo.EmptyString
			}).ToArray() ?? Array.Empty<SortBy>();
		#endregion Converting Sorting

		#region Converting Grouping
		/// <summary>
		/// Returns null for a null grouping. The model's nested PageBreak object is flattened into
		/// three fields; when it is missing, they take Defaults.PageBreak, StartNewPage.Next and
		/// Defaults.PageBreakDisabled.
		/// </summary>
		public static Design.Group ConvertGrouping(Grouping grouping)
		{
			if (grouping == null)
			{
				return null;
			}
			
			var result = new Design.Group
			{
				Name = grouping.Name,
				DocumentMapLabel = grouping.Label,
				GroupExpressions = grouping.GroupExpressions?.ToArray() ?? Array.Empty<ExpressionInfo>(),
				Filters = ConvertFilters(grouping.Filters),
				PageBreak = grouping.PageBreak?.BreakLocation ?? Defaults.PageBreak,
				NewPage = grouping.PageBreak?.NewPage ?? StartNewPage.Next,
				PageBreakDisabled = grouping.PageBreak?.Disabled ?? Defaults.PageBreakDisabled,
				DataElementName = grouping.DataElementName,
				DataCollectionName = grouping.DataCollectionName,
				DataElementOutput = grouping.DataElementOutput,
				ParentGroup = grouping.Parent,
				PrintFooterAtBottom = grouping.PrintFooterAtBottom,
				NewSection = grouping.NewSection
			};
			
			return result;
		}

		/// <summary>
		/// Returns null for null input. It always builds a PageBreak object from the three flat
		/// Design fields, so the resulting Grouping never has a null PageBreak. Expressions and
		/// filters are appended after construction.
		/// </summary>
		public static Grouping ConvertGrouping(Design.Group grouping)
		{
			if (grouping == null)
			{
				return null;
			}
			
			var result = new Grouping
			{
				Name = grouping.Name,
				Label = grouping.DocumentMapLabel ?? ExpressionInfo.EmptyString,
				DataElementName = grouping.DataElementName ?? string.Empty,
				DataCollectionName = grouping.DataCollectionName ?? string.Empty,
				DataElementOutput = grouping.DataElementOutput ?? Defaults.GroupingDataElementOutput,
				Parent = grouping.ParentGroup ?? ExpressionInfo.EmptyString,
				PageBreak = new PageBreak
				{
					BreakLocation = grouping.PageBreak ?? Defaults.PageBreak,
					NewPage = grouping.NewPage.GetValueOrDefault(),
					Disabled = grouping.PageBreakDisabled ?? Defaults.PageBreakDisabled
				},
				PrintFooterAtBottom = grouping.PrintFooterAtBottom ?? false,
				NewSection = grouping.NewSection ?? false
			};
			
			result.GroupExpressions.AddRange(grouping.GroupExpressions ?? Enumerable.Empty<ExpressionInfo>());
			result.Filters.AddRange(ConvertFilters(grouping.Filters ?? Array.Empty<Design.Filter>()));
			
			return result;
		}

		#endregion Converting Grouping

		#region Parameter
		/// <summary>
		/// A null sequence gives an empty array. Each entry gets the fixed Type marker "parameter".
		/// </summary>
		public static Design.Parameter[] ConvertParameter(IEnumerable<Parameter> parameters)
		{
			if (parameters == null)
			{
				return new Design.Parameter[0];
			}

			return parameters.Select(parameter => new Design.Parameter
			{
				ParameterName = parameter.Name,
				Value = parameter.Value,
				Omit = parameter.Omit,
				Type = "parameter"
			}).ToArray();
		}

		/// <summary>
		/// Unlike the other direction, null input gives null. The result is a deferred Select, so
		/// new Parameter objects are created each time it is enumerated. A null Omit becomes
		/// Defaults.Omit.
		/// </summary>
		public static IEnumerable<Parameter> ConvertParameter(Design.Parameter[] parameters)
		{
			if (parameters == null)
			{
				return null;
			}

			return parameters.Select(parameter => new Parameter
			{
				Name = parameter.ParameterName,
				Value = parameter.Value ?? ExpressionInfo.EmptyString,
				Omit = parameter.Omit ?? Defaults.Omit
			});
		}
		#endregion Parameter

		#region Actions
		/// <summary>
		/// Returns null both for a missing drillthrough and for one whose ReportName is null or
		/// empty by IsNullOrEmpty, so a drillthrough without a target report is not written.
		/// </summary>
		public static Design.Drillthrough ConvertDrillthrough(Drillthrough drillthrough)
		{
			if (drillthrough == null)
			{
				return null;
			}

			if (drillthrough.ReportName.IsNullOrEmpty())
			{
				return null;
			}
			
			return new Design.Drillthrough
			{
				ReportName = drillthrough.ReportName,
				Parameters = ConvertParameter(drillthrough.Parameters)
			};
		}

		/// <summary>
		/// Returns an empty Drillthrough instead of null, because ConvertAction reads ReportName
		/// and Parameters from the result without checking it.
		/// </summary>
		public static Drillthrough ConvertDrillthrough(Design.Drillthrough drillthrough)
		{
			if (drillthrough == null)
			{
				return new Drillthrough();
			}

			var result = new Drillthrough { ReportName = drillthrough.ReportName ?? ExpressionInfo.EmptyString };
			result.Parameters.AddRange(ConvertParameter(drillthrough.Parameters));
			return result;
		}

		/// <summary>
		/// An absent slice or one with zero slicers becomes null, so the action has no Slice entry.
		/// </summary>
		public static Design.Slice ConvertSlice(SliceAction slice)
		{
			if (slice == null || slice.Slicers.Count == 0)
			{
				return null;
			}

			return new Design.Slice { Slicers = slice.Slicers.ToArray() };
		}

		/// <summary>
		/// Inverse: a null or zero-length slicer array yields a null SliceAction; otherwise the
		/// slicers are appended in order.
		/// </summary>
		public static SliceAction ConvertSlice(Design.Slice slice)
		{
			if (slice == null || slice.Slicers.Length == 0)
			{
				return null;
			}

			var result = new SliceAction();
			result.Slicers.AddRange(slice.Slicers);
			return result;
		}

		/// <summary>
		/// Same rule as ConvertSlice: no parameters means null, so an empty apply-parameters action
		/// is not written.
		/// </summary>
		public static Design.ApplyParameters ConvertApplyParameters(ApplyParametersAction applyParameters)
		{
			if (applyParameters == null || applyParameters.Parameters.Count == 0)
			{
				return null;
			}

			return new Design.ApplyParameters { Parameters = applyParameters.Parameters.ToArray() };
		}

		/// <summary>
		/// A null or empty parameter array gives null; otherwise the parameters are appended in
		/// order into a new ApplyParametersAction.
		/// </summary>
		public static ApplyParametersAction ConvertApplyParameters(Design.ApplyParameters applyParameters)
		{
			if (applyParameters == null || applyParameters.Parameters.Length == 0)
			{
				return null;
			}

			var result = new ApplyParametersAction();
			result.Parameters.AddRange(applyParameters.Parameters);
			return result;
		}

		/// <summary>
		/// A null action stays null. Each sub-action converter can return null on its own, so a
		/// Design.Action may carry only some of its parts.
		/// </summary>
		public static Design.Action ConvertAction(Action action)
		{
			if (action == null)
			{
				return null;
			}

			return new Design.Action
			{
				BookmarkLink = action.BookmarkLink,
				Hyperlink = action.Hyperlink,
				Drillthrough = ConvertDrillthrough(action.Drillthrough),
				Slice = ConvertSlice(action.Slice),
				ApplyParameters = ConvertApplyParameters(action.ApplyParameters)
			};
		}

		/// <summary>
		/// A null action becomes an empty Action. The drillthrough's values are copied into
		/// result.Drillthrough instead of replacing it. This relies on ConvertDrillthrough never
		/// returning null for this overload.
		/// </summary>
		public static Action ConvertAction(Design.Action action)
		{
			if (action == null)
			{
				return new Action();
			}

			var result = new Action
			{
				BookmarkLink = action.BookmarkLink ?? ExpressionInfo.EmptyString,
				Hyperlink = action.Hyperlink ?? ExpressionInfo.EmptyString
			};

			var drillthrough = ConvertDrillthrough(action.Drillthrough);
			result.Drillthrough.ReportName = drillthrough.ReportName;
			result.Drillthrough.Parameters.AddRange(drillthrough.Parameters);
			result.Slice = ConvertSlice(action.Slice);
			result.ApplyParameters = ConvertApplyParameters(action.ApplyParameters);
			return result;
		}
		#endregion Actions
		
		#region Normalization
		/// <summary>
		/// Changes the given style and returns the same object; null passes through. A
		/// "Transparent" border style is replaced by "None", keeping the existing width and color.
		/// Every padding, font, line and border-width length then goes through
		/// NormalizeLengthExpression.
		/// </summary>
		public static Style NormalizeStyle(Style style)
		{
			if (style == null) return null;

			if (style.Border.Style.ToString() == "Transparent")
			{
				style.Border = new Border("None", style.Border.Width, style.Border.Color);
			}
			
			style.FontSize = style.FontSize.NormalizeLengthExpression();
			style.LineHeight = style.LineHeight.NormalizeLengthExpression();
			style.LineSpacing = style.LineSpacing.NormalizeLengthExpression();
			style.PaddingLeft = style.PaddingLeft.NormalizeLengthExpression();
			style.PaddingTop = style.PaddingTop.NormalizeLengthExpression();
			style.PaddingRight = style.PaddingRight.NormalizeLengthExpression();
			style.PaddingBottom = style.PaddingBottom.NormalizeLengthExpression();

			style.BorderWidth.Default = style.BorderWidth.Default.NormalizeLengthExpression();
			style.BorderWidth.Left = style.BorderWidth.Left.NormalizeLengthExpression();
			style.BorderWidth.Top = style.BorderWidth.Top.NormalizeLengthExpression();
			style.BorderWidth.Right = style.BorderWidth.Right.NormalizeLengthExpression();
			style.BorderWidth.Bottom = style.BorderWidth.Bottom.NormalizeLengthExpression();

			return style;
		}

		/// <summary>
		/// Same in-place pattern as NormalizeStyle, applied to the default radius and each of the
		/// four corners.
		/// </summary>
		public static RoundingRadius NormalizeRoundingRadius(RoundingRadius rr)
		{
			if (rr == null) return null;

			rr.Default = rr.Default.NormalizeLengthExpression();
			rr.TopLeft = rr.TopLeft.NormalizeLengthExpression();
			rr.TopRight = rr.TopRight.NormalizeLengthExpression();
			rr.BottomRight = rr.BottomRight.NormalizeLengthExpression();
			rr.BottomLeft = rr.BottomLeft.NormalizeLengthExpression();
			return rr;
		}
		#endregion Normalization
		
		#region PaperOrientation
		/// <summary>
		/// Compares the expression text with the enum member names. "Landscape" gives Landscape,
		/// and anything else, including any computed expression text, gives Portrait.
		/// </summary>
		public static PaperOrientation ConvertOrientation(ExpressionInfo pageOrientation) =>
			pageOrientation.Expression == PaperOrientation.Portrait.ToString() ? PaperOrientation.Portrait :
				pageOrientation.Expression == PaperOrientation.Landscape.ToString() ? PaperOrientation.Landscape :
				PaperOrientation.Portrait;

		/// <summary>
		/// A null orientation becomes the default value of PaperOrientation before being turned
		/// into its name.
		/// </summary>
		public static ExpressionInfo ConvertOrientation(PaperOrientation? pageOrientation) =>
			ExpressionInfo.FromString( pageOrientation.GetValueOrDefault().ToString() );
		#endregion PaperOrientation
		
		#region DesignerType
		/// <summary>
		/// Mapping from Designer type names to QuaveRen System Types
		/// </summary>
		private static Dictionary<string, Type> DesignerTypeToRomSystemTypeDictionary = new Dictionary<string, Type>()
		{
			{ "bandedlist", typeof(CustomReportItem) },
			{ "barcode", typeof(CustomReportItem) },
			{ "bullet", typeof(CustomReportItem) },
			{ "calendar", typeof(CustomReportItem) },
			{ "chart", typeof(PageReportModel.Chart) },
			{ "dvchart", typeof(PageReportModel.DV.Chart) },
			{ "checkbox", typeof(CheckBox) },
			{ "rectangle", typeof(Container) },
			{ "formattedtext", typeof(CustomReportItem) },
			{ "image", typeof(Image) },
			{ "inputfield", typeof(CustomReportItem) },
			{ "line", typeof(Line) },
			{ "list", typeof(List) },
			{ "map", typeof(Map) },
			{ "matrix", typeof(Matrix) },
			{ "overflowplaceholder", typeof(OverflowPlaceHolder) },
			{ "shape", typeof(Shape) },
			{ "sparkline", typeof(CustomReportItem) },
			{ "subreport", typeof(Subreport) },
			{ "table", typeof(Table) },
			{ "tableofcontents", typeof(TableOfContents) },
			{ "tablix", typeof(Tablix) },
			{ "textbox", typeof(TextBox) },
			{ "partitem", typeof(PartItem) },
			{ "contentplaceholder", typeof(CustomReportItem) }
		};
		/// <summary>
		/// Mapping from Designer type names to CustomReportItem type names
		/// </summary>
		private static Dictionary<string, string> CriDesignerTypeToRomTypeDictionary = new Dictionary<string, string>()
		{
			// NOTE: We can add types for CustomReportItems here
			{ "bandedlist", "BandedList" },
			{ "barcode", "Barcode" },
			{ "bullet", "Bullet" },
			{ "calendar", "Calendar" },
			{ "formattedtext", "FormattedText" },
			{ "inputfield", "InputField" },
			{ "sparkline", "Sparkline" },
			{ "contentplaceholder", "ContentPlaceHolder" }
		};

		/// <summary>
		/// Throws ArgumentNullException for null. A CustomReportItem is resolved by its Type string
		/// through the custom-item dictionary, for example "Barcode" to "barcode". This case is
		/// checked first because many designer names share typeof(CustomReportItem), so a lookup by
		/// type could not tell them apart. For other items the exact runtime type must be a listed
		/// value, so a subclass of a listed type throws. The first matching key is returned, for
		/// example Container gives "rectangle".
		/// </summary>
		public static string GetDesignerType(PageReportModel.ReportItem reportItem)
		{
			if (reportItem == null) throw new ArgumentNullException("reportItem");

			if (reportItem is CustomReportItem)
			{
				var cri = reportItem as CustomReportItem;
				var criType = cri.Type;
				// The comparison is case-sensitive, so a Type of "barcode" is not found and the
				// exception below is thrown.
				if (CriDesignerTypeToRomTypeDictionary.ContainsValue(criType))
				{
					return CriDesignerTypeToRomTypeDictionary.First(kv => kv.Value == criType).Key;
				}
				throw new Exception($"There exists no CustomReportItem of Type '{criType}'.");
			}

			var type = reportItem.GetType();
			if (DesignerTypeToRomSystemTypeDictionary.ContainsValue(type))
			{
				return DesignerTypeToRomSystemTypeDictionary.First(kv => kv.Value == type).Key;
			}
			throw new Exception($"There exists no ReportItem of Type '{type.FullName}'.");
		}

		/// <summary>
		/// Case-sensitive key lookup: "barcode" gives "Barcode", while "Barcode" or an unknown name
		/// throws.
		/// </summary>
		public static string GetCustomReportItemRomType(string designerType)
		{
			if (string.IsNullOrEmpty(designerType)) throw new ArgumentException("Designer type cannot be null or empty", "designerType");
			if (CriDesignerTypeToRomTypeDictionary.ContainsKey(designerType))
			{
				return CriDesignerTypeToRomTypeDictionary[designerType];
			}
			throw new Exception($"There exists no ROM type corresponding to '{designerType}' Designer type.");
		}

		/// <summary>
		/// For custom item names such as "bandedlist" this returns only typeof(CustomReportItem);
		/// the specific kind comes from GetCustomReportItemRomType.
		/// </summary>
		public static Type GetRomSystemType(string designerType)
		{
			if (string.IsNullOrEmpty(designerType)) throw new ArgumentException("Designer type cannot be null or empty", "designerType");
			if (DesignerTypeToRomSystemTypeDictionary.ContainsKey(designerType))
			{
				return DesignerTypeToRomSystemTypeDictionary[designerType];
			}
			throw new Exception($"There exists no ROM type corresponding to '{designerType}' Designer type.");
		}
		#endregion DesignerType
		
		#region Custom
		/// <summary>
		/// The element name fills both {0} slots as regex text. The lazy group stops at the first
		/// closing tag, and because "." does not match a line break by default, content spanning
		/// lines is not found.
		/// </summary>
		private const string XmlElementPattern = "<{0}>(.*?)</{0}>";
		/// <summary>
		/// {0} takes the style id and {1} the style name; the fragment uses CRLF line breaks and a
		/// tab indent.
		/// </summary>
		private const string ReportStyleXml = "<ReportStyle>\r\n" +
												"\t<StyleId>{0}</StyleId>\r\n" +
												"\t<StyleName>{1}</StyleName>\r\n" +
												"</ReportStyle>";
		/// <summary>
		/// Custom property names (ReportStyleId, ReportStyleName) are paired with the XML element
		/// names they map to (StyleId, StyleName); the palette constants below follow the same
		/// pairing.
		/// </summary>
		private const string ReportStyleId = "ReportStyleId";
		private const string StyleId = "StyleId";
		private const string ReportStyleName = "ReportStyleName";
		private const string StyleName = "StyleName";

		private const string CustomPaletteInfoXml = "<CustomPaletteInfo>\r\n" +
													"\t<PaletteId>{0}</PaletteId>\r\n" +
													"\t<PaletteName>{1}</PaletteName>\r\n" +
													"</CustomPaletteInfo>";
		private const string CustomPaletteId = "CustomPaletteId";
		private const string PaletteId = "PaletteId";
		private const string CustomPaletteName = "CustomPaletteName";
		private const string PaletteName = "PaletteName";
		/// <summary>
		/// The four property names that carry style or palette data; they are removed from a
		/// Tablix's copied custom properties.
		/// </summary>
		private static readonly HashSet<string> IgnoredCustomProperties = new HashSet<string>
		{
			ReportStyleId, ReportStyleName, CustomPaletteId, CustomPaletteName
		};
		
		/// <summary>
		/// DV charts read palette elements and every other item reads style elements. The item's
		/// existing custom properties are appended after the extracted ones, in a new collection.
		/// </summary>
		private static CustomPropertyDefinitionCollection ConvertToCustomProperties(Custom custom, ReportItem source)
		{
			var customProps = source is PageReportModel.DV.Chart
				? ConvertCustomWithPaletteToCustomProperties(custom)
				: ConvertCustomWithStyleToCustomProperties(custom);
			customProps.AddRange(source.CustomProperties);
			return customProps;
		}

		/// <summary>
		/// An empty or null property collection leaves the current Custom unchanged. A
		/// Design.DVChart uses palette properties; any other item uses style properties.
		/// </summary>
		private static Custom ConvertToCustom(Custom currentCustom, CustomPropertyDefinitionCollection customProperties, Design.ReportItem source)
		{
			if (customProperties == null || customProperties.Count==0)
			{
				return currentCustom;
			}
			return source is Design.DVChart
				? GetCustomWithPaletteFromCustomProperties(currentCustom, customProperties)
				: GetCustomWithStyleFromCustomProperties(currentCustom, customProperties);
		}

		/// <summary>
		/// Each property is added only when its element is found with non-empty text. For example,
		/// InnerXML containing &lt;StyleId&gt;7&lt;/StyleId&gt; and no StyleName yields only
		/// ReportStyleId=7.
		/// </summary>
		private static CustomPropertyDefinitionCollection ConvertCustomWithStyleToCustomProperties(Custom custom)
		{
			if (custom == null || string.IsNullOrEmpty(custom.InnerXML))
			{
				return new CustomPropertyDefinitionCollection();
			}
			var customPropDefCollection = new CustomPropertyDefinitionCollection();
			var styleIdString = GetXmlElementInnerText(custom.InnerXML, StyleId);
			if (!string.IsNullOrEmpty(styleIdString))
			{
				customPropDefCollection.Add(new CustomPropertyDefinition(ReportStyleId, styleIdString));
			}
			var styleNameString = GetXmlElementInnerText(custom.InnerXML, StyleName);
			if (!string.IsNullOrEmpty(styleNameString))
			{
				customPropDefCollection.Add(new CustomPropertyDefinition(ReportStyleName, styleNameString));
			}

			return customPropDefCollection;
		}
		/// <summary>
		/// Nothing changes unless ReportStyleId is present; a missing name is written as an empty
		/// StyleName. For example, id "7" with no name gives a ReportStyle fragment with
		/// &lt;StyleName&gt;&lt;/StyleName&gt;. The consumed properties are removed from the
		/// collection passed in.
		/// </summary>
		private static Custom GetCustomWithStyleFromCustomProperties(Custom currentCustom, CustomPropertyDefinitionCollection customProperties)
		{
			var styleIdPropDef = customProperties[ReportStyleId];
			if (styleIdPropDef == null)
			{
				return currentCustom;
			}

			var styleNamePropDef = customProperties[ReportStyleName];

			var innerXml = string.Format(ReportStyleXml, styleIdPropDef.Value ?? string.Empty, styleNamePropDef?.Value ?? string.Empty);
			var updatedCustom = AddToCustom(currentCustom, innerXml);
			customProperties.Remove(styleIdPropDef);
			if (styleNamePropDef != null)
			{
				customProperties.Remove(styleNamePropDef);
			}
			return updatedCustom;
		}

		/// <summary>
		/// Palette counterpart of the style reader: PaletteId and PaletteName become
		/// CustomPaletteId and CustomPaletteName, and each is added only when its text is
		/// non-empty.
		/// </summary>
		private static CustomPropertyDefinitionCollection ConvertCustomWithPaletteToCustomProperties(Custom custom)
		{
			if (custom == null || string.IsNullOrEmpty(custom.InnerXML))
			{
				return new CustomPropertyDefinitionCollection();
			}
			var customPropDefCollection = new CustomPropertyDefinitionCollection();
			var paletteIdString = GetXmlElementInnerText(custom.InnerXML, PaletteId);
			if (!string.IsNullOrEmpty(paletteIdString))
			{
				customPropDefCollection.Add(new CustomPropertyDefinition(CustomPaletteId, paletteIdString));
			}
			var paletteNameString = GetXmlElementInnerText(custom.InnerXML, PaletteName);
			if (!string.IsNullOrEmpty(paletteNameString))
			{
				customPropDefCollection.Add(new CustomPropertyDefinition(CustomPaletteName, paletteNameString));
			}

			return customPropDefCollection;
		}

		/// <summary>
		/// Same flow as the style version, keyed on CustomPaletteId. It writes a CustomPaletteInfo
		/// fragment and removes the consumed palette properties from the collection passed in.
		/// </summary>
		private static Custom GetCustomWithPaletteFromCustomProperties(Custom currentCustom, CustomPropertyDefinitionCollection customProperties)
		{
			var paletteIdPropDef = customProperties[CustomPaletteId];
			if (paletteIdPropDef == null)
			{
				return currentCustom;
			}

			var paletteNamePropDef = customProperties[CustomPaletteName];

			var innerXml = string.Format(CustomPaletteInfoXml, paletteIdPropDef.Value ?? string.Empty, paletteNamePropDef?.Value ?? string.Empty);
			var updatedCustom = AddToCustom(currentCustom, innerXml);
			customProperties.Remove(paletteIdPropDef);
			if (paletteNamePropDef != null)
			{
				customProperties.Remove(paletteNamePropDef);
			}
			return updatedCustom;
		}

		/// <summary>
		/// Returns a new Custom rather than changing the current one. An empty InnerXML is replaced
		/// by the fragment; otherwise the fragment is appended after Environment.NewLine.
		/// </summary>
		private static Custom AddToCustom(Custom currentCustom, string value) => new Custom
			{InnerXML = currentCustom.InnerXML == string.Empty ? value : string.Join(Environment.NewLine, currentCustom.InnerXML, value)};

		/// <summary>
		/// Only the first matching element is read, and the text between its tags is returned. When
		/// no element is found, an empty string is returned, which the callers treat as absent.
		/// </summary>
		private static string GetXmlElementInnerText(string xml, string elementName)
		{
			var match = Regex.Match(xml, string.Format(XmlElementPattern, elementName));
			if (!match.Success || match.Groups.Count <= 1)
			{
				return string.Empty;
			}
			return match.Groups[1].Value;
		}
		#endregion Custom
	}
}
