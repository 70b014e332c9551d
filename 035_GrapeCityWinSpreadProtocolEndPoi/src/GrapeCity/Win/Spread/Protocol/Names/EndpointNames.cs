/*
 * Maps each design-time editor operation to a fixed string key made of a full editor type name, a
 * slash, and an operation name. The keys fall into two kinds. Collection editors expose an item
 * list with fetch, refresh-after-edit and OK-commit keys, and most also have add, remove and
 * reorder keys. Single-dialog editors have one Show key. Spreadsheet collection editors sit under
 * the spread design namespace prefix and chart element editors under the chart design prefix; the
 * about, default group and skin dialogs sit under neither. The class holds no state; each member
 * is a public const string.
 */
namespace GrapeCity.Win.Spread.Protocol.Names
{
    /// <summary>
    /// Because the members are const, each referencing assembly copies the text into its own code
    /// at compile time. An edited value reaches callers only after they are recompiled, while a
    /// renamed member breaks them at build time. No two constants here share a value, so a new key
    /// needs a distinct type prefix or operation name.
    /// </summary>
    public static class EndpointNames
    {
        // SheetCollectionEditor
        public const string AddSheetItem = "FarPoint.Win.Spread.Design.SheetCollectionEditor/AddSheetItem";
        /// <summary>
        /// The sheet editor spells each operation with the word Sheet (AddSheetItem, GetSheetItems,
        /// RemoveSheetItem). The later collection groups use generic names such as AddItem and
        /// GetItems, so sheet keys cannot be built by swapping the type prefix of another group's
        /// key.
        /// </summary>
        public const string GetSheetItems = "FarPoint.Win.Spread.Design.SheetCollectionEditor/GetSheetItems";
        public const string GetUpdatedSheetItem = "FarPoint.Win.Spread.Design.SheetCollectionEditor/GetUpdatedSheetItem";
        /// <summary>
        /// The commit key names the collection (SheetCollectionOKClick) instead of a generic
        /// OKClick. Every collection group in this class follows that pattern, which makes each OK
        /// operation name differ per group even where the other operation names repeat.
        /// </summary>
        public const string SheetCollectionOKClick = "FarPoint.Win.Spread.Design.SheetCollectionEditor/SheetCollectionOKClick";
        /// <summary>
        /// The sheet group is the only one in this class with a cancel key. Every other collection
        /// editor lists only an OK commit, so a cancel for those editors has no key here.
        /// </summary>
        public const string SheetCollectionCancelClick = "FarPoint.Win.Spread.Design.SheetCollectionEditor/SheetCollectionCancelClick";
        public const string RemoveSheetItem = "FarPoint.Win.Spread.Design.SheetCollectionEditor/RemoveSheetItem";
        /// <summary>
        /// This is the one key in the class that asks about protection state rather than about the
        /// item list. It sits under the sheet collection editor prefix, not under a separate type.
        /// </summary>
        public const string GetIsProtectedStructure = "FarPoint.Win.Spread.Design.SheetCollectionEditor/GetIsProtectedStructure";
        /// <summary>
        /// The member is called MoveUpSheetItem, but its text ends in plain MoveUp, the same
        /// operation text the other groups use. Only the type prefix before the slash tells these
        /// keys apart, and callers receive the string, not the member name.
        /// </summary>
        public const string MoveUpSheetItem = "FarPoint.Win.Spread.Design.SheetCollectionEditor/MoveUp";
        public const string MoveDownSheetItem = "FarPoint.Win.Spread.Design.SheetCollectionEditor/MoveDown";
        /// <summary>
        /// No other group has a selection key, so code that handles a chosen sheet has no
        /// equivalent for the other collections.
        /// </summary>
        public const string SelectedSheetItem = "FarPoint.Win.Spread.Design.SheetCollectionEditor/SelectedSheetItem";

        // AboutDialogBox
        public const string ShowAboutEditor = "FarPoint.Win.AboutEditor/ShowAboutEditor";

        // DefaultGroupEditor
        public const string ShowDefaultGroupEditor = "FarPoint.Win.Spread.DefaultGroupEditor/ShowDefaultGroupEditor";

