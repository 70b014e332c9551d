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
                a.Required<double?>(e => e.MarginTop).Name("marginTop").Default(2);
                a.Required<double?>(e => e.MarginRight).Name("marginRight").Default(2);
                a.Required<double?>(e => e.MarginBottom).Name("marginBottom").Default(2);
                a.Required<double?>(e => e.MarginLeft).Name("marginLeft").Default(2);
                a.Required<string>(e => e.ButtonBackColor).Name("buttonBackColor");
                a.Required<string>(e => e.Padding).Name("padding");
                a.Required<string>(e => e.SelectedBackColor).Name("selectedBackColor");
                a.Required<string>(e => e.SelectedForeColor).Name("selectedForeColor");
                a.Required<int?>(e => e.SelectionMode).Name("selectionMode").Default(1);
                // The mapping delegate is created on first use and kept in the cache field, so
                // later registrations reuse the same instance.
                a.Optional<JsonTableData>(e => e.Caption).Name("caption").Configure(DifferentialFormatAltCallback ?? (DifferentialFormatAltCallback = Instance.MapDetMembers));
                // The three check box texts default to empty strings rather than null.
                a.Required<string>(e => e.TextTrue).Name("textTrue").Default("");
                a.Required<string>(e => e.TextIndeterminate).Name("textIndeterminate").Default("");
                a.Required<string>(e => e.TextFalse).Name("textFalse").Default("");
                a.Required<bool?>(e => e.IsThreeState).Name("isThreeState").Default(false);
                a.Required<int?>(e => e.EditorValueType).Name("editorValueType").Default(0);
                a.Required<int?>(e => e.ItemHeight).Name("itemHeight").Default(22);
                a.Required<bool?>(e => e.Editable).Name("editable").Default(false);
                a.Required<int?>(e => e.MaxDropDownItems).Name("maxDropDownItems").Default(20);
                // The colour defaults are hex strings. The values stay strings and are not
                // converted to colour types.
                a.Required<string>(e => e.LinkColor).Name("linkColor").Default("#0066cc");
                a.Required<string>(e => e.VisitedLinkColor).Name("visitedLinkColor").Default("#3399ff");
                a.Required<string>(e => e.LinkToolTip).Name("linkToolTip").Default("");
                a.Required<int?>(e => e.Target).Name("target").Default(0);
                a.Required<string>(e => e.Link).Name("link").Default("");
                a.Required<bool?>(e => e.ActiveOnClick).Name("activeOnClick").Default(true);
                a.Optional<ShapeData>(e => e.Layout).Name("layout");
                a.Optional<ListGroup>(e => e.Resolver).Name("resolver");
                // This key is spelled "resolvor" and is separate from "resolver" above. Each JSON
                // key fills its own property, so changing either string makes that key's data stop
                // being read.
                a.Optional<ListGroup>(e => e.LegacyResolver).Name("resolvor");
                a.Required<int?>(e => e.EditorType).Name("editorType").Default(1);
                a.Required<string>(e => e.Format).Name("format");
                // This uses the same lazy caching as the caption mapping, but with a different
                // cache field and member mapper.
                a.Optional<DoubleOrTextValue>(e => e.BoxSize).Name("boxSize").Configure(ThemeColorsExtraCallback ?? (ThemeColorsExtraCallback = Instance.MapStyleMetricsMembers));
                a.Required<int?>(e => e.Direction).Name("direction");
                a.Required<bool?>(e => e.IsFlowLayout).Name("isFlowLayout");
                // Items is a collection, so the key holds an array of entries. Each entry is
                // mapped through the cached cell-style member mapper.
                a.Many<ConditionalSpec>(e => e.Items).Name("items").Configure(NumberFormatListAltCallback ?? (NumberFormatListAltCallback = Instance.MapCellStyleMembers));
                a.Optional<MarginSize>(e => e.ItemSpacing).Name("itemSpacing");
                a.Required<double?>(e => e.MaxColumnCount).Name("maxColumnCount");
                // The property names here do not match the JSON keys (Y, Tooltip, Index,
                // Identifier). The string literal alone decides the key, so renaming a property
                // leaves the JSON format unchanged.
                a.Required<double?>(e => e.Y).Name("maxRowCount");
                a.Required<string>(e => e.Tooltip).Name("text");
                a.Required<int?>(e => e.Index).Name("textAlign");
                a.Required<string>(e => e.Identifier).Name("typeName");
                a.Required<bool?>(e => e.AllowFloat).Name("allowFloat").Default(true);
                a.Required<bool?>(e => e.ForStartDate).Name("forStartDate");
                a.Optional<IndexedRef>(e => e.LeftTextStyle).Name("leftTextStyle");
                a.Optional<IndexedRef>(e => e.TopTextStyle).Name("topTextStyle");
                a.Optional<IndexedRef>(e => e.RightTextStyle).Name("rightTextStyle");
                a.Optional<IndexedRef>(e => e.BottomTextStyle).Name("bottomTextStyle");
                a.Optional<IndexedRef>(e => e.InsideTextStyle).Name("insideTextStyle");
                a.Required<bool?>(e => e.ShowDefaultTips).Name("showDefaultTips");
                a.Required<bool?>(e => e.AllowMoveOrResizeTask).Name("allowMoveOrResizeTask");
                a.Required<bool?>(e => e.AllowLinkTask).Name("allowLinkTask");
                a.Required<bool?>(e => e.AllowChangeProgress).Name("allowChangeProgress");
                a.Required<bool?>(e => e.AllowDragNewTask).Name("allowDragNewTask");
                a.Required<string>(e => e.BackColor).Name("backColor").Default("#f0f0f0");
                a.Optional<IndexedRef>(e => e.TopTierTextStyle).Name("topTierTextStyle");
                a.Optional<IndexedRef>(e => e.MiddleTierTextStyle).Name("middleTierTextStyle");
                a.Optional<IndexedRef>(e => e.BottomTierTextStyle).Name("bottomTierTextStyle");
                a.Required<bool?>(e => e.AllowDragScroll).Name("allowDragScroll").Default(true);
                // The default of 2048 is a double, so fractional sizes can round-trip.
                a.Required<double?>(e => e.MaxSize).Name("maxSize").Default(2048);
                a.Required<string>(e => e.Accept).Name("accept").Default("");
                a.Required<bool?>(e => e.IsPreviewEnabled).Name("isPreviewEnabled").Default(true);
                a.Required<bool?>(e => e.IsDownloadEnabled).Name("isDownloadEnabled").Default(true);
                a.Required<bool?>(e => e.IsClearEnabled).Name("isClearEnabled").Default(true);
                // Keys without a default (such as valuePath, direction and the permission flags)
                // have no fallback value declared here.
                a.Required<string>(e => e.ValuePath).Name("valuePath");
            }
        }
    }
}
