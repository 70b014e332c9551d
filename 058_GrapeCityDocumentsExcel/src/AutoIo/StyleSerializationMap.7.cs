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
                // The raw JSON object is attached before any typed member, so every mapping below
                // registers against the same builder state.
                a.WithJObject<JObject>(e => e.Json);
                RuleExtensions.RegisterTypes(a);
                // All four margins default to 2. Keep them consistent if one changes.
                a.Required<double?>(e => e.MarginTop).a("marginTop").c(2);
                a.Required<double?>(e => e.MarginRight).a("marginRight").c(2);
                a.Required<double?>(e => e.MarginBottom).a("marginBottom").c(2);
                a.Required<double?>(e => e.MarginLeft).a("marginLeft").c(2);
                a.Required<string>(e => e.ButtonBackColor).a("buttonBackColor");
                a.Required<string>(e => e.Padding).a("padding");
                a.Required<string>(e => e.SelectedBackColor).a("selectedBackColor");
                a.Required<string>(e => e.SelectedForeColor).a("selectedForeColor");
                a.Required<int?>(e => e.SelectionMode).a("selectionMode").c(1);
                // The mapping delegate is created on first use and kept in the cache field, so
                // later registrations reuse the same instance.
                a.Optional<JsonTableData>(e => e.Caption).a("caption").f(DifferentialFormatAltCallback ?? (DifferentialFormatAltCallback = Instance.MapDetMembers));
                // The three check box texts default to empty strings rather than null.
                a.Required<string>(e => e.TextTrue).a("textTrue").c("");
                a.Required<string>(e => e.TextIndeterminate).a("textIndeterminate").c("");
                a.Required<string>(e => e.TextFalse).a("textFalse").c("");
                a.Required<bool?>(e => e.IsThreeState).a("isThreeState").c(false);
                a.Required<int?>(e => e.EditorValueType).a("editorValueType").c(0);
                a.Required<int?>(e => e.ItemHeight).a("itemHeight").c(22);
                a.Required<bool?>(e => e.Editable).a("editable").c(false);
                a.Required<int?>(e => e.MaxDropDownItems).a("maxDropDownItems").c(20);
                // The colour defaults are hex strings. The values stay strings and are not
                // converted to colour types.
                a.Required<string>(e => e.LinkColor).a("linkColor").c("#0066cc");
                a.Required<string>(e => e.VisitedLinkColor).a("visitedLinkColor").c("#3399ff");
                a.Required<string>(e => e.LinkToolTip).a("linkToolTip").c("");
                a.Required<int?>(e => e.Target).a("target").c(0);
                a.Required<string>(e => e.Link).a("link").c("");
                a.Required<bool?>(e => e.ActiveOnClick).a("activeOnClick").c(true);
                a.Optional<ShapeData>(e => e.Layout).a("layout");
                a.Optional<ListGroup>(e => e.Resolver).a("resolver");
                // This key is spelled "resolvor" and is separate from "resolver" above. Each JSON
                // key fills its own property, so changing either string makes that key's data stop
                // being read.
                a.Optional<ListGroup>(e => e.LegacyResolver).a("resolvor");
                a.Required<int?>(e => e.EditorType).a("editorType").c(1);
                a.Required<string>(e => e.Format).Name("format");
                // This uses the same lazy caching as the caption mapping, but with a different
                // cache field and member mapper.
                a.Optional<DoubleOrTextValue>(e => e.BoxSize).a("boxSize").f(ThemeColorsExtraCallback ?? (ThemeColorsExtraCallback = Instance.MapStyleMetricsMembers));
                a.Required<int?>(e => e.Direction).a("direction");
                a.Required<bool?>(e => e.IsFlowLayout).a("isFlowLayout");
                // Items is a collection, so the key holds an array of entries. Each entry is
                // mapped through the cached cell-style member mapper.
                a.Many<ConditionalSpec>(e => e.Items).a("items").f(NumberFormatListAltCallback ?? (NumberFormatListAltCallback = Instance.MapCellStyleMembers));
                a.Optional<MarginSize>(e => e.ItemSpacing).a("itemSpacing");
                a.Required<double?>(e => e.MaxColumnCount).a("maxColumnCount");
                // The property names here do not match the JSON keys (Y, Tooltip, Index,
                // Identifier). The string literal alone decides the key, so renaming a property
                // leaves the JSON format unchanged.
                a.Required<double?>(e => e.Y).Name("maxRowCount");
                a.Required<string>(e => e.Tooltip).Name("text");
                a.Required<int?>(e => e.Index).Name("textAlign");
                a.Required<string>(e => e.Identifier).Name("typeName");
                a.Required<bool?>(e => e.AllowFloat).a("allowFloat").c(true);
                a.Required<bool?>(e => e.ForStartDate).a("forStartDate");
                a.Optional<IndexedRef>(e => e.LeftTextStyle).a("leftTextStyle");
                a.Optional<IndexedRef>(e => e.TopTextStyle).a("topTextStyle");
                a.Optional<IndexedRef>(e => e.RightTextStyle).a("rightTextStyle");
                a.Optional<IndexedRef>(e => e.BottomTextStyle).a("bottomTextStyle");
                a.Optional<IndexedRef>(e => e.InsideTextStyle).a("insideTextStyle");
                a.Required<bool?>(e => e.ShowDefaultTips).a("showDefaultTips");
                a.Required<bool?>(e => e.AllowMoveOrResizeTask).a("allowMoveOrResizeTask");
                a.Required<bool?>(e => e.AllowLinkTask).a("allowLinkTask");
                a.Required<bool?>(e => e.AllowChangeProgress).a("allowChangeProgress");
                a.Required<bool?>(e => e.AllowDragNewTask).a("allowDragNewTask");
                a.Required<string>(e => e.BackColor).a("backColor").c("#f0f0f0");
                a.Optional<IndexedRef>(e => e.TopTierTextStyle).a("topTierTextStyle");
                a.Optional<IndexedRef>(e => e.MiddleTierTextStyle).a("middleTierTextStyle");
                a.Optional<IndexedRef>(e => e.BottomTierTextStyle).a("bottomTierTextStyle");
                a.Required<bool?>(e => e.AllowDragScroll).a("allowDragScroll").c(true);
                // The default of 2048 is a double, so fractional sizes can round-trip.
                a.Required<double?>(e => e.MaxSize).a("maxSize").c(2048);
                a.Required<string>(e => e.Accept).a("accept").c("");
                a.Required<bool?>(e => e.IsPreviewEnabled).a("isPreviewEnabled").c(true);
                a.Required<bool?>(e => e.IsDownloadEnabled).a("isDownloadEnabled").c(true);
                a.Required<bool?>(e => e.IsClearEnabled).a("isClearEnabled").c(true);
                // Keys without a default (such as valuePath, direction and the permission flags)
                // have no fallback value declared here.
                a.Required<string>(e => e.ValuePath).a("valuePath");
            }
        }
    }
}