        // SkinEditor
        public const string ShowSheetSkinEditor = "FarPoint.Win.Spread.SheetSkinEditor/ShowSheetSkinEditor";
        /// <summary>
        /// The three skin and button keys grouped under one heading each carry their own type
        /// before the slash. They are three separate editors, not three operations of one editor,
        /// and none of them sits under the design prefix.
        /// </summary>
        public const string ShowSpreadSkinEditor = "FarPoint.Win.Spread.SpreadSkinEditor/ShowSpreadSkinEditor";
        public const string ShowScrollBarButtonsEditor = "FarPoint.Win.Spread.ScrollBarButtonsEditor/ShowScrollBarButtonsEditor";

        // TouchZoomSnapPointsEditor
        public const string AddTouchZoomSnapPoint = "FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/AddItem";
        /// <summary>
        /// Touch zoom snap points use the generic item operations, but the edit key below is
        /// UpdateItem rather than the GetUpdatedItem used by most groups.
        /// </summary>
        public const string GetTouchZoomSnapPoints = "FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/GetItems";
        public const string UpdateTouchZoomSnapPoint = "FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/UpdateItem";
        /// <summary>
        /// This commit key says SnapPoints where the other groups say Collection
        /// (TouchZoomSnapPointsOKClick), so it cannot be derived from the collection editor naming
        /// pattern.
        /// </summary>
        public const string TouchZoomSnapPointsOKClick = "FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/TouchZoomSnapPointsOKClick";
        public const string RemoveTouchZoomSnapPoint = "FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/RemoveItem";
        /// <summary>
        /// Every group in this class that has a remove key also has a MoveUp and MoveDown pair. The
        /// groups without removal (alternating rows, strings) have no reorder keys either.
        /// </summary>
        public const string MoveUpTouchZoomSnapPoint = "FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/MoveUp";
        public const string MoveDownTouchZoomSnapPoint = "FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor/MoveDown";

        // GroupInfoCollectionEditor
        public const string AddGroupInfo = "FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/AddItem";
        /// <summary>
        /// From this group on, item operations mostly use the same generic texts: AddItem,
        /// GetItems, GetUpdatedItem, RemoveItem, MoveUp and MoveDown. For example, RemoveGroupInfo
        /// and RemoveNamedStyle both end in /RemoveItem, and only GroupInfoCollectionEditor versus
        /// NamedStyleCollectionEditor before the slash separates them.
        /// </summary>
        public const string GetGroupInfoCollection = "FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/GetItems";
        public const string GetUpdatedGroupInfo = "FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/GetUpdatedItem";
        /// <summary>
        /// The OK key repeats the collection name in full, following the sheet group's pattern
        /// rather than the generic item names used by the other six keys of this group.
        /// </summary>
        public const string GroupInfoCollectionOKClick = "FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/GroupInfoCollectionOKClick";
        public const string RemoveGroupInfo = "FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/RemoveItem";
        public const string MoveUpGroupInfo = "FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/MoveUp";
        public const string MoveDownGroupInfo = "FarPoint.Win.Spread.Design.GroupInfoCollectionEditor/MoveDown";

        // SmartPrintRulesCollectionEditor
        public const string AddSmartPrintRule = "FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/AddItem";
        public const string GetSmartPrintRuleCollection = "FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/GetItems";
        public const string GetUpdatedSmartPrintRule = "FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/GetUpdatedItem";
        /// <summary>
        /// The editor type is SmartPrintRulesCollectionEditor, with plural Rules, but the operation
        /// is SmartPrintRuleCollectionOKClick, with singular Rule. Copying one spelling into the
        /// other produces a different key.
        /// </summary>
        public const string SmartPrintRuleCollectionOKClick = "FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/SmartPrintRuleCollectionOKClick";
        public const string RemoveSmartPrintRule = "FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/RemoveItem";
        public const string MoveUpSmartPrintRule = "FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/MoveUp";
        public const string MoveDownSmartPrintRule = "FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor/MoveDown";

