/*
 * Declares how each ColumnSpec property maps to a JSON key: whether it is required, optional or a
 * collection, and its default value where one is set. Each call hands one lambda-selected property
 * to the shared MemberListBuilder with its key. Nested types (caption, boxSize, items) get their
 * own member setup through delegates stored on the DelegateCache. Only the Name call sets the key,
 * and most keys do not echo the property names, so any lookup or rename must go by the strings
 * here.
 */
using Newtonsoft.Json.Linq;
using GrapeCity.Documents.Excel.AutoIo.Styles;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class StyleSerializationMap : SourceGenerator
    {
        private sealed partial class DelegateCache
        {
            internal void RegisterPropertyMappings(MemberListBuilder<ColumnSpec> a)
            {
                // Extras is registered with the JObject type before any named member or the
                // RuleExtensions types are added to the same builder.
                a.WithJObject<JObject>(e => e.Extras);
                RuleExtensions.RegisterTypes(a);
                // The four double properties Left, Top, Width and Height map in turn to marginTop,
                // marginRight, marginBottom and marginLeft, and each has the default 2.
                a.Required<double?>(e => e.Left).Name("marginTop").Default(2);
                a.Required<double?>(e => e.Top).Name("marginRight").Default(2);
                a.Required<double?>(e => e.Width).Name("marginBottom").Default(2);
                a.Required<double?>(e => e.Height).Name("marginLeft").Default(2);
                // Caption, Prefix, Suffix and Format are required strings with no Default call,
                // unlike the string members further down that default to "".
                a.Required<string>(e => e.Caption).Name("buttonBackColor");
                a.Required<string>(e => e.Prefix).Name("padding");
                a.Required<string>(e => e.Suffix).Name("selectedBackColor");
                a.Required<string>(e => e.Format).Name("selectedForeColor");
                a.Required<int?>(e => e.Level).Name("selectionMode").Default(1);
                // The ?? assignment builds the delegate from Instance on first use and stores it,
                // so later registrations reuse the same callback object instead of creating a new
                // one.
                a.Optional<JsonTableData>(e => e.Font).Name("caption").Configure(MapDetMembersCallback ?? (MapDetMembersCallback = Instance.MapDetMembers));
                a.Required<string>(e => e.Color).Name("textTrue").Default("");
                a.Required<string>(e => e.Pattern).Name("textIndeterminate").Default("");
                a.Required<string>(e => e.Alignment).Name("textFalse").Default("");
                a.Required<bool?>(e => e.Wrap).Name("isThreeState").Default(false);
                a.Required<int?>(e => e.MinValue).Name("editorValueType").Default(0);
                a.Required<int?>(e => e.MaxValue).Name("itemHeight").Default(22);
                a.Required<bool?>(e => e.Required).Name("editable").Default(false);
                a.Required<int?>(e => e.Order).Name("maxDropDownItems").Default(20);
                // These link defaults are hex colour strings; changing them changes the fallback
                // for every column that leaves them unset.
                a.Required<string>(e => e.Title).Name("linkColor").Default("#0066cc");
                a.Required<string>(e => e.Subtitle).Name("visitedLinkColor").Default("#3399ff");
                a.Required<string>(e => e.Note).Name("linkToolTip").Default("");
                a.Required<int?>(e => e.Count).Name("target").Default(0);
                a.Required<string>(e => e.Placeholder).Name("link").Default("");
                a.Required<bool?>(e => e.Visible).Name("activeOnClick").Default(true);
                a.Optional<ShapeData>(e => e.Fill).Name("layout");
                // NumberFormat and DisplayFormat are both ListGroup but take the keys resolver and
                // resolvor, which differ by one letter and must stay exactly as written to stay
                // apart.
                a.Optional<ListGroup>(e => e.NumberFormat).Name("resolver");
                a.Optional<ListGroup>(e => e.DisplayFormat).Name("resolvor");
                a.Required<int?>(e => e.IndentLevel).Name("editorType").Default(1);
                a.Required<string>(e => e.Description).Name("format");
                // Value is a DoubleOrTextValue under boxSize, and its inner members are set up by
                // the cached style metrics callback.
                a.Optional<DoubleOrTextValue>(e => e.Value).Name("boxSize").Configure(MapStyleMetricsMembersCallback ?? (MapStyleMetricsMembersCallback = Instance.MapStyleMetricsMembers));
                a.Required<int?>(e => e.Ordinal).Name("direction");
                a.Required<bool?>(e => e.Selected).Name("isFlowLayout");
                // Many registers Cells as a collection of ConditionalSpec under items, with each
                // element set up by the cached callback.
                a.Many<ConditionalSpec>(e => e.Cells).Name("items").Configure(MapConditionalCellStyleMembersCallback ?? (MapConditionalCellStyleMembersCallback = Instance.MapCellStyleMembers));
                a.Optional<MarginSize>(e => e.Background).Name("itemSpacing");
                a.Required<double?>(e => e.X).Name("maxColumnCount");
                a.Required<double?>(e => e.Y).Name("maxRowCount");
                a.Required<string>(e => e.Tooltip).Name("text");
                a.Required<int?>(e => e.Index).Name("textAlign");
                a.Required<string>(e => e.Identifier).Name("typeName");
                a.Required<bool?>(e => e.Hidden).Name("allowFloat").Default(true);
                a.Required<bool?>(e => e.Protected).Name("forStartDate");
                // The five border refs map, in this order, to left, top, right, bottom and inside
                // text styles, so BorderRight reads topTextStyle and BorderTop reads
                // rightTextStyle.
                a.Optional<IndexedRef>(e => e.BorderLeft).Name("leftTextStyle");
                a.Optional<IndexedRef>(e => e.BorderRight).Name("topTextStyle");
                a.Optional<IndexedRef>(e => e.BorderTop).Name("rightTextStyle");
                a.Optional<IndexedRef>(e => e.BorderBottom).Name("bottomTextStyle");
                a.Optional<IndexedRef>(e => e.BorderDiagonal).Name("insideTextStyle");
                a.Required<bool?>(e => e.DiagonalUp).Name("showDefaultTips");
                a.Required<bool?>(e => e.DiagonalDown).Name("allowMoveOrResizeTask");
                a.Required<bool?>(e => e.Outline).Name("allowLinkTask");
                a.Required<bool?>(e => e.Shadow).Name("allowChangeProgress");
                a.Required<bool?>(e => e.Hyperlink).Name("allowDragNewTask");
                a.Required<string>(e => e.BorderColor).Name("backColor").Default("#f0f0f0");
                // OuterLeft, OuterRight and OuterTop map to the top, middle and bottom tier text
                // styles.
                a.Optional<IndexedRef>(e => e.OuterLeft).Name("topTierTextStyle");
                a.Optional<IndexedRef>(e => e.OuterRight).Name("middleTierTextStyle");
                a.Optional<IndexedRef>(e => e.OuterTop).Name("bottomTierTextStyle");
                a.Required<bool?>(e => e.ShowBorders).Name("allowDragScroll").Default(true);
                // Rotation is the only double here with a large default, 2048, under maxSize.
                a.Required<double?>(e => e.Rotation).Name("maxSize").Default(2048);
                a.Required<string>(e => e.TextAlignment).Name("accept").Default("");
                a.Required<bool?>(e => e.Justify).Name("isPreviewEnabled").Default(true);
                a.Required<bool?>(e => e.WrapText).Name("isDownloadEnabled").Default(true);
                a.Required<bool?>(e => e.ShrinkToFit).Name("isClearEnabled").Default(true);
                // Orientation is the last member, mapped to valuePath with no default.
                a.Required<string>(e => e.Orientation).Name("valuePath");
            }
        }
    }
}
