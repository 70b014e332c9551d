/*
 * Converts report objects in both directions between the design-side JSON model (Rdl.Json.Design)
 * and PageReportModel. Most conversions come in pairs: model-to-design copies values almost as
 * they are, while design-to-model replaces each missing value with a default from ReportDefaults2,
 * an empty expression, an empty string or a zero length. A report item conversion sends its style,
 * action and custom properties through helpers, and the action helper in turn uses the
 * drillthrough, parameter, slice and apply-parameters converters. Report style and chart palette
 * information is kept as an XML fragment in a model item's Custom and as named custom properties
 * on the design side. Regex extraction moves it from the fragment into properties, and formatted
 * XML appended to Custom moves it back. Lookup tables also map designer type strings to model item
 * types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using static GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using PmExpression = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using PmFilter = GrapeCity.QuaveRen.PageReportModel.Filter;
using PmParameter = GrapeCity.QuaveRen.PageReportModel.Parameter;
using PmShape = GrapeCity.QuaveRen.PageReportModel.Shape;
using PmSorting = GrapeCity.QuaveRen.PageReportModel.SortByCollection;
using PmStyle = GrapeCity.QuaveRen.PageReportModel.Style;
using RdlAction = GrapeCity.QuaveRen.Rdl.Json.Design.Action;
using RdlDataRegion = GrapeCity.QuaveRen.Rdl.Json.Design.DataRegion;
using RdlDrillthrough = GrapeCity.QuaveRen.Rdl.Json.Design.Drillthrough;
using RdlFilter = GrapeCity.QuaveRen.Rdl.Json.Design.Filter;
using RdlGroup = GrapeCity.QuaveRen.Rdl.Json.Design.Group;
using RdlParameter = GrapeCity.QuaveRen.Rdl.Json.Design.Parameter;
using RdlReportItem = GrapeCity.QuaveRen.Rdl.Json.Design.ReportItem;
using RdlShape = GrapeCity.QuaveRen.Rdl.Json.Design.Shape;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Stateless helpers; the only static data are the read-only lookup tables and constants
    /// declared further down.
    /// </summary>
    internal static class ReportConverter
    {
        /// <summary>
        /// Model-to-design direction. Every value is copied without defaulting. GetStyle removes a
        /// "None" border default from shapes. CustomProperties is rebuilt from the
        /// StyleId/StyleName or PaletteId/PaletteName elements in source.Custom, and the model's
        /// own custom properties are appended after those entries.
        /// </summary>
        public static void ConvertReportItem(RdlReportItem target, PageReportModel.ReportItem source)
        {
            target.Name = source.Name;
            target.ZIndex = source.ZIndex;
            target.Style = GetStyle(source);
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
            target.CustomProperties = ConvertCustomPropertyDefinitions(source.Custom, source);
        }

        /// <summary>
        /// Design-to-model direction. Each nullable design value falls back to a model default
        /// (zero for ZIndex and the Left/Top lengths, "default" for LayerName, empty expressions
        /// for text). Width and Height are copied with no fallback.
        /// </summary>
        public static void ConvertReportItem(PageReportModel.ReportItem target, RdlReportItem source)
        {
            target.Name = source.Name;
            target.ZIndex = source.ZIndex ?? default;
            target.Style = GetStyle(source);
            target.Visibility = source.Visibility ?? new PageReportModel.Visibility();
            target.Label = source.Label ?? PmExpression.EmptyString;
            target.Bookmark = source.Bookmark ?? PmExpression.EmptyString;
            target.ToolTip = source.ToolTip ?? PmExpression.EmptyString;
            target.LayerName = source.LayerName ?? "default";
            target.KeepTogether = source.KeepTogether ?? default;
            target.DataElementName = source.DataElementName ?? string.Empty;
            target.DataElementOutput = source.DataElementOutput ?? ReportDefaults2.DataElementOutput;
            target.Left = source.Left ?? PageReportModel.Length.Zero;
            target.Top = source.Top ?? PageReportModel.Length.Zero;
            target.Width = source.Width;
            target.Height = source.Height;
            target.Action = ConvertAction(source.Action);
            // This must run before the custom properties are copied below. The combine helpers
            // remove the style or palette entries they fold into Custom XML from
            // source.CustomProperties, so those entries are not also added as plain custom
            // properties.
            target.Custom = ConvertCustomPropertyDefinitions(target.Custom, source.CustomProperties, source);

            // Tablix items drop all four reserved names, including any the combine step above left
            // in place. An example is palette entries on a non-chart item, which the style path
            // does not consume.
            if (target is PageReportModel.Tablix tablix)
            {
                tablix.CustomProperties.AddRange(
                    source.CustomProperties?.Where(
                        customProperty => !IgnoredCustomProperties.Contains(customProperty.Name)));
                return;
            }

            // Non-Tablix items receive every remaining design custom property, including any
            // reserved name the combine step left in place.
            target.CustomProperties.AddRange(source.CustomProperties);
        }

        /// <summary>
        /// For a design Shape, a missing style, a missing border default or the value "Inherit" all
        /// become a "None" border. This is the reverse of the model-side GetStyle, which clears
        /// "None". A null style on any other item becomes an empty model style.
        /// </summary>
        private static PmStyle GetStyle(RdlReportItem reportItem)
        {
            var style = reportItem.Style ?? new PmStyle();
            if (reportItem is RdlShape)
            {
                if (reportItem.Style == null
                    || reportItem.Style.BorderStyle.Default == null
                    || string.Equals(reportItem.Style.BorderStyle.Default.Expression, "Inherit"))
                    style.BorderStyle.Default = PmExpression.FromString("None");
            }

            return style;
        }

        /// <summary>
        /// Only shapes are changed. A "None" border default is cleared to null so that the design
        /// side sees no border value, and the design-to-model GetStyle turns that back into "None".
        /// </summary>
        private static PmStyle GetStyle(PageReportModel.ReportItem reportItem)
        {
            if (!(reportItem is PmShape))
                return reportItem.Style;

            var style = reportItem.Style;
            if (string.Equals(style.BorderStyle.Default.Expression, "None"))
                style.BorderStyle.Default = null;

            return style;
        }

        /// <summary>
        /// The two page-break flags of the model are folded into one BreakLocation value. Filters
        /// go through the array converter, so source.Filters must not be null.
        /// </summary>
        public static void ConvertDataRegion(RdlDataRegion target, PageReportModel.DataRegion source)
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
        /// The target's existing DataSetParameters and Filters collections are appended to, not
        /// replaced. A missing PageBreak uses ReportDefaults2.PageBreak and is then split back into
        /// the two booleans.
        /// </summary>
        public static void ConvertDataRegion(PageReportModel.DataRegion target, RdlDataRegion source)
        {
            target.DataSetName = source.DataSetName ?? string.Empty;
            target.DataSetParameters.AddRange(source.DataSetParameters ?? Enumerable.Empty<PmParameter>());
            var pageBreak = ConvertPageBreak(source.PageBreak ?? ReportDefaults2.PageBreak);
            target.PageBreakAtStart = pageBreak.AtStart;
            target.PageBreakAtEnd = pageBreak.AtEnd;
            target.NewPage = source.NewPage ?? default;
            target.NewSection = source.NewSection ?? default;
            target.Filters.AddRange(ConvertFilters(source.Filters ?? new RdlFilter[] { }));
            target.NoRows = source.NoRowsMessage ?? PmExpression.EmptyString;
            target.PageName = source.PageName ?? PmExpression.EmptyString;
        }

        /// <summary>
        /// Each model filter becomes a design filter tagged with Type "filter". A null expression
        /// becomes an empty expression, and the value list is passed by reference as it is. The
        /// list must not be null, because its Count sizes the result.
        /// </summary>
        public static RdlFilter[] ConvertFilters(IList<PmFilter> filters)
        {
            var result = new RdlFilter[filters.Count];
            for (var i = 0; i < result.Length; i++)
            {
                var filter = filters[i];
                result[i] = new()
                {
                    Type = "filter",
                    FilterExpression = filter.FilterExpression ?? PmExpression.EmptyString,
                    FilterValues = filter.FilterValues,
                    Operator = filter.Operator
                };
            }

            return result;
        }

        /// <summary>
        /// FilterValues are added into each new model filter's own collection, and a null design
        /// list adds nothing. A missing operator uses ReportDefaults2.Operator.
        /// </summary>
        public static PmFilter[] ConvertFilters(RdlFilter[] filters)
        {
            var result = new PmFilter[filters.Length];
            for (var i = 0; i < result.Length; i++)
            {
                var filter = filters[i];
                result[i] = new()
                {
                    FilterExpression = filter.FilterExpression ?? PmExpression.EmptyString,
                    Operator = filter.Operator ?? ReportDefaults2.Operator
                };
                result[i].FilterValues.AddRange(filter.FilterValues ?? new());
            }

            return result;
        }

        /// <summary>
        /// Splits a BreakLocation into two flags. For example, Start gives AtStart = true and AtEnd
        /// = false. None and any unlisted value fall to the default branch, which clears both
        /// flags.
        /// </summary>
        public static PageBreakLocation ConvertPageBreak(BreakLocation breakLocation)
        {
            var result = new PageBreakLocation();
            switch (breakLocation)
            {
                case BreakLocation.StartAndEnd:
                    result.AtStart = true;
                    result.AtEnd = true;
                    break;
                case BreakLocation.Start:
                    result.AtStart = true;
                    result.AtEnd = false;
                    break;
                case BreakLocation.End:
                    result.AtStart = false;
                    result.AtEnd = true;
                    break;
                default:
                    result.AtStart = false;
                    result.AtEnd = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// The inverse of the split above. (true, false) gives Start, (false, true) gives End, both
        /// true gives StartAndEnd, and both false gives None.
        /// </summary>
        public static BreakLocation ConvertPageBreak(bool pageBreakAtStart, bool pageBreakAtEnd)
        {
            if (pageBreakAtStart && pageBreakAtEnd)
                return BreakLocation.StartAndEnd;
            if (pageBreakAtStart && !pageBreakAtEnd)
                return BreakLocation.Start;
            if (!pageBreakAtStart && pageBreakAtEnd)
                return BreakLocation.End;
            return BreakLocation.None;
        }

        /// <summary>
        /// A null sort collection gives an empty array. Each SortBy becomes a SortExpression with
        /// its direction and expression copied unchanged.
        /// </summary>
        public static SortExpression[] ConvertSorting(PmSorting sorting)
        {
            return (sorting ?? Enumerable.Empty<SortBy>())
                .Select(s => new SortExpression
                {
                    Direction = s.Direction,
                    Value = s.SortExpression
                }).ToArray();
        }

        /// <summary>
        /// Null input gives an empty result. A missing direction uses
        /// ReportDefaults2.SortByDirection, and a missing value becomes an empty expression.
        /// ToArray materializes the result at once, not lazily.
        /// </summary>
        public static IEnumerable<SortBy> ConvertSorting(IEnumerable<SortExpression> sorting)
        {
            return (sorting ?? Enumerable.Empty<SortExpression>())
                .Select(s => new SortBy
                {
                    Direction = s.Direction ?? ReportDefaults2.SortByDirection,
                    SortExpression = s.Value ?? PmExpression.EmptyString
                }).ToArray();
        }

        /// <summary>
        /// Returns null for a null grouping. The model's nested PageBreak object is flattened into
        /// three design fields. When it is null, PageBreak and PageBreakDisabled fall back to
        /// ReportDefaults2 and NewPage falls back to StartNewPage.Next.
        /// </summary>
        public static RdlGroup ConvertGrouping(Grouping grouping)
        {
            if (grouping == null)
                return null;

            var rdlGroup = new RdlGroup
            {
                Name = grouping.Name,
                DocumentMapLabel = grouping.Label,
                GroupExpressions = (grouping.GroupExpressions ?? Enumerable.Empty<PmExpression>()).ToArray(),
                Filters = ConvertFilters(grouping.Filters),
                PageBreak = grouping.PageBreak?.BreakLocation ?? ReportDefaults2.PageBreak,
                NewPage = grouping.PageBreak?.NewPage ?? PageReportModel.StartNewPage.Next,
                PageBreakDisabled = grouping.PageBreak?.Disabled ?? ReportDefaults2.PageBreakDisabled,
                DataElementName = grouping.DataElementName,
                DataCollectionName = grouping.DataCollectionName,
                DataElementOutput = grouping.DataElementOutput,
                ParentGroup = grouping.Parent,
                PrintFooterAtBottom = grouping.PrintFooterAtBottom,
                NewSection = grouping.NewSection,
            };

            return rdlGroup;
        }

        /// <summary>
        /// Reverse of the conversion above. The three flat page-break fields are gathered into a
        /// new PageBreak object with defaults. Group expressions and filters are appended into the
        /// new grouping's own collections, and null inputs add nothing.
        /// </summary>
        public static Grouping ConvertGrouping(RdlGroup grouping)
        {
            if (grouping == null)
                return null;

            var pmGrouping = new Grouping
            {
                Name = grouping.Name,
                Label = grouping.DocumentMapLabel ?? PmExpression.EmptyString,
                DataElementName = grouping.DataElementName ?? string.Empty,
                DataCollectionName = grouping.DataCollectionName ?? string.Empty,
                DataElementOutput = grouping.DataElementOutput ?? ReportDefaults2.GroupingDataElementOutput,
                Parent = grouping.ParentGroup ?? PmExpression.EmptyString,
                PageBreak = new PageReportModel.PageBreak
                {
                    BreakLocation = grouping.PageBreak ?? ReportDefaults2.PageBreak,
                    NewPage = grouping.NewPage ?? default,
                    Disabled = grouping.PageBreakDisabled ?? ReportDefaults2.PageBreakDisabled
                },
                PrintFooterAtBottom = grouping.PrintFooterAtBottom ?? default,
                NewSection = grouping.NewSection ?? default
            };

            pmGrouping.GroupExpressions.AddRange(grouping.GroupExpressions ?? Enumerable.Empty<PmExpression>());
            pmGrouping.Filters.AddRange(ConvertFilters(grouping.Filters ?? new RdlFilter[] { }));
            return pmGrouping;
        }

        /// <summary>
        /// A null sequence gives an empty array, not null. Each entry is tagged with Type
        /// "parameter".
        /// </summary>
        public static RdlParameter[] ConvertParameter(IEnumerable<PmParameter> parameters)
        {
            if (parameters == null)
                return new RdlParameter[0];

            return parameters.Select(parameter => new RdlParameter
            {
                ParameterName = parameter.Name,
                Value = parameter.Value,
                Omit = parameter.Omit,
                Type = "parameter"
            }).ToArray();
        }

        /// <summary>
        /// Unlike the other direction, null input returns null. The Select is not materialized, so
        /// each enumeration of the result creates new PmParameter objects.
        /// </summary>
        public static IEnumerable<PmParameter> ConvertParameter(RdlParameter[] parameters)
        {
            if (parameters == null)
                return null;

            return parameters.Select(parameter => new PmParameter
            {
                Name = parameter.ParameterName,
                Value = parameter.Value ?? PmExpression.EmptyString,
                Omit = parameter.Omit ?? ReportDefaults2.Omit
            });
        }

        /// <summary>
        /// Returns null when there is no drillthrough or its ReportName is empty, so no
        /// drillthrough is written. The cast selects the IEnumerable overload of ConvertParameter
        /// instead of the array overload.
        /// </summary>
        public static RdlDrillthrough ConvertDrillthrough(PageReportModel.Drillthrough drillthrough)
        {
            if (drillthrough == null || drillthrough.ReportName.IsNullOrEmpty())
                return null;

            return new RdlDrillthrough
            {
                ReportName = drillthrough.ReportName,
                Parameters = ConvertParameter((IEnumerable<PmParameter>)drillthrough.Parameters)
            };
        }

        /// <summary>
        /// Never returns null. A missing design drillthrough yields an empty model Drillthrough,
        /// which ConvertAction relies on when it reads ReportName and Parameters without a check.
        /// </summary>
        public static PageReportModel.Drillthrough ConvertDrillthrough(RdlDrillthrough drillthrough)
        {
            if (drillthrough == null)
                return new PageReportModel.Drillthrough();

            var result = new PageReportModel.Drillthrough
            {
                ReportName = drillthrough.ReportName ?? PmExpression.EmptyString,
            };
            result.Parameters.AddRange(ConvertParameter(drillthrough.Parameters));
            return result;
        }

        /// <summary>
        /// A null slice or one with no slicers gives null, so an empty slice is never written to
        /// the design side.
        /// </summary>
        public static Slice ConvertSlice(SliceAction slice)
        {
            if (slice != null && slice.Slicers.Count != 0)
            {
                return new Slice
                {
                    Slicers = slice.Slicers.ToArray()
                };
            }

            return null;
        }

        /// <summary>
        /// The inverse of the slice conversion above. A missing or empty slicer array gives null,
        /// otherwise the slicers are copied into a new SliceAction's collection.
        /// </summary>
        public static SliceAction ConvertSlice(Slice slice)
        {
            if (slice == null || slice.Slicers.Length == 0)
                return null;

            var result = new SliceAction();
            result.Slicers.AddRange(slice.Slicers);
            return result;
        }

        /// <summary>
        /// Same rule as for slices: a null action or one with no parameters gives null.
        /// </summary>
        public static ApplyParameters ConvertApplyParameters(ApplyParametersAction applyParameters)
        {
            if (applyParameters != null && applyParameters.Parameters.Count != 0)
            {
                return new ApplyParameters
                {
                    Parameters = applyParameters.Parameters.ToArray()
                };
            }

            return null;
        }

        /// <summary>
        /// A missing or empty parameter array gives null; otherwise the parameters are copied into
        /// a new action's collection.
        /// </summary>
        public static ApplyParametersAction ConvertApplyParameters(ApplyParameters applyParameters)
        {
            if (applyParameters == null || applyParameters.Parameters.Length == 0)
                return null;

            var result = new ApplyParametersAction();
            result.Parameters.AddRange(applyParameters.Parameters);
            return result;
        }

        /// <summary>
        /// A null model action gives null. Each sub-action uses its converter, which may itself
        /// return null when empty.
        /// </summary>
        public static RdlAction ConvertAction(PageReportModel.Action action)
        {
            if (action == null)
                return null;

            return new RdlAction
            {
                BookmarkLink = action.BookmarkLink,
                Hyperlink = action.Hyperlink,
                Drillthrough = ConvertDrillthrough(action.Drillthrough),
                Slice = ConvertSlice(action.Slice),
                ApplyParameters = ConvertApplyParameters(action.ApplyParameters)
            };
        }

        /// <summary>
        /// A null design action gives an empty model Action, not null. The drillthrough is copied
        /// field by field into the new action's own Drillthrough object instead of replacing that
        /// object.
        /// </summary>
        public static PageReportModel.Action ConvertAction(RdlAction action)
        {
            if (action == null)
                return new PageReportModel.Action();

            var result = new PageReportModel.Action
            {
                BookmarkLink = action.BookmarkLink ?? PmExpression.EmptyString,
                Hyperlink = action.Hyperlink ?? PmExpression.EmptyString
            };
            var drillthrough = ConvertDrillthrough(action.Drillthrough);
            result.Drillthrough.ReportName = drillthrough.ReportName;
            result.Drillthrough.Parameters.AddRange(drillthrough.Parameters);

            result.Slice = ConvertSlice(action.Slice);
            result.ApplyParameters = ConvertApplyParameters(action.ApplyParameters);
            return result;
        }

        /// <summary>
        /// Mutates and returns the style that was passed in. A "Transparent" border style is
        /// replaced by "None" with the same width and color. Then every font, line, padding and
        /// border-width length expression is passed through NormalizeLengthExpression.
        /// </summary>
        public static PageReportModel.Style NormalizeStyle(PageReportModel.Style style)
        {
            if (style == null)
                return null;

            if (style.Border.Style.ToString() == "Transparent")
            {
                style.Border = new PageReportModel.Border(
                    (PmExpression)"None",
                    style.Border.Width,
                    style.Border.Color
                );
            }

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
        /// Normalizes the default and all four corner radii in place and returns the same object;
        /// null gives null.
        /// </summary>
        public static RoundingRadius NormalizeRoundingRadius(RoundingRadius rr)
        {
            if (rr == null)
                return null;

            rr.Default = LengthExpressionExtensions.NormalizeLengthExpression(rr.Default);
            rr.TopLeft = LengthExpressionExtensions.NormalizeLengthExpression(rr.TopLeft);
            rr.TopRight = LengthExpressionExtensions.NormalizeLengthExpression(rr.TopRight);
            rr.BottomRight = LengthExpressionExtensions.NormalizeLengthExpression(rr.BottomRight);
            rr.BottomLeft = LengthExpressionExtensions.NormalizeLengthExpression(rr.BottomLeft);

            return rr;
        }

        /// <summary>
        /// Compares the expression text exactly with each enum name. Any other text, such as a
        /// dynamic expression or a different case, gives Portrait.
        /// </summary>
        public static PageReportModel.PaperOrientation ConvertOrientation(PmExpression pageOrientation)
        {
            if (pageOrientation.Expression == PageReportModel.PaperOrientation.Portrait.ToString())
                return PageReportModel.PaperOrientation.Portrait;
            if (pageOrientation.Expression == PageReportModel.PaperOrientation.Landscape.ToString())
                return PageReportModel.PaperOrientation.Landscape;
            return PageReportModel.PaperOrientation.Portrait;
        }

        /// <summary>
        /// A null orientation is written as the enum's default (zero) value, formatted by ToString.
        /// </summary>
        public static PmExpression ConvertOrientation(PageReportModel.PaperOrientation? pageOrientation)
        {
            return PmExpression.FromString(pageOrientation.GetValueOrDefault().ToString());
        }

        /// <summary>
        /// {0} is replaced by the element name. The non-greedy group captures the text of the first
        /// such element only, and because '.' does not match a newline, a value that spans lines is
        /// not found.
        /// </summary>
        private const string XmlElementPattern = @"<{0}>(.*?)</{0}>";
        /// <summary>
        /// Fragment appended to Custom for report styles. {0} is the style id and {1} the style
        /// name, each on its own tab-indented line.
        /// </summary>
        private const string ReportStyleXml = "<ReportStyle>\r\n\t<StyleId>{0}</StyleId>\r\n\t<StyleName>{1}</StyleName>\r\n</ReportStyle>";
        /// <summary>
        /// ReportStyleId and ReportStyleName are the design-side custom property names. StyleId and
        /// StyleName are the XML element names inside Custom.
        /// </summary>
        private const string ReportStyleId = "ReportStyleId";
        private const string StyleId = "StyleId";
        private const string ReportStyleName = "ReportStyleName";
        private const string StyleName = "StyleName";

        /// <summary>
        /// Chart palette counterpart of the report style fragment, with the same layout. It is used
        /// only for DV charts.
        /// </summary>
        private const string CustomPaletteInfoXml = "<CustomPaletteInfo>\r\n\t<PaletteId>{0}</PaletteId>\r\n\t<PaletteName>{1}</PaletteName>\r\n</CustomPaletteInfo>";
        private const string CustomPaletteId = "CustomPaletteId";
        private const string PaletteId = "PaletteId";
        private const string CustomPaletteName = "CustomPaletteName";
        private const string PaletteName = "PaletteName";

        /// <summary>
        /// Result of splitting a BreakLocation into its start and end flags.
        /// </summary>
        public struct PageBreakLocation
        {
            public bool AtStart { get; set; }
            public bool AtEnd { get; set; }
        }

        /// <summary>
        /// Maps designer type keys to model item types. Several keys share CustomReportItem, so a
        /// reverse lookup by type cannot tell them apart, and GetDesignerType uses the custom item
        /// table for those items instead.
        /// </summary>
        private static Dictionary<string, Type> DesignerTypeToRomSystemTypeDictionary = new()
        {
            {"bandedlist", typeof(PageReportModel.CustomReportItem)},
            {"barcode", typeof(PageReportModel.CustomReportItem)},
            {"bullet", typeof(PageReportModel.CustomReportItem)},
            {"calendar", typeof(PageReportModel.CustomReportItem)},
            {"chart", typeof(PageReportModel.Chart)},
            {"dvchart", typeof(PageReportModel.DV.Chart)},
            {"checkbox", typeof(PageReportModel.CheckBox)},
            {"rectangle", typeof(PageReportModel.Container)},
            {"formattedtext", typeof(PageReportModel.CustomReportItem)},
            {"image", typeof(PageReportModel.Image)},
            {"inputfield", typeof(PageReportModel.CustomReportItem)},
            {"line", typeof(PageReportModel.Line)},
            {"list", typeof(PageReportModel.List)},
            {"map", typeof(PageReportModel.Map)},
            {"matrix", typeof(PageReportModel.Matrix)},
            {"overflowplaceholder", typeof(PageReportModel.OverflowPlaceHolder)},
            {"shape", typeof(PageReportModel.Shape)},
            {"sparkline", typeof(PageReportModel.CustomReportItem)},
            {"subreport", typeof(PageReportModel.Subreport)},
            {"table", typeof(PageReportModel.Table)},
            {"tableofcontents", typeof(PageReportModel.TableOfContents)},
            {"tablix", typeof(PageReportModel.Tablix)},
            {"textbox", typeof(PageReportModel.TextBox)},
            {"partitem", typeof(PageReportModel.PartItem)},
            {"contentplaceholder", typeof(PageReportModel.CustomReportItem)}
        };

        /// <summary>
        /// For custom report items, maps each designer key to the model's Type string. The reverse
        /// lookup uses exact string equality on the value.
        /// </summary>
        private static Dictionary<string, string> CriDesignerTypeToRomTypeDictionary = new()
        {
            {"bandedlist", "BandedList"},
            {"barcode", "Barcode"},
            {"bullet", "Bullet"},
            {"calendar", "Calendar"},
            {"formattedtext", "FormattedText"},
            {"inputfield", "InputField"},
            {"sparkline", "Sparkline"},
            {"contentplaceholder", "ContentPlaceHolder"}
        };

        /// <summary>
        /// Reverse lookup by a linear scan of dictionary values. A CustomReportItem is resolved by
        /// its Type string, for example "Barcode" gives "barcode". Any other item is matched on its
        /// exact runtime type, so a subclass of a listed type is not found and throws.
        /// </summary>
        public static string GetDesignerType(PageReportModel.ReportItem reportItem)
        {
            if (reportItem == null)
                throw new ArgumentNullException("reportItem");
            if (reportItem is PageReportModel.CustomReportItem)
            {
                var criType = (reportItem as PageReportModel.CustomReportItem).Type;
                if (CriDesignerTypeToRomTypeDictionary.ContainsValue(criType))
                    return CriDesignerTypeToRomTypeDictionary.First(a => a.Value == criType).Key;
                throw new Exception(string.Format("There exists no CustomReportItem of Type '{0}'.", criType));
            }

            var type = reportItem.GetType();
            if (DesignerTypeToRomSystemTypeDictionary.ContainsValue(type))
                return DesignerTypeToRomSystemTypeDictionary.First(a => a.Value == type).Key;
            throw new Exception(string.Format("There exists no ReportItem of Type '{0}'.", type.FullName));
        }

        /// <summary>
        /// The dictionary uses the default case-sensitive comparer, so "Barcode" is not found and
        /// throws, while "barcode" gives "Barcode".
        /// </summary>
        public static string GetCustomReportItemRomType(string designerType)
        {
            if (string.IsNullOrEmpty(designerType))
                throw new ArgumentException("Designer type cannot be null or empty", "designerType");
            if (CriDesignerTypeToRomTypeDictionary.ContainsKey(designerType))
                return CriDesignerTypeToRomTypeDictionary[designerType];
            throw new Exception(string.Format("There exists no ROM type corresponding to '{0}' Designer type.",
                designerType));
        }

        /// <summary>
        /// Same case-sensitive lookup, returning the model System.Type. All eight custom item keys
        /// give CustomReportItem.
        /// </summary>
        public static Type GetRomSystemType(string designerType)
        {
            if (string.IsNullOrEmpty(designerType))
                throw new ArgumentException("Designer type cannot be null or empty", "designerType");
            if (DesignerTypeToRomSystemTypeDictionary.ContainsKey(designerType))
                return DesignerTypeToRomSystemTypeDictionary[designerType];
            throw new Exception(string.Format("There exists no ROM type corresponding to '{0}' Designer type.",
                designerType));
        }

        /// <summary>
        /// DV charts read palette elements from Custom, and every other item reads style elements.
        /// The item's own custom properties are appended after the extracted entries.
        /// </summary>
        private static PageReportModel.CustomPropertyDefinitionCollection ConvertCustomPropertyDefinitions(
            PageReportModel.Custom custom,
            PageReportModel.ReportItem reportItem)
        {
            PageReportModel.CustomPropertyDefinitionCollection definitions = reportItem is PageReportModel.DV.Chart
                ? GetCustomPropertyDefinitionsForChart(custom)
                : GetCustomPropertyDefinitions(custom);
            definitions.AddRange(reportItem.CustomProperties);
            return definitions;
        }

        /// <summary>
        /// Empty or missing design properties leave the existing Custom as it is. Otherwise DV
        /// charts fold palette entries into Custom and other items fold style entries into it.
        /// </summary>
        private static PageReportModel.Custom ConvertCustomPropertyDefinitions(PageReportModel.Custom custom,
            PageReportModel.CustomPropertyDefinitionCollection definitions, RdlReportItem reportItem)
        {
            if (definitions == null || definitions.Count == 0)
                return custom;
            return reportItem is DVChart
                ? CombineCustomPropertyDefinitionsForChart(custom, definitions)
                : CombineCustomPropertyDefinitions(custom, definitions);
        }

        /// <summary>
        /// Reads the first StyleId and StyleName element texts. For example, InnerXML containing
        /// &lt;StyleId&gt;s1&lt;/StyleId&gt; yields ReportStyleId = "s1". Empty values add no
        /// entry, so an empty Custom gives an empty collection.
        /// </summary>
        private static PageReportModel.CustomPropertyDefinitionCollection GetCustomPropertyDefinitions(
            PageReportModel.Custom custom)
        {
            if (custom == null || string.IsNullOrEmpty(custom.InnerXML))
                return new PageReportModel.CustomPropertyDefinitionCollection();

            var result = new PageReportModel.CustomPropertyDefinitionCollection();
            var styleId = GetValueByRegexMatching(custom.InnerXML, StyleId);
            if (!string.IsNullOrEmpty(styleId))
                result.Add(new PageReportModel.CustomPropertyDefinition(ReportStyleId, styleId));

            var styleName = GetValueByRegexMatching(custom.InnerXML, StyleName);
            if (!string.IsNullOrEmpty(styleName))
                result.Add(new PageReportModel.CustomPropertyDefinition(ReportStyleName, styleName));

            return result;
        }

        /// <summary>
        /// Nothing happens unless a ReportStyleId entry exists, since a null lookup result is
        /// treated as absent. A missing name becomes an empty StyleName element. Both entries are
        /// then removed from the collection passed in, which the caller depends on.
        /// </summary>
        private static PageReportModel.Custom CombineCustomPropertyDefinitions(PageReportModel.Custom custom,
            PageReportModel.CustomPropertyDefinitionCollection definitions)
        {
            var styleId = definitions[ReportStyleId];
            if (styleId == null)
                return custom;
            var styleName = definitions[ReportStyleName];

            var innerXml = string.Format(ReportStyleXml, styleId.Value ?? string.Empty, styleName?.Value ?? string.Empty);
            var result = AddCustomWithDefaultInnerXml(custom, innerXml);

            definitions.Remove(styleId);
            definitions.Remove(styleName);
            return result;
        }

        /// <summary>
        /// Palette version of the style extraction above, mapping PaletteId and PaletteName
        /// elements to CustomPaletteId and CustomPaletteName entries.
        /// </summary>
        private static PageReportModel.CustomPropertyDefinitionCollection GetCustomPropertyDefinitionsForChart(
            PageReportModel.Custom custom)
        {
            if (custom == null || string.IsNullOrEmpty(custom.InnerXML))
                return new PageReportModel.CustomPropertyDefinitionCollection();

            var result = new PageReportModel.CustomPropertyDefinitionCollection();
            var paletteId = GetValueByRegexMatching(custom.InnerXML, PaletteId);
            if (!string.IsNullOrEmpty(paletteId))
                result.Add(new PageReportModel.CustomPropertyDefinition(CustomPaletteId, paletteId));

            var paletteName = GetValueByRegexMatching(custom.InnerXML, PaletteName);
            if (!string.IsNullOrEmpty(paletteName))
                result.Add(new PageReportModel.CustomPropertyDefinition(CustomPaletteName, paletteName));

            return result;
        }

        /// <summary>
        /// Requires a CustomPaletteId entry; a missing name becomes an empty element. The consumed
        /// entries are removed from the caller's collection so they are not copied again as plain
        /// custom properties.
        /// </summary>
        private static PageReportModel.Custom CombineCustomPropertyDefinitionsForChart(PageReportModel.Custom custom,
            PageReportModel.CustomPropertyDefinitionCollection definitions)
        {
            var paletteId = definitions[CustomPaletteId];
            if (paletteId == null)
                return custom;
            var paletteName = definitions[CustomPaletteName];

            var innerXml = string.Format(CustomPaletteInfoXml, paletteId.Value ?? string.Empty,
                paletteName?.Value ?? string.Empty);
            var result = AddCustomWithDefaultInnerXml(custom, innerXml);

            definitions.Remove(paletteId);
            definitions.Remove(paletteName);
            return result;
        }

        /// <summary>
        /// Always returns a new Custom. When the existing InnerXML is exactly empty, the fragment
        /// stands alone. Otherwise it is appended to the existing XML after Environment.NewLine.
        /// </summary>
        private static PageReportModel.Custom AddCustomWithDefaultInnerXml(PageReportModel.Custom custom,
            string defaultValue)
        {
            var result = new PageReportModel.Custom();
            result.InnerXML = custom.InnerXML == string.Empty
                ? defaultValue
                : string.Join(Environment.NewLine, custom.InnerXML, defaultValue);
            return result;
        }

        /// <summary>
        /// Missing elements give an empty string, which the callers treat as "no entry". The
        /// element name is inserted into the pattern unescaped, which works for the constant names
        /// used here.
        /// </summary>
        private static string GetValueByRegexMatching(string source, string xmlElement)
        {
            var match = Regex.Match(source, string.Format(XmlElementPattern, xmlElement));
            if (!match.Success || match.Groups.Count <= 1)
                return string.Empty;

            return match.Groups[1].Value;
        }

        /// <summary>
        /// Reserved names removed from Tablix custom properties, because their content is carried
        /// in the Custom XML fragment instead.
        /// </summary>
        private static readonly HashSet<string> IgnoredCustomProperties = new(new[]
        {
            ReportStyleId,
            ReportStyleName,
            CustomPaletteId,
            CustomPaletteName
        });
    }
}