        // SpreadChartCollectionEditor
        public const string AddSpreadChart = "FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/AddItem";
        /// <summary>
        /// The spread chart collection sits under the spread design prefix even though it manages
        /// charts. The chart element editors further down use the chart design prefix, so the two
        /// families cannot share prefix-handling code without telling these apart.
        /// </summary>
        public const string GetSpreadChartCollection = "FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/GetItems";
        public const string GetUpdatedSpreadChart = "FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/GetUpdatedItem";
        public const string SpreadChartCollectionOKClick = "FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/SpreadChartCollectionOKClick";
        public const string RemoveSpreadChart = "FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/RemoveItem";
        public const string MoveUpSpreadChart = "FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/MoveUp";
        public const string MoveDownSpreadChart = "FarPoint.Win.Spread.Design.SpreadChartCollectionEditor/MoveDown";

        // NamedStyleCollectionEditor
        public const string AddNamedStyle = "FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/AddItem";
        /// <summary>
        /// Named styles follow the full seven-key collection layout: add, fetch, refresh, OK,
        /// remove and the two moves.
        /// </summary>
        public const string GetNamedStyleCollection = "FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/GetItems";
        public const string GetUpdatedNamedStyle = "FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/GetUpdatedItem";
        public const string NamedStyleCollectionOKClick = "FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/NamedStyleCollectionOKClick";
        public const string RemoveNamedStyle = "FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/RemoveItem";
        public const string MoveUpNamedStyle = "FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/MoveUp";
        public const string MoveDownNamedStyle = "FarPoint.Win.Spread.Design.NamedStyleCollectionEditor/MoveDown";

        //AlternatingRowCollectionEditor
        public const string GetAlternatingRowCollection = "FarPoint.Win.Spread.Design.AlternatingRowCollectionEditor/GetItems";
        /// <summary>
        /// The alternating row editor has no add, remove or move keys. Its list can be fetched,
        /// refreshed after an edit and committed, but this class offers no key for changing its
        /// length or order.
        /// </summary>
        public const string GetUpdatedAlternatingRow = "FarPoint.Win.Spread.Design.AlternatingRowCollectionEditor/GetUpdatedItem";
        public const string AlternatingRowCollectionOKClick = "FarPoint.Win.Spread.Design.AlternatingRowCollectionEditor/AlternatingRowCollectionOKClick";

        //LabelAreaCollectionEditor
        public const string AddLabelArea = "FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/AddItem";
        /// <summary>
        /// Keys from here to the end use the chart design namespace prefix. Each collection group
        /// keeps the same seven-operation layout as the spreadsheet groups above, apart from the
        /// exceptions noted at the double and string collections.
        /// </summary>
        public const string GetLabelAreaCollection = "FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/GetItems";
        public const string GetUpdatedLabelArea = "FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/GetUpdatedItem";
        public const string LabelAreaCollectionOKClick = "FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/LabelAreaCollectionOKClick";
        public const string RemoveLabelArea = "FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/RemoveItem";
        public  const string MoveUpLabelArea = "FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/MoveUp";
        public const string MoveDownLabelArea = "FarPoint.Win.Chart.Design.LabelAreaCollectionEditor/MoveDown";

        //LegendAreaCollectionEditor
        public const string AddLegendArea = "FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/AddItem";
        public const string GetLegendAreaCollection = "FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/GetItems";
        public const string GetUpdatedLegendArea = "FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/GetUpdatedItem";
        /// <summary>
        /// The legend area commit key follows the same pattern, with the collection name in front
        /// of OKClick.
        /// </summary>
        public const string LegendAreaCollectionOKClick = "FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/LegendAreaCollectionOKClick";
        public const string RemoveLegendArea = "FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/RemoveItem";
        public const string MoveUpLegendArea = "FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/MoveUp";
        public const string MoveDownLegendArea = "FarPoint.Win.Chart.Design.LegendAreaCollectionEditor/MoveDown";

