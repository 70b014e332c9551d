/*
 * Declares the internal contracts shared by layout, rendering, map, chart and link-recording code,
 * plus a few constant tables. A layout result carries a body and a Tail remainder, and its flags
 * decide whether another layout pass runs. Layout items nest through ContainerFragment (many
 * children) and IContentWrapper (one child), both built on LayoutItem. Render-tree nodes nest the
 * same way through NodeWithChildren. Chart and map contracts keep data access (series values,
 * labels, spatial elements) apart from measuring and drawing, and map drawing passes point
 * sequences through CoordinateTransform.
 */
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// レイアウトオブジェクト
    /// </summary>
    internal interface LayoutResult2<out T0>
    {
        /// <summary>
        /// Integer size of the result, readable without touching Body; because T0 is covariant, a
        /// result with a derived body type can be passed where a base one is expected.
        /// </summary>
        int Size { get; }
        /// <summary>
        /// コンテントオブジェクト
        /// </summary>
        T0 Body { get; }
        /// <summary>
        /// 次のレイアウト情報を持つ残りコンテンツの情報を返す
        /// </summary>
        /// <remarks>
        /// 次のレイアウトが不要の場合はnullを返す
        /// </remarks>
        PageRemainder<T0> Tail { get; }
        /// <summary>
        /// レイアウトに失敗したことを示す。
        /// </summary>
        bool IsFailed { get; }
        /// <summary>
        /// レイアウトを分割し、次回のレイアウトが必要な場合はtrueを返す。
        /// trueでかつ、Failed==falseのとき、次回のレイアウトを実施する
        /// </summary>
        bool IsSplit { get; }
        /// <summary>
        /// レイアウトの完了を示す。
        /// trueとなっているときは、次回のレイアウトは行わない
        /// </summary>
        bool IsCompleted { get; }
        /// <summary>
        /// Two independent page-break flags: a result can set either, both or neither, and this
        /// interface derives neither from IsSplit or IsCompleted.
        /// </summary>
        bool IsPageBreak { get; }
        bool IsPageBreakAfter { get; }
    }
    /// <summary>
    /// 入れ子構造となるレイアウトオブジェクトの基底。
    /// 自身のサイズと子オブジェクトのレイアウト情報を持つ。
    /// </summary>
    internal interface LayoutItem
    {
        /// <summary>
        /// Item is typed as object, so callers must cast it to the concrete laid-out content they
        /// expect.
        /// </summary>
        object Item { get; }
        /// <summary>
        /// Width and Height are plain integers declared beside Size&lt;int&gt;; nothing in this
        /// interface ties them to Size.
        /// </summary>
        int Width { get; }
        int Height { get; }
        /// <summary>
        /// サイズ
        /// </summary>
        GrapeCity.QuaveRen.Layout.Size<int> Size { get; }
        /// <summary>
        /// レイアウト
        /// </summary>
        GrapeCity.QuaveRen.Layout.Arrangement2 Arrangement { get; }
    }
    /// <summary>
    /// 複数の子レイアウトを持つレイアウトオブジェクト。
    /// </summary>
    internal interface ContainerFragment : LayoutItem
    {
        /// <summary>
        /// 子レイアウトのリスト
        /// </summary>
        System.Collections.Generic.IEnumerable<LayoutItem> Content { get; }
    }
    /// <summary>
    /// 子をたった一つ持つレイアウトオブジェクト。
    /// </summary>
    internal interface IContentWrapper : LayoutItem
    {
        /// <summary>
        /// 子レイアウト
        /// </summary>
        LayoutItem Content { get; }
    }
    /// <summary>
    /// 出力ページを処理する
    /// </summary>
    internal interface AnchorService
    {
        /// <summary>
        /// Receives the report, its metadata and a single page per call, so an implementer sees
        /// pages one at a time and keeps any cross-page state itself.
        /// </summary>
        void ProcessPage(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport report, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IMetadataDictionary metadata, GrapeCity.QuaveRen.Extensibility.Layout.ILayoutPage page);
    }
    internal interface ShrinkStateService
    {
        /// <summary>
        /// String-keyed dictionary with untyped values, so a reader must know what type each key
        /// holds.
        /// </summary>
        System.Collections.Generic.IDictionary<string, object> Dump { get; }
    }
    /// <summary>
    /// 共通Grid（Grid, List, Table, Matrix)に入れられるレイアウトオブジェクトを表わす。
    /// </summary>
    /// <remarks>
    /// 自身のサイズと子コンテンツの情報（スパン、コンテント)を持つ
    /// </remarks>
    internal interface GridElement<out T0>
    {
        /// <summary>
        /// UpdateRowSpan is the only way this contract offers to change the row span, and per its
        /// remarks it returns a new element rather than altering this one.
        /// </summary>
        int Size { get; }
        int RowSpan { get; }
        int ColSpan { get; }
        /// <summary>
        /// コンテント
        /// </summary>
        object Item { get; }
        /// <summary>
        /// 行スパンを更新したレイアウトオブジェクトを返す
        /// </summary>
        /// <param name="rowSpan">リストアイテムをレイアウトした結果必要となった行数</param>
        /// <remarks>
        ///自身のスパンは変更せず、元のオブジェクトも変更しない。
        ///返り値で返すレイアウトオブジェクトはスパンを更新し、他のオブジェクトは同じものであることとする。
        /// </remarks>
        /// <returns>スパンを更新したレイアウトオブジェクト</returns>
        GridElement<T0> UpdateRowSpan(int rowSpan);
    }
    internal interface IItemOffset : GrapeCity.QuaveRen.Extensibility.Layout.IContentRange
    {
        System.Drawing.PointF Offset { get; }
        /// <summary>
        /// 現在のページ番号を取得または設定する
        /// </summary>
        int CurrentPageNumber { get; set; }
    }
    internal interface IRenderTreeItem
    {
        object Item { get; }
    }
    /// <summary>
    /// Children come from a method returning a sequence, so a walk over the tree calls GetChildren
    /// at each node and descends into any child that is itself a NodeWithChildren.
    /// </summary>
    internal interface NodeWithChildren : IRenderTreeItem
    {
        System.Collections.Generic.IEnumerable<IRenderTreeItem> GetChildren();
    }
    /// <summary>
    /// Only the data set is required; when a caller invokes through this delegate type and omits
    /// dataSource or parameters, they default to null.
    /// </summary>
    internal delegate System.Data.Common.DbCommand DbCommandFactory(GrapeCity.QuaveRen.PageReportModel.IDataSet dataSet, GrapeCity.QuaveRen.PageReportModel.DataSource dataSource = null, GrapeCity.Enterprise.Data.DataEngine.DataProcessing.DataParameter[] parameters = null);
    /// <summary>
    /// Merges three scope and evaluation interfaces into one type and adds NoRows, so a data region
    /// can be passed wherever any of them is expected.
    /// </summary>
    internal interface DataRegionScope : GrapeCity.QuaveRen.Rendering.IDataScopeInternal, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IDataScope, GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService
    {
        bool NoRows { get; }
    }
    /// <summary>
    /// コンテンツソースのコンテンツリゾルバ
    /// </summary>
    internal interface IContentResolver
    {
        /// <summary>
        /// The returned object gives its content only through Open, so reading the stream is a
        /// separate step after the Uri is resolved.
        /// </summary>
        IResolvedContent GetContent(System.Uri uri);
    }
    /// <summary>
    /// コンテンツとメタデータを保持したオブジェクト
    /// </summary>
    internal interface IResolvedContent
    {
        /// <summary>
        /// コンテンツ本体のストリーム
        /// </summary>
        System.IO.Stream Open();
        /// <summary>
        /// エンコーディング
        /// </summary>
        System.Text.Encoding Encoding { get; }
        /// <summary>
        /// MIMEタイプ
        /// </summary>
        string MimeType { get; }
        /// <summary>
        /// リダイレクトURI
        /// </summary>
        System.Uri Redirect { get; }
    }
    /// <summary>
    /// Pairs a layout area with a row and column span, the same span pair GridElement carries.
    /// </summary>
    internal interface ISpannedCell
    {
        /// <summary>
        /// Gets the content.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea Content { get; }
        /// <summary>
        /// Gets the layout row span.
        /// </summary>
        int RowSpan { get; }
        /// <summary>
        /// Gets the column span.
        /// </summary>
        int ColSpan { get; }
    }
    internal interface InteractiveLayoutArea : GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea, ISpannedCell
    {
        /// <summary>
        /// Gets the bounds of the layout box.
        /// </summary>
        /// <value>The bounds.</value>
        GrapeCity.QuaveRen.Layout.Rect<int> Bounds { get; }
        /// <summary>
        /// Gets a flag that indicates if the area can be interactive.
        /// </summary>
        bool IsInteractive { get; }
    }
    /// <summary>
    /// Each event id begins with a dot, so code that matches one must compare the full string, dot
    /// included.
    /// </summary>
    internal static class EventIds
    {
        public const string ToggleEventId = ".toggle";
        public const string ActionEventId = ".action";
        public const string SortingEventId = ".sorting";
    }
    /// <summary>
    /// Because it also extends IServiceProvider, an item can be asked for services through
    /// GetService.
    /// </summary>
    internal interface ExpressionItem : GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IRenderComponent, System.IServiceProvider, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IDocumentMapItem
    {
        /// <summary>
        /// Gets the data scope in which this item resides.
        /// </summary>
        GrapeCity.QuaveRen.Rendering.IDataScopeInternal DataScope { get; }
        /// <summary>
        /// Gets the program that represents this report item.
        /// </summary>
        GrapeCity.QuaveRen.Rendering.Components.IReportItemProgram<GrapeCity.QuaveRen.PageReportModel.ReportItem> Program { get; }
        /// <summary>
        /// Gets the definition for this report item.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.ReportItem ReportItemDefinition { get; }
        /// <summary>
        /// Gets the key of this report item.
        /// </summary>
        GrapeCity.QuaveRen.Rendering.Components.ReportItemKey ReportItemKey { get; }
        bool RequiresRenderingServices { get; }
    }
    internal interface DataRegionProgram<out T0> : GrapeCity.QuaveRen.Rendering.Components.IReportItemProgram<T0>, GrapeCity.QuaveRen.Rendering.Components.IProgram
    {
        /// <summary>
        /// Both are typed EvalFunc&lt;string&gt; rather than string, so the no-rows text and page
        /// name are obtained through that type, not read from a stored value.
        /// </summary>
        GrapeCity.QuaveRen.ReportsCore.Rendering.Components.EvalFunc<string> NoRows { get; }
        GrapeCity.QuaveRen.ReportsCore.Rendering.Components.EvalFunc<string> PageName { get; }
    }
    internal static class BorderDrawingStyles
    {
        /// <summary>
        /// Undefined and Mixed are made by casting 255 and 254 to the enum; C# accepts any
        /// underlying value, so these are valid BorderDrawingStyle values even if no declared
        /// member has those numbers.
        /// </summary>
        internal const GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle Undefined = (GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle)255, Mixed = (GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle)254;
    }
    /// <summary>
    /// Given a data scope, returns a T0; for example, an EvalDelegate&lt;string&gt; yields a string
    /// computed for that scope.
    /// </summary>
    internal delegate T0 EvalDelegate<T0>(GrapeCity.QuaveRen.Rendering.IDataScopeInternal scope);
    internal interface IDocumentMapEntry
    {
        string Path { get; }
        int Level { get; }
        string Label { get; }
    }
    /// <summary>
    /// ComponentRenderer and ILayoutItem declare matching Measure and Render signatures, so one
    /// class with those two public methods satisfies both interfaces at once.
    /// </summary>
    internal interface ComponentRenderer
    {
        System.Drawing.SizeF Measure(GrapeCity.QuaveRen.Drawing.ITextMetricsProvider tm, GrapeCity.QuaveRen.Drawing.IDrawingCanvas canvas, System.Drawing.SizeF constraints);
        void Render(GrapeCity.QuaveRen.Rendering.Components.Map.IMapRenderDevice device, System.Drawing.RectangleF bounds);
    }
    internal interface MapElementBase
    {
        /// <summary>
        /// Takes a MapLayerLevel besides the transform, unlike IMapRenderable.Render, which takes
        /// only the device and the transform.
        /// </summary>
        void Render(GrapeCity.QuaveRen.Rendering.Components.Map.IMapRenderDevice device, CoordinateTransform transform, GrapeCity.QuaveRen.Rendering.Components.Map.MapLayerLevel level);
    }
    internal interface ITileImageSource
    {
        System.IO.Stream GetTileImage();
    }
    internal interface ILayoutItem
    {
        System.Drawing.SizeF Measure(GrapeCity.QuaveRen.Drawing.ITextMetricsProvider tm, GrapeCity.QuaveRen.Drawing.IDrawingCanvas canvas, System.Drawing.SizeF constaints);
        void Render(GrapeCity.QuaveRen.Rendering.Components.Map.IMapRenderDevice context, System.Drawing.RectangleF bounds);
    }
    internal interface LayoutBase
    {
        /// <summary>
        /// Unlike the other Measure and Render pairs, this one reports through out isFit whether
        /// the content fitted, and placement is a separate Arrange step with its own isFit result.
        /// </summary>
        System.Drawing.SizeF Measure(GrapeCity.QuaveRen.Drawing.ITextMetricsProvider tm, GrapeCity.QuaveRen.Drawing.IDrawingCanvas canvas, System.Drawing.SizeF constraints, out bool isFit);
        void Arrange(GrapeCity.QuaveRen.Drawing.ITextMetricsProvider tm, GrapeCity.QuaveRen.Drawing.IDrawingCanvas canvas, System.Drawing.RectangleF bounds, out bool isFit);
    }
    internal interface CoordinateTransform
    {
        System.Collections.Generic.IEnumerable<System.Drawing.PointF> Transform(System.Collections.Generic.IEnumerable<System.Drawing.PointF> points);
    }
    internal static class GeoConstants
    {
        /// <summary>
        /// A twip is one twentieth of a point, so 12 points equal 240 twips.
        /// </summary>
        public const int TwipsPerPoint = 20;
        /// <summary>
        /// Approximate ratio: 100 kilometres times 0.621 gives 62.1 miles.
        /// </summary>
        public const float KilometersToMiles = 0.621f;
        public const float EarthRadius = 6378.137f;
        public const float MetersPerKilometer = 1000f;
        /// <summary>
        /// 100000 is 1000 metres times 100 centimetres per metre; the decimetre factor below is
        /// 1000 times 10.
        /// </summary>
        public const float CentimetersPerKilometer = 100000f;
        public const float DecimetersPerKilometer = 10000f;
        /// <summary>
        /// 63360 is 5280 feet per mile times 12 inches per foot.
        /// </summary>
        public const float InchesPerMile = 63360f;
        public const float FootsPerMile = 5280f;
        /// <summary>
        /// Identity factors of 1, for converting a unit to itself.
        /// </summary>
        public const float KilometersPerKilometer = 1f;
        public const float MilesPerMile = 1f;
        public const float KilometersPerMeter = 0.001f;
        /// <summary>
        /// Derived as 1 / 5280, about 0.000189 miles per foot.
        /// </summary>
        public const float MilesPerFoot = (GrapeCity.QuaveRen.Core.Rendering.Charts.GeoConstants.MilesPerMile / GrapeCity.QuaveRen.Core.Rendering.Charts.GeoConstants.FootsPerMile);
    }
    internal interface ILegendValue
    {
        GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapMarkerStyle MarkerStyle { get; }
        GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapMarkerImage MarkerImage { get; }
    }
    internal interface ISpatialElementSource
    {
        System.Collections.Generic.IEnumerable<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapSpatialElement> RequestElements();
    }
    internal interface IMapPointData
    {
        GrapeCity.QuaveRen.PageReportModel.MapSpatialElementTemplate Template { get; }
        GrapeCity.QuaveRen.PageReportModel.MapSpatialElementTemplate MarkerTemplate { get; }
    }
    internal interface IMapRenderable
    {
        /// <summary>
        /// The parameter named renderer is a CoordinateTransform, the same transform type
        /// MapElementBase.Render takes.
        /// </summary>
        void Render(GrapeCity.QuaveRen.Rendering.Components.Map.IMapRenderDevice device, CoordinateTransform renderer);
    }
    internal interface ChartDataBase
    {
        /// <summary>
        /// Gets number of series.
        /// </summary>
        int SeriesCount { get; }
        int DataPointCategoryCount { get; }
        int DataPointSeriesCount { get; }
        /// <summary>
        /// Gets number of members in the plain category.
        /// </summary>
        int PlainCategoryMembersCount { get; }
        /// <summary>
        /// Gets number of members in the plain series.
        /// </summary>
        int PlainSeriesMembersCount { get; }
        string NoRowsMessage { get; }
        bool IsDesignTimeEnvironment { get; }
        /// <summary>
        /// Maps a plain series index to a point member index; GetSeries takes the same plain index,
        /// so both calls share one numbering.
        /// </summary>
        int GetSeriesPointMemberIndex(int plainSeriesIndex);
        GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartSeries GetSeries(int plainSeriesIndex);
    }
    internal interface SeriesValues
    {
        int DataGeneration { get; }
        int Count { get; }
        /// <summary>
        /// The indexer returns a double for every index, and IsEmpty tells whether that index holds
        /// no value, so a 0 from the indexer does not by itself mean the point is empty.
        /// </summary>
        double this[int index] { get; }
        bool IsEmpty(int index);
        bool IsDateTime { get; }
    }
    internal interface AxisLabelProvider
    {
        /// <summary>
        /// Labels are looked up by point index and group level; LevelCount gives how many levels
        /// exist.
        /// </summary>
        string GetLabel(int pointIndex, int groupLevel);
        int LevelCount { get; }
        string Format { get; }
    }
    internal interface DataPointLabelProviderBase
    {
        /// <summary>
        /// Returns object rather than string, so callers convert the point name themselves before
        /// showing it.
        /// </summary>
        object GetPointName(int pointNo);
    }
    internal interface CoordinateReverser
    {
        /// <summary>
        /// Transforms from user device coordinates to user coordinates treating model coordinates as user coordinates.
        /// </summary>
        /// <param name="devicePoints"></param>
        System.Drawing.PointF TransformDeviceToUser(System.Drawing.PointF devicePoints);
    }
    internal interface BarDataRenderer
    {
        float PointWidth { get; set; }
    }
    /// <summary>
    /// Link 情報を管理してイベントソースのリンク情報を生成する
    /// </summary>
    internal interface ActionLinkRecorder
    {
        /// <summary>
        /// Every Add method takes a page number and a rectangle, which ties each recorded link to
        /// an area on one page.
        /// </summary>
        void AddBookmarkLink(string bookmarkLink, int pageNumber, System.Drawing.RectangleF area);
        void AddHyperLink(string hyperLink, int pageNumber, System.Drawing.RectangleF area);
        /// <summary>
        /// Drill-through links also carry a report name and a string-keyed parameter dictionary.
        /// </summary>
        void AddDrillThroughLink(string reportName, System.Collections.Generic.IDictionary<string, object> parameters, int pageNumber, System.Drawing.RectangleF area);
        void FinishLinks();
        /// <summary>
        /// Toggle and sorting entries use a string parameter named bookmarkLink, like
        /// AddBookmarkLink.
        /// </summary>
        void AddToggle(string bookmarkLink, int pageNumber, System.Drawing.RectangleF area);
        void AddSorting(string bookmarkLink, int pageNumber, System.Drawing.RectangleF area);
    }
}