        //PlotAreaCollectionEditor
        public const string AddPlotArea = "FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/AddItem";
        public const string GetPlotAreaCollection = "FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/GetItems";
        public const string GetUpdatedPlotArea = "FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/GetUpdatedItem";
        /// <summary>
        /// For example, the plot area commit key splits at the slash into the type
        /// PlotAreaCollectionEditor and the operation PlotAreaCollectionOKClick, so the collection
        /// name appears on both sides.
        /// </summary>
        public const string PlotAreaCollectionOKClick = "FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/PlotAreaCollectionOKClick";
        public const string RemovePlotArea = "FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/RemoveItem";
        public const string MoveUpPlotArea = "FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/MoveUp";
        public const string MoveDownPlotArea = "FarPoint.Win.Chart.Design.PlotAreaCollectionEditor/MoveDown";

        //SeriesEditor
        public const string AddSeries = "FarPoint.Win.Chart.Design.SeriesEditor/AddItem";
        public const string GetSeriesCollection = "FarPoint.Win.Chart.Design.SeriesEditor/GetItems";
        public const string GetUpdatedSeries = "FarPoint.Win.Chart.Design.SeriesEditor/GetUpdatedItem";
        /// <summary>
        /// The type here is SeriesEditor, without the word Collection, yet the commit operation is
        /// SeriesCollectionOKClick. The operation text cannot be derived from the type name by
        /// removing Editor.
        /// </summary>
        public const string SeriesCollectionOKClick = "FarPoint.Win.Chart.Design.SeriesEditor/SeriesCollectionOKClick";
        public const string RemoveSeries = "FarPoint.Win.Chart.Design.SeriesEditor/RemoveItem";
        public const string MoveUpSeries = "FarPoint.Win.Chart.Design.SeriesEditor/MoveUp";
        public const string MoveDownSeries = "FarPoint.Win.Chart.Design.SeriesEditor/MoveDown";

        //LightEditor
        public const string AddLight = "FarPoint.Win.Chart.Design.LightEditor/AddItem";
        public const string GetLightCollection = "FarPoint.Win.Chart.Design.LightEditor/GetItems";
        public const string GetUpdatedLight = "FarPoint.Win.Chart.Design.LightEditor/GetUpdatedItem";
        /// <summary>
        /// As with series, the type is LightEditor but the commit operation says
        /// LightCollectionOKClick.
        /// </summary>
        public const string LightCollectionOKClick = "FarPoint.Win.Chart.Design.LightEditor/LightCollectionOKClick";
        public const string RemoveLight = "FarPoint.Win.Chart.Design.LightEditor/RemoveItem";
        public const string MoveUpLight = "FarPoint.Win.Chart.Design.LightEditor/MoveUp";
        public const string MoveDownLight = "FarPoint.Win.Chart.Design.LightEditor/MoveDown";

        //ValueAxisCollectionEditor
        public const string AddValueAxis = "FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/AddItem";
        public const string GetValueAxisCollection = "FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/GetItems";
        public const string GetUpdatedValueAxis = "FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/GetUpdatedItem";
        /// <summary>
        /// Value axes use the standard layout. The plural Axis is not used in the collection name,
        /// which stays ValueAxisCollection on both sides of the slash.
        /// </summary>
        public const string ValueAxisCollectionOKClick = "FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/ValueAxisCollectionOKClick";
        public const string RemoveValueAxis = "FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/RemoveItem";
        public const string MoveUpValueAxis = "FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/MoveUp";
        public const string MoveDownValueAxis = "FarPoint.Win.Chart.Design.ValueAxisCollectionEditor/MoveDown";

        //StripeCollectionEditor
        public const string AddStripe = "FarPoint.Win.Chart.Design.StripeCollectionEditor/AddItem";
        public const string GetStripeCollection = "FarPoint.Win.Chart.Design.StripeCollectionEditor/GetItems";
        public const string GetUpdatedStripe = "FarPoint.Win.Chart.Design.StripeCollectionEditor/GetUpdatedItem";
        /// <summary>
        /// Stripe keys follow the generic layout, so they differ from the neighbouring groups only
        /// in the StripeCollectionEditor type name.
        /// </summary>
        public const string StripeCollectionOKClick = "FarPoint.Win.Chart.Design.StripeCollectionEditor/StripeCollectionOKClick";
        public const string RemoveStripe = "FarPoint.Win.Chart.Design.StripeCollectionEditor/RemoveItem";
        public const string MoveUpStripe = "FarPoint.Win.Chart.Design.StripeCollectionEditor/MoveUp";
        public const string MoveDownStripe = "FarPoint.Win.Chart.Design.StripeCollectionEditor/MoveDown";

        //LineCollectionEditor
        public const string AddLine = "FarPoint.Win.Chart.Design.LineCollectionEditor/AddItem";
        /// <summary>
        /// This group and the LineSeries group further down both begin their type name with Line
        /// but are distinct editors with distinct keys. Matching on the full text before the slash
        /// keeps them apart.
        /// </summary>
        public const string GetLineCollection = "FarPoint.Win.Chart.Design.LineCollectionEditor/GetItems";
        public const string GetUpdatedLine = "FarPoint.Win.Chart.Design.LineCollectionEditor/GetUpdatedItem";
        public const string LineCollectionOKClick = "FarPoint.Win.Chart.Design.LineCollectionEditor/LineCollectionOKClick";
        public const string RemoveLine = "FarPoint.Win.Chart.Design.LineCollectionEditor/RemoveItem";
        public const string MoveUpLine = "FarPoint.Win.Chart.Design.LineCollectionEditor/MoveUp";
        public const string MoveDownLine = "FarPoint.Win.Chart.Design.LineCollectionEditor/MoveDown";

        //FillCollectionEditor
        public const string AddFill = "FarPoint.Win.Chart.Design.FillCollectionEditor/AddItem";
        /// <summary>
        /// Fill, Line, Marker and Bevel each have a collection editor in this class and also a
        /// single-dialog Show key at the end of it. The collection keys carry CollectionEditor in
        /// the type, while the Show keys carry only Editor.
        /// </summary>
        public const string GetFillCollection = "FarPoint.Win.Chart.Design.FillCollectionEditor/GetItems";
        public const string GetUpdatedFill = "FarPoint.Win.Chart.Design.FillCollectionEditor/GetUpdatedItem";
        public const string FillCollectionOKClick = "FarPoint.Win.Chart.Design.FillCollectionEditor/FillCollectionOKClick";
        public const string RemoveFill = "FarPoint.Win.Chart.Design.FillCollectionEditor/RemoveItem";
        public const string MoveUpFill = "FarPoint.Win.Chart.Design.FillCollectionEditor/MoveUp";
        public const string MoveDownFill = "FarPoint.Win.Chart.Design.FillCollectionEditor/MoveDown";

        //MarkerCollectionEditor
        public const string AddMarker = "FarPoint.Win.Chart.Design.MarkerCollectionEditor/AddItem";
        public const string GetMarkerCollection = "FarPoint.Win.Chart.Design.MarkerCollectionEditor/GetItems";
        public const string GetUpdatedMarker = "FarPoint.Win.Chart.Design.MarkerCollectionEditor/GetUpdatedItem";
        /// <summary>
        /// The marker commit key follows the per-collection naming, MarkerCollectionOKClick.
        /// </summary>
        public const string MarkerCollectionOKClick = "FarPoint.Win.Chart.Design.MarkerCollectionEditor/MarkerCollectionOKClick";
        public const string RemoveMarker = "FarPoint.Win.Chart.Design.MarkerCollectionEditor/RemoveItem";
        public const string MoveUpMarker = "FarPoint.Win.Chart.Design.MarkerCollectionEditor/MoveUp";
        public const string MoveDownMarker = "FarPoint.Win.Chart.Design.MarkerCollectionEditor/MoveDown";

        //LineSeriesCollectionEditor
        public const string AddLineSeries = "FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/AddItem";
        public const string GetLineSeriesCollection = "FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/GetItems";
        public const string GetUpdatedLineSeries = "FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/GetUpdatedItem";
        /// <summary>
        /// The line series commit key is LineSeriesCollectionOKClick, which is distinct from
        /// LineCollectionOKClick in the line group above.
        /// </summary>
        public const string LineSeriesCollectionOKClick = "FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/LineSeriesCollectionOKClick";
        public const string RemoveLineSeries = "FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/RemoveItem";
        public const string MoveUpLineSeries = "FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/MoveUp";
        public const string MoveDownLineSeries = "FarPoint.Win.Chart.Design.LineSeriesCollectionEditor/MoveDown";

        //DoubleCollectionEditor
        public const string AddDouble = "FarPoint.Win.Chart.Design.DoubleCollectionEditor/AddItem";
        public const string GetDoubleCollection = "FarPoint.Win.Chart.Design.DoubleCollectionEditor/GetItems";
        /// <summary>
        /// Like the touch zoom snap points group, the double collection uses UpdateItem where the
        /// other chart groups use GetUpdatedItem. A caller must use the name this group defines,
        /// since the GetUpdatedItem text does not exist under this type.
        /// </summary>
        public const string UpdateDouble = "FarPoint.Win.Chart.Design.DoubleCollectionEditor/UpdateItem";
        public const string DoubleCollectionOKClick = "FarPoint.Win.Chart.Design.DoubleCollectionEditor/DoubleCollectionOKClick";
        public const string RemoveDouble = "FarPoint.Win.Chart.Design.DoubleCollectionEditor/RemoveItem";
        public const string MoveUpDouble = "FarPoint.Win.Chart.Design.DoubleCollectionEditor/MoveUp";
        public const string MoveDownDouble = "FarPoint.Win.Chart.Design.DoubleCollectionEditor/MoveDown";

        //BevelCollectionEditor
        public const string AddBevel = "FarPoint.Win.Chart.Design.BevelCollectionEditor/AddItem";
        public const string GetBevelCollection = "FarPoint.Win.Chart.Design.BevelCollectionEditor/GetItems";
        public const string GetUpdatedBevel = "FarPoint.Win.Chart.Design.BevelCollectionEditor/GetUpdatedItem";
        /// <summary>
        /// The bevel group is the last one with the full seven keys.
        /// </summary>
        public const string BevelCollectionOKClick = "FarPoint.Win.Chart.Design.BevelCollectionEditor/BevelCollectionOKClick";
        public const string RemoveBevel = "FarPoint.Win.Chart.Design.BevelCollectionEditor/RemoveItem";
        public const string MoveUpBevel = "FarPoint.Win.Chart.Design.BevelCollectionEditor/MoveUp";
        public const string MoveDownBevel = "FarPoint.Win.Chart.Design.BevelCollectionEditor/MoveDown";

        //StringCollectionEditor
        public const string GetStringCollection = "FarPoint.Win.Chart.Design.StringCollectionEditor/GetItems";
        /// <summary>
        /// The string collection exposes only a fetch and an OK commit, with no add, edit, remove
        /// or move key. Each of the single-dialog editors that follow has just one Show operation.
        /// </summary>
        public const string StringCollectionOKClick = "FarPoint.Win.Chart.Design.StringCollectionEditor/StringCollectionOKClick";

        //FillEditor
        public const string ShowFillEditor = "FarPoint.Win.Chart.Design.FillEditor/ShowFillEditor";

        //LineEditor
        public const string ShowLineEditor = "FarPoint.Win.Chart.Design.LineEditor/ShowLineEditor";

        //MarkerEditor
        public const string ShowMarkerEditor = "FarPoint.Win.Chart.Design.MarkerEditor/ShowMarkerEditor";

        //ProjectionEditor
        public const string ShowProjectionEditor = "FarPoint.Win.Chart.Design.ProjectionEditor/ShowProjectionEditor";

        //BevelEditor
        public const string ShowBevelEditor = "FarPoint.Win.Chart.Design.BevelEditor/ShowBevelEditor";

        //LabelNumberFormatEditor
        public const string ShowLabelNumberFormatEditor = "FarPoint.Win.Chart.Design.LabelNumberFormatEditor/ShowLabelNumberFormatEditor";
    }
}
