#pragma warning disable 1591

namespace FarPoint.Win.Chart {
    /// <summary>
    ///   既定のローカライズ文字列を定義します。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して作成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class DefaultResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DefaultResources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FarPoint.Win.Chart.Design.DefaultResources", typeof(DefaultResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   型付けされたこのリソース クラスを使用して、すべての資源ルックアップに現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ActionList_LoadXML {
            get {
                return ResourceManager.GetString("ActionList_LoadXML", resourceCulture);
            }
        }
        
        internal static string LabelNumberFormatDialog_Caption {
            get {
                return ResourceManager.GetString("LabelNumberFormatDialog_Caption", resourceCulture);
            }
        }
        
        internal static string StringCollectionForm_InstructionText {
            get {
                return ResourceManager.GetString("StringCollectionForm_InstructionText", resourceCulture);
            }
        }
        
        internal static string StringCollectionForm_CancelText {
            get {
                return ResourceManager.GetString("StringCollectionForm_CancelText", resourceCulture);
            }
        }
        
        internal static string StringCollectionForm_Caption {
            get {
                return ResourceManager.GetString("StringCollectionForm_Caption", resourceCulture);
            }
        }
        
        internal static string ActionList_SaveXML {
            get {
                return ResourceManager.GetString("ActionList_SaveXML", resourceCulture);
            }
        }
        
        internal static string ActionList_ShowDesigner {
            get {
                return ResourceManager.GetString("ActionList_ShowDesigner", resourceCulture);
            }
        }
        
        internal static string ActionList_ViewType {
            get {
                return ResourceManager.GetString("ActionList_ViewType", resourceCulture);
            }
        }
        
        internal static string AlignmentX {
            get {
                return ResourceManager.GetString("AlignmentX", resourceCulture);
            }
        }
        
        internal static string AlignmentY {
            get {
                return ResourceManager.GetString("AlignmentY", resourceCulture);
            }
        }

        internal static string AllowUndo {
            get {
                return ResourceManager.GetString("AllowUndo", resourceCulture);
            }
        }

        internal static string AmbientColor {
            get {
                return ResourceManager.GetString("AmbientColor", resourceCulture);
            }
        }
        
        internal static string Appearance {
            get {
                return ResourceManager.GetString("Appearance", resourceCulture);
            }
        }
        
        internal static string Area {
            get {
                return ResourceManager.GetString("Area", resourceCulture);
            }
        }
        
        internal static string AreaBorder {
            get {
                return ResourceManager.GetString("AreaBorder", resourceCulture);
            }
        }
        
        internal static string AreaBorderTip {
            get {
                return ResourceManager.GetString("AreaBorderTip", resourceCulture);
            }
        }
        
        internal static string AreaFill {
            get {
                return ResourceManager.GetString("AreaFill", resourceCulture);
            }
        }
        
        internal static string AreaFillTip {
            get {
                return ResourceManager.GetString("AreaFillTip", resourceCulture);
            }
        }
        
        internal static string AreaIn3D {
            get {
                return ResourceManager.GetString("AreaIn3D", resourceCulture);
            }
        }
        
        internal static string AreaStacked {
            get {
                return ResourceManager.GetString("AreaStacked", resourceCulture);
            }
        }
        
        internal static string AutoLabelUnit {
            get {
                return ResourceManager.GetString("AutoLabelUnit", resourceCulture);
            }
        }
        
        internal static string AutoMajorUnit {
            get {
                return ResourceManager.GetString("AutoMajorUnit", resourceCulture);
            }
        }
        
        internal static string AutoMaximum {
            get {
                return ResourceManager.GetString("AutoMaximum", resourceCulture);
            }
        }
        
        internal static string AutoMinimum {
            get {
                return ResourceManager.GetString("AutoMinimum", resourceCulture);
            }
        }
        
        internal static string AutoMinorUnit {
            get {
                return ResourceManager.GetString("AutoMinorUnit", resourceCulture);
            }
        }
        
        internal static string AutoOrigin {
            get {
                return ResourceManager.GetString("AutoOrigin", resourceCulture);
            }
        }
        
        internal static string Axis_Location {
            get {
                return ResourceManager.GetString("Axis_Location", resourceCulture);
            }
        }
        
        internal static string AxisId {
            get {
                return ResourceManager.GetString("AxisId", resourceCulture);
            }
        }
        
        internal static string BackgroundFill {
            get {
                return ResourceManager.GetString("BackgroundFill", resourceCulture);
            }
        }
        
        internal static string BackgroundImage {
            get {
                return ResourceManager.GetString("BackgroundImage", resourceCulture);
            }
        }
        
        internal static string BackWall {
            get {
                return ResourceManager.GetString("BackWall", resourceCulture);
            }
        }
        
        internal static string BackWallTip {
            get {
                return ResourceManager.GetString("BackWallTip", resourceCulture);
            }
        }
        
        internal static string Bar {
            get {
                return ResourceManager.GetString("Bar", resourceCulture);
            }
        }

        internal static string BarBorder {
            get {
                return ResourceManager.GetString("BarBorder", resourceCulture);
            }
        }
        
        internal static string BarBorderTip {
            get {
                return ResourceManager.GetString("BarBorderTip", resourceCulture);
            }
        }
        
        internal static string BarClustered {
            get {
                return ResourceManager.GetString("BarClustered", resourceCulture);
            }
        }

        internal static string BoxWhiskerClustered {
            get {
                return ResourceManager.GetString("BoxWhiskerClustered", resourceCulture);
            }
        }

        internal static string BoxWhisker {
            get {
                return ResourceManager.GetString("BoxWhisker", resourceCulture);
            }
        }

        internal static string FormatBoxWhiskerSeries {
            get {
                return ResourceManager.GetString("FormatBoxWhiskerSeries", resourceCulture);
            }
        }

        internal static string BarFill {
            get {
                return ResourceManager.GetString("BarFill", resourceCulture);
            }
        }
        
        internal static string BarFillTip {
            get {
                return ResourceManager.GetString("BarFillTip", resourceCulture);
            }
        }
        
        internal static string BarSeries_AutoOrigin {
            get {
                return ResourceManager.GetString("BarSeries_AutoOrigin", resourceCulture);
            }
        }
        
        internal static string BarSeries_Origin {
            get {
                return ResourceManager.GetString("BarSeries_Origin", resourceCulture);
            }
        }
        
        internal static string BarShape {
            get {
                return ResourceManager.GetString("BarShape", resourceCulture);
            }
        }
        
        internal static string BarStacked {
            get {
                return ResourceManager.GetString("BarStacked", resourceCulture);
            }
        }
        
        internal static string Border {
            get {
                return ResourceManager.GetString("Border", resourceCulture);
            }
        }

        internal static string LabelOption {
            get {
                return ResourceManager.GetString("LabelOption", resourceCulture);
            }
        }

        internal static string BorderTip {
            get {
                return ResourceManager.GetString("BorderTip", resourceCulture);
            }
        }

        internal static string BottomBevel {
            get {
                return ResourceManager.GetString("BottomBevel", resourceCulture);
            }
        }
        
        internal static string BottomBevelTip {
            get {
                return ResourceManager.GetString("BottomBevelTip", resourceCulture);
            }
        }
        
        internal static string BottomWall {
            get {
                return ResourceManager.GetString("BottomWall", resourceCulture);
            }
        }
        
        internal static string BottomWallTip {
            get {
                return ResourceManager.GetString("BottomWallTip", resourceCulture);
            }
        }
        
        internal static string Bubble {
            get {
                return ResourceManager.GetString("Bubble", resourceCulture);
            }
        }
        
        internal static string BubbleIn2D {
            get {
                return ResourceManager.GetString("BubbleIn2D", resourceCulture);
            }
        }
        
        internal static string BubbleIn3D {
            get {
                return ResourceManager.GetString("BubbleIn3D", resourceCulture);
            }
        }
        
        internal static string BubbleSize {
            get {
                return ResourceManager.GetString("BubbleSize", resourceCulture);
            }
        }
        
        internal static string CandleStick {
            get {
                return ResourceManager.GetString("CandleStick", resourceCulture);
            }
        }
        
        internal static string Candlestick_GapWidth {
            get {
                return ResourceManager.GetString("Candlestick_GapWidth", resourceCulture);
            }
        }
        
        internal static string Category_Accessibility {
            get {
                return ResourceManager.GetString("Category_Accessibility", resourceCulture);
            }
        }
        
        internal static string Category_Action {
            get {
                return ResourceManager.GetString("Category_Action", resourceCulture);
            }
        }
        
        internal static string Category_Appearance {
            get {
                return ResourceManager.GetString("Category_Appearance", resourceCulture);
            }
        }
        
        internal static string Category_Behavior {
            get {
                return ResourceManager.GetString("Category_Behavior", resourceCulture);
            }
        }
        
        internal static string Category_Data {
            get {
                return ResourceManager.GetString("Category_Data", resourceCulture);
            }
        }
        
        internal static string Category_Gridlines {
            get {
                return ResourceManager.GetString("Category_Gridlines", resourceCulture);
            }
        }
        
        internal static string Category_Labels {
            get {
                return ResourceManager.GetString("Category_Labels", resourceCulture);
            }
        }
        
        internal static string Category_Layout {
            get {
                return ResourceManager.GetString("Category_Layout", resourceCulture);
            }
        }
        
        internal static string Category_Ruler {
            get {
                return ResourceManager.GetString("Category_Ruler", resourceCulture);
            }
        }
        
        internal static string Category_Scale {
            get {
                return ResourceManager.GetString("Category_Scale", resourceCulture);
            }
        }
        
        internal static string Category_Stripes {
            get {
                return ResourceManager.GetString("Category_Stripes", resourceCulture);
            }
        }
        
        internal static string Category_Ticks {
            get {
                return ResourceManager.GetString("Category_Ticks", resourceCulture);
            }
        }
        
        internal static string Category_Title {
            get {
                return ResourceManager.GetString("Category_Title", resourceCulture);
            }
        }
        
        internal static string Clockwise {
            get {
                return ResourceManager.GetString("Clockwise", resourceCulture);
            }
        }
        
        internal static string CloseContour {
            get {
                return ResourceManager.GetString("CloseContour", resourceCulture);
            }
        }
        
        internal static string ClusteredBar {
            get {
                return ResourceManager.GetString("ClusteredBar", resourceCulture);
            }
        }
        
        internal static string ClusteredBar_AutoOrigin {
            get {
                return ResourceManager.GetString("ClusteredBar_AutoOrigin", resourceCulture);
            }
        }
        
        internal static string ClusteredBar_Origin {
            get {
                return ResourceManager.GetString("ClusteredBar_Origin", resourceCulture);
            }
        }
        
        internal static string ClusteredBarIn3D {
            get {
                return ResourceManager.GetString("ClusteredBarIn3D", resourceCulture);
            }
        }
        
        internal static string ClusteredColumn {
            get {
                return ResourceManager.GetString("ClusteredColumn", resourceCulture);
            }
        }
        
        internal static string ClusteredColumnIn3D {
            get {
                return ResourceManager.GetString("ClusteredColumnIn3D", resourceCulture);
            }
        }
        
        internal static string ClusteredCylinder {
            get {
                return ResourceManager.GetString("ClusteredCylinder", resourceCulture);
            }
        }
        
        internal static string ClusteredFullCone {
            get {
                return ResourceManager.GetString("ClusteredFullCone", resourceCulture);
            }
        }
        
        internal static string ClusteredFullPyramid {
            get {
                return ResourceManager.GetString("ClusteredFullPyramid", resourceCulture);
            }
        }
        
        internal static string ClusteredHorizontalCylinder {
            get {
                return ResourceManager.GetString("ClusteredHorizontalCylinder", resourceCulture);
            }
        }
        
        internal static string ClusteredHorizontalFullCone {
            get {
                return ResourceManager.GetString("ClusteredHorizontalFullCone", resourceCulture);
            }
        }
        
        internal static string ClusteredHorizontalFullPyramid {
            get {
                return ResourceManager.GetString("ClusteredHorizontalFullPyramid", resourceCulture);
            }
        }
        
        internal static string Color {
            get {
                return ResourceManager.GetString("Color", resourceCulture);
            }
        }
        
        internal static string Column {
            get {
                return ResourceManager.GetString("Column", resourceCulture);
            }
        }
        
        internal static string ColumnIn3D {
            get {
                return ResourceManager.GetString("ColumnIn3D", resourceCulture);
            }
        }
        
        internal static string Count {
            get {
                return ResourceManager.GetString("Count", resourceCulture);
            }
        }
        
        internal static string CountX {
            get {
                return ResourceManager.GetString("CountX", resourceCulture);
            }
        }
        
        internal static string CountZ {
            get {
                return ResourceManager.GetString("CountZ", resourceCulture);
            }
        }
        
        internal static string CylinderIn3D {
            get {
                return ResourceManager.GetString("CylinderIn3D", resourceCulture);
            }
        }
        
        internal static string DataField {
            get {
                return ResourceManager.GetString("DataField", resourceCulture);
            }
        }
        
        internal static string DataFieldCategoryName {
            get {
                return ResourceManager.GetString("DataFieldCategoryName", resourceCulture);
            }
        }
        
        internal static string DataFieldClose {
            get {
                return ResourceManager.GetString("DataFieldClose", resourceCulture);
            }
        }
        
        internal static string DataFieldHigh {
            get {
                return ResourceManager.GetString("DataFieldHigh", resourceCulture);
            }
        }
        
        internal static string DataFieldLow {
            get {
                return ResourceManager.GetString("DataFieldLow", resourceCulture);
            }
        }
        
        internal static string DataFieldOpen {
            get {
                return ResourceManager.GetString("DataFieldOpen", resourceCulture);
            }
        }
        
        internal static string DataFieldSize {
            get {
                return ResourceManager.GetString("DataFieldSize", resourceCulture);
            }
        }
        
        internal static string DataFieldX {
            get {
                return ResourceManager.GetString("DataFieldX", resourceCulture);
            }
        }
        
        internal static string DataFieldY {
            get {
                return ResourceManager.GetString("DataFieldY", resourceCulture);
            }
        }
        
        internal static string DataFieldZ {
            get {
                return ResourceManager.GetString("DataFieldZ", resourceCulture);
            }
        }
        
        internal static string DataPointIndexOutOfRange {
            get {
                return ResourceManager.GetString("DataPointIndexOutOfRange", resourceCulture);
            }
        }
        
        internal static string DataSource {
            get {
                return ResourceManager.GetString("DataSource", resourceCulture);
            }
        }
        
        internal static string DefaultFont {
            get {
                return ResourceManager.GetString("DefaultFont", resourceCulture);
            }
        }
        
        internal static string DiffuseColor {
            get {
                return ResourceManager.GetString("DiffuseColor", resourceCulture);
            }
        }
        
        internal static string DirectionX {
            get {
                return ResourceManager.GetString("DirectionX", resourceCulture);
            }
        }
        
        internal static string DirectionY {
            get {
                return ResourceManager.GetString("DirectionY", resourceCulture);
            }
        }
        
        internal static string DirectionZ {
            get {
                return ResourceManager.GetString("DirectionZ", resourceCulture);
            }
        }
        
        internal static string DisplayUnits {
            get {
                return ResourceManager.GetString("DisplayUnits", resourceCulture);
            }
        }
        
        internal static string Doughnut {
            get {
                return ResourceManager.GetString("Doughnut", resourceCulture);
            }
        }
        
        internal static string DownBorder {
            get {
                return ResourceManager.GetString("DownBorder", resourceCulture);
            }
        }
        
        internal static string DownBorderTip {
            get {
                return ResourceManager.GetString("DownBorderTip", resourceCulture);
            }
        }
        
        internal static string DownFill {
            get {
                return ResourceManager.GetString("DownFill", resourceCulture);
            }
        }
        
        internal static string DownFillTip {
            get {
                return ResourceManager.GetString("DownFillTip", resourceCulture);
            }
        }
        
        internal static string DownLine {
            get {
                return ResourceManager.GetString("DownLine", resourceCulture);
            }
        }
        
        internal static string DownLineTip {
            get {
                return ResourceManager.GetString("DownLineTip", resourceCulture);
            }
        }
        
        internal static string DropLinesLine {
            get {
                return ResourceManager.GetString("DropLinesLine", resourceCulture);
            }
        }
        
        internal static string DropLinesLineTip {
            get {
                return ResourceManager.GetString("DropLinesLineTip", resourceCulture);
            }
        }
        
        internal static string DropLinesVisible {
            get {
                return ResourceManager.GetString("DropLinesVisible", resourceCulture);
            }
        }
        
        internal static string Elevation {
            get {
                return ResourceManager.GetString("Elevation", resourceCulture);
            }
        }
        
        internal static string ExNoDoubleBufferedIn3D {
            get {
                return ResourceManager.GetString("ExNoDoubleBufferedIn3D", resourceCulture);
            }
        }
        
        internal static string ExplodedDoughnut {
            get {
                return ResourceManager.GetString("ExplodedDoughnut", resourceCulture);
            }
        }
        
        internal static string ExplodedPie {
            get {
                return ResourceManager.GetString("ExplodedPie", resourceCulture);
            }
        }
        
        internal static string ExplodedPiein3D {
            get {
                return ResourceManager.GetString("ExplodedPiein3D", resourceCulture);
            }
        }
        
        internal static string ExTransparentBackColor {
            get {
                return ResourceManager.GetString("ExTransparentBackColor", resourceCulture);
            }
        }
        
        internal static string FileNotExists {
            get {
                return ResourceManager.GetString("FileNotExists", resourceCulture);
            }
        }
        
        internal static string Fill {
            get {
                return ResourceManager.GetString("Fill", resourceCulture);
            }
        }
        
        internal static string FillConverterException {
            get {
                return ResourceManager.GetString("FillConverterException", resourceCulture);
            }
        }
        
        internal static string Font {
            get {
                return ResourceManager.GetString("Font", resourceCulture);
            }
        }
        
        internal static string FormatAreaDataPoint {
            get {
                return ResourceManager.GetString("FormatAreaDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatAreaSeries {
            get {
                return ResourceManager.GetString("FormatAreaSeries", resourceCulture);
            }
        }
        
        internal static string FormatAxis {
            get {
                return ResourceManager.GetString("FormatAxis", resourceCulture);
            }
        }
        
        internal static string FormatBarDataPoint {
            get {
                return ResourceManager.GetString("FormatBarDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatBarSeries {
            get {
                return ResourceManager.GetString("FormatBarSeries", resourceCulture);
            }
        }

        internal static string FormatWaterSeries {
            get {
                return ResourceManager.GetString("FormatWaterSeries", resourceCulture);
            }
        }
        
        internal static string FormatWaterDataPoint {
            get {
                return ResourceManager.GetString("FormatWaterDataPoint", resourceCulture);
            }
        }

        internal static string FormatCandleStickDataPoint {
            get {
                return ResourceManager.GetString("FormatCandleStickDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatCandlestickSeries {
            get {
                return ResourceManager.GetString("FormatCandlestickSeries", resourceCulture);
            }
        }
        
        internal static string FormatChartArea {
            get {
                return ResourceManager.GetString("FormatChartArea", resourceCulture);
            }
        }
        
        internal static string FormatClusteredBarsSeries {
            get {
                return ResourceManager.GetString("FormatClusteredBarsSeries", resourceCulture);
            }
        }
        
        internal static string FormatDataLabels {
            get {
                return ResourceManager.GetString("FormatDataLabels", resourceCulture);
            }
        }
        
        internal static string FormatHighLowAreaDataPoint {
            get {
                return ResourceManager.GetString("FormatHighLowAreaDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatHighLowAreaSeries {
            get {
                return ResourceManager.GetString("FormatHighLowAreaSeries", resourceCulture);
            }
        }
        
        internal static string FormatHighLowBarDataPoint {
            get {
                return ResourceManager.GetString("FormatHighLowBarDataPoint", resourceCulture);
            }
        }

        internal static string FormatBoxWhiskerDataPoint {
            get {
                return ResourceManager.GetString("FormatBoxWhiskerDataPoint", resourceCulture);
            }
        }

        internal static string FormatHighLowBarSeries {
            get {
                return ResourceManager.GetString("FormatHighLowBarSeries", resourceCulture);
            }
        }
        
        internal static string FormatHighLowCloseDataPoint {
            get {
                return ResourceManager.GetString("FormatHighLowCloseDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatHighLowCloseSeries {
            get {
                return ResourceManager.GetString("FormatHighLowCloseSeries", resourceCulture);
            }
        }
        
        internal static string FormatIndexAxis {
            get {
                return ResourceManager.GetString("FormatIndexAxis", resourceCulture);
            }
        }
        
        internal static string FormatLabelArea {
            get {
                return ResourceManager.GetString("FormatLabelArea", resourceCulture);
            }
        }
        
        internal static string FormatLegendArea {
            get {
                return ResourceManager.GetString("FormatLegendArea", resourceCulture);
            }
        }
        
        internal static string FormatLineDataPoint {
            get {
                return ResourceManager.GetString("FormatLineDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatLineSeries {
            get {
                return ResourceManager.GetString("FormatLineSeries", resourceCulture);
            }
        }
        
        internal static string FormatObjectNotSupported {
            get {
                return ResourceManager.GetString("FormatObjectNotSupported", resourceCulture);
            }
        }
        
        internal static string FormatOpenHighLowCloseDataPoint {
            get {
                return ResourceManager.GetString("FormatOpenHighLowCloseDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatOpenHighLowCloseSeries {
            get {
                return ResourceManager.GetString("FormatOpenHighLowCloseSeries", resourceCulture);
            }
        }
        
        internal static string FormatPieDataPoint {
            get {
                return ResourceManager.GetString("FormatPieDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatPieSeries {
            get {
                return ResourceManager.GetString("FormatPieSeries", resourceCulture);
            }
        }

        internal static string FormatSunburstDataPoint {
            get {
                return ResourceManager.GetString("FormatSunburstDataPoint", resourceCulture);
            }
        }

        internal static string FormatSunburstSeries {
            get {
                return ResourceManager.GetString("FormatSunburstSeries", resourceCulture);
            }
        }

        internal static string FormatTreemapDataPoint {
            get {
                return ResourceManager.GetString("FormatTreemapDataPoint", resourceCulture);
            }
        }

        internal static string FormatTreemapSeries {
            get {
                return ResourceManager.GetString("FormatTreeampSeries", resourceCulture);
            }
        }

        internal static string LegendDefaultText {
            get {
                return ResourceManager.GetString("LegendDefaultText", resourceCulture);
            }
        }

        internal static string FormatPlotArea {
            get {
                return ResourceManager.GetString("FormatPlotArea", resourceCulture);
            }
        }
        
        internal static string FormatPointDataPoint {
            get {
                return ResourceManager.GetString("FormatPointDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatPointSeries {
            get {
                return ResourceManager.GetString("FormatPointSeries", resourceCulture);
            }
        }
        
        internal static string FormatPolarAngleAxis {
            get {
                return ResourceManager.GetString("FormatPolarAngleAxis", resourceCulture);
            }
        }
        
        internal static string FormatPolarAreaDataPoint {
            get {
                return ResourceManager.GetString("FormatPolarAreaDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatPolarAreaSeries {
            get {
                return ResourceManager.GetString("FormatPolarAreaSeries", resourceCulture);
            }
        }
        
        internal static string FormatPolarLineDataPoint {
            get {
                return ResourceManager.GetString("FormatPolarLineDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatPolarLineSeries {
            get {
                return ResourceManager.GetString("FormatPolarLineSeries", resourceCulture);
            }
        }
        
        internal static string FormatPolarPointDataPoint {
            get {
                return ResourceManager.GetString("FormatPolarPointDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatPolarPointSeries {
            get {
                return ResourceManager.GetString("FormatPolarPointSeries", resourceCulture);
            }
        }
        
        internal static string FormatPolarRadiusAxis {
            get {
                return ResourceManager.GetString("FormatPolarRadiusAxis", resourceCulture);
            }
        }
        
        internal static string FormatRadarAreaDataPoint {
            get {
                return ResourceManager.GetString("FormatRadarAreaDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatRadarAreaSeries {
            get {
                return ResourceManager.GetString("FormatRadarAreaSeries", resourceCulture);
            }
        }
        
        internal static string FormatRadarIndexAxis {
            get {
                return ResourceManager.GetString("FormatRadarIndexAxis", resourceCulture);
            }
        }
        
        internal static string FormatRadarLineDataPoint {
            get {
                return ResourceManager.GetString("FormatRadarLineDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatRadarLineSeries {
            get {
                return ResourceManager.GetString("FormatRadarLineSeries", resourceCulture);
            }
        }
        
        internal static string FormatRadarPointDataPoint {
            get {
                return ResourceManager.GetString("FormatRadarPointDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatRadarPointSeries {
            get {
                return ResourceManager.GetString("FormatRadarPointSeries", resourceCulture);
            }
        }
        
        internal static string FormatRadarValueAxis {
            get {
                return ResourceManager.GetString("FormatRadarValueAxis", resourceCulture);
            }
        }
        
        internal static string FormatStackedBarsSeries {
            get {
                return ResourceManager.GetString("FormatStackedBarsSeries", resourceCulture);
            }
        }
        
        internal static string FormatStackedLinesSeries {
            get {
                return ResourceManager.GetString("FormatStackedLinesSeries", resourceCulture);
            }
        }
        
        internal static string FormatStackedPointSeries {
            get {
                return ResourceManager.GetString("FormatStackedPointSeries", resourceCulture);
            }
        }
        
        internal static string FormatValueAxis {
            get {
                return ResourceManager.GetString("FormatValueAxis", resourceCulture);
            }
        }
        
        internal static string FormatXYBubbleDataPoint {
            get {
                return ResourceManager.GetString("FormatXYBubbleDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatXYBubbleSeries {
            get {
                return ResourceManager.GetString("FormatXYBubbleSeries", resourceCulture);
            }
        }
        
        internal static string FormatXYLineDataPoint {
            get {
                return ResourceManager.GetString("FormatXYLineDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatXYLineSeries {
            get {
                return ResourceManager.GetString("FormatXYLineSeries", resourceCulture);
            }
        }
        
        internal static string FormatXYPointDataPoint {
            get {
                return ResourceManager.GetString("FormatXYPointDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatXYPointSeries {
            get {
                return ResourceManager.GetString("FormatXYPointSeries", resourceCulture);
            }
        }
        
        internal static string FormatXYZLineDataPoint {
            get {
                return ResourceManager.GetString("FormatXYZLineDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatXYZLineSeries {
            get {
                return ResourceManager.GetString("FormatXYZLineSeries", resourceCulture);
            }
        }
        
        internal static string FormatXYZPointDataPoint {
            get {
                return ResourceManager.GetString("FormatXYZPointDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatXYZPointSeries {
            get {
                return ResourceManager.GetString("FormatXYZPointSeries", resourceCulture);
            }
        }
        
        internal static string FormatXYZSurfaceDataPoint {
            get {
                return ResourceManager.GetString("FormatXYZSurfaceDataPoint", resourceCulture);
            }
        }
        
        internal static string FormatXYZSurfaceSeries {
            get {
                return ResourceManager.GetString("FormatXYZSurfaceSeries", resourceCulture);
            }
        }
        
        internal static string FpChart_About {
            get {
                return ResourceManager.GetString("FpChart.About", resourceCulture);
            }
        }
        
        internal static string From {
            get {
                return ResourceManager.GetString("From", resourceCulture);
            }
        }
        
        internal static string FullConeIn3D {
            get {
                return ResourceManager.GetString("FullConeIn3D", resourceCulture);
            }
        }
        
        internal static string FullPyramidin3D {
            get {
                return ResourceManager.GetString("FullPyramidin3D", resourceCulture);
            }
        }
        
        internal static string GapDepth {
            get {
                return ResourceManager.GetString("GapDepth", resourceCulture);
            }
        }
        
        internal static string GapWidth {
            get {
                return ResourceManager.GetString("GapWidth", resourceCulture);
            }
        }
        
        internal static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        internal static string GlobalAmbientLight {
            get {
                return ResourceManager.GetString("GlobalAmbientLight", resourceCulture);
            }
        }
        
        internal static string GradientFill_Color0 {
            get {
                return ResourceManager.GetString("GradientFill_Color0", resourceCulture);
            }
        }
        
        internal static string GradientFill_Color1 {
            get {
                return ResourceManager.GetString("GradientFill_Color1", resourceCulture);
            }
        }
        
        internal static string GradientFill_Style {
            get {
                return ResourceManager.GetString("GradientFill_Style", resourceCulture);
            }
        }
        
        internal static string GridLines {
            get {
                return ResourceManager.GetString("GridLines", resourceCulture);
            }
        }
        
        internal static string GripActionDoing {
            get {
                return ResourceManager.GetString("GripActionDoing", resourceCulture);
            }
        }
        
        internal static string GripActionDone {
            get {
                return ResourceManager.GetString("GripActionDone", resourceCulture);
            }
        }
        
        internal static string GripFlatStyle {
            get {
                return ResourceManager.GetString("GripFlatStyle", resourceCulture);
            }
        }
        
        internal static string HeaderTextColor {
            get {
                return ResourceManager.GetString("HeaderTextColor", resourceCulture);
            }
        }
        
        internal static string HighLowArea {
            get {
                return ResourceManager.GetString("HighLowArea", resourceCulture);
            }
        }
        
        internal static string HighLowAreaIn3D {
            get {
                return ResourceManager.GetString("HighLowAreaIn3D", resourceCulture);
            }
        }
        
        internal static string HighLowBar {
            get {
                return ResourceManager.GetString("HighLowBar", resourceCulture);
            }
        }
        
        internal static string HighLowBarCylinder {
            get {
                return ResourceManager.GetString("HighLowBarCylinder", resourceCulture);
            }
        }
        
        internal static string HighLowBarFullCone {
            get {
                return ResourceManager.GetString("HighLowBarFullCone", resourceCulture);
            }
        }
        
        internal static string HighLowBarFullPyramid {
            get {
                return ResourceManager.GetString("HighLowBarFullPyramid", resourceCulture);
            }
        }
        
        internal static string HighLowBarIn3D {
            get {
                return ResourceManager.GetString("HighLowBarIn3D", resourceCulture);
            }
        }
        
        internal static string HighLowClose {
            get {
                return ResourceManager.GetString("HighLowClose", resourceCulture);
            }
        }
        
        internal static string HighLowColumn {
            get {
                return ResourceManager.GetString("HighLowColumn", resourceCulture);
            }
        }
        
        internal static string HighLowColumnCylinder {
            get {
                return ResourceManager.GetString("HighLowColumnCylinder", resourceCulture);
            }
        }
        
        internal static string HighLowColumnFullCone {
            get {
                return ResourceManager.GetString("HighLowColumnFullCone", resourceCulture);
            }
        }
        
        internal static string HighLowColumnFullPyramid {
            get {
                return ResourceManager.GetString("HighLowColumnFullPyramid", resourceCulture);
            }
        }
        
        internal static string HighLowColumnIn3D {
            get {
                return ResourceManager.GetString("HighLowColumnIn3D", resourceCulture);
            }
        }
        
        internal static string HoleSize {
            get {
                return ResourceManager.GetString("HoleSize", resourceCulture);
            }
        }
        
        internal static string ImageFill_Image {
            get {
                return ResourceManager.GetString("ImageFill_Image", resourceCulture);
            }
        }
        
        internal static string ImageFillFileFilter {
            get {
                return ResourceManager.GetString("ImageFillFileFilter", resourceCulture);
            }
        }
        
        internal static string IndexAxisLabels_Count {
            get {
                return ResourceManager.GetString("IndexAxisLabels_Count", resourceCulture);
            }
        }
        
        internal static string IndexAxisLabels_DataField {
            get {
                return ResourceManager.GetString("IndexAxisLabels_DataField", resourceCulture);
            }
        }
        
        internal static string IndexAxisLabels_DataSource {
            get {
                return ResourceManager.GetString("IndexAxisLabels_DataSource", resourceCulture);
            }
        }
        
        internal static string IndexAxisLabels_Name {
            get {
                return ResourceManager.GetString("IndexAxisLabels_Name", resourceCulture);
            }
        }
        
        internal static string IndexAxisLabelsEditor_Ex {
            get {
                return ResourceManager.GetString("IndexAxisLabelsEditor_Ex", resourceCulture);
            }
        }
        
        internal static string Interactive {
            get {
                return ResourceManager.GetString("Interactive", resourceCulture);
            }
        }
        
        internal static string Label {
            get {
                return ResourceManager.GetString("Label", resourceCulture);
            }
        }
        
        internal static string LabelArea_AutoLayout {
            get {
                return ResourceManager.GetString("LabelArea_AutoLayout", resourceCulture);
            }
        }
        
        internal static string LabelArea_Fill {
            get {
                return ResourceManager.GetString("LabelArea_Fill", resourceCulture);
            }
        }
        
        internal static string LabelArea_Overlay {
            get {
                return ResourceManager.GetString("LabelArea_Overlay", resourceCulture);
            }
        }
        
        internal static string LabelArea_TextDataField {
            get {
                return ResourceManager.GetString("LabelArea_TextDataField", resourceCulture);
            }
        }
        
        internal static string LabelArea_TextDataSource {
            get {
                return ResourceManager.GetString("LabelArea_TextDataSource", resourceCulture);
            }
        }
        
        internal static string LabelAreas {
            get {
                return ResourceManager.GetString("LabelAreas", resourceCulture);
            }
        }
        
        internal static string LabelNumberFormat {
            get {
                return ResourceManager.GetString("LabelNumberFormat", resourceCulture);
            }
        }
        
        internal static string LabelNumberFormatHelpText {
            get {
                return ResourceManager.GetString("LabelNumberFormatHelpText", resourceCulture);
            }
        }
        
        internal static string LabelNumberFormatNoneDescription {
            get {
                return ResourceManager.GetString("LabelNumberFormatNoneDescription", resourceCulture);
            }
        }
        
        internal static string LabelOffset {
            get {
                return ResourceManager.GetString("LabelOffset", resourceCulture);
            }
        }
        
        internal static string Labels {
            get {
                return ResourceManager.GetString("Labels", resourceCulture);
            }
        }
        
        internal static string LabelsContainCategoryName {
            get {
                return ResourceManager.GetString("LabelsContainCategoryName", resourceCulture);
            }
        }
        
        internal static string LabelsContainValue {
            get {
                return ResourceManager.GetString("LabelsContainValue", resourceCulture);
            }
        }
        
        internal static string LabelsContainValueClose {
            get {
                return ResourceManager.GetString("LabelsContainValueClose", resourceCulture);
            }
        }
        
        internal static string LabelsContainValueHigh {
            get {
                return ResourceManager.GetString("LabelsContainValueHigh", resourceCulture);
            }
        }
        
        internal static string LabelsContainValueLow {
            get {
                return ResourceManager.GetString("LabelsContainValueLow", resourceCulture);
            }
        }
        
        internal static string LabelsContainValueOpen {
            get {
                return ResourceManager.GetString("LabelsContainValueOpen", resourceCulture);
            }
        }
        
        internal static string LabelsContainValueSize {
            get {
                return ResourceManager.GetString("LabelsContainValueSize", resourceCulture);
            }
        }
        
        internal static string LabelsContainValueX {
            get {
                return ResourceManager.GetString("LabelsContainValueX", resourceCulture);
            }
        }
        
        internal static string LabelsContainValueY {
            get {
                return ResourceManager.GetString("LabelsContainValueY", resourceCulture);
            }
        }
        
        internal static string LabelsContainValueZ {
            get {
                return ResourceManager.GetString("LabelsContainValueZ", resourceCulture);
            }
        }
        
        internal static string LabelTextFill {
            get {
                return ResourceManager.GetString("LabelTextFill", resourceCulture);
            }
        }
        
        internal static string LabelTextFont {
            get {
                return ResourceManager.GetString("LabelTextFont", resourceCulture);
            }
        }
        
        internal static string LabelUnit {
            get {
                return ResourceManager.GetString("LabelUnit", resourceCulture);
            }
        }
        
        internal static string LabelVisible {
            get {
                return ResourceManager.GetString("LabelVisible", resourceCulture);
            }
        }
        
        internal static string LegendArea_AlignmentX {
            get {
                return ResourceManager.GetString("LegendArea_AlignmentX", resourceCulture);
            }
        }
        
        internal static string LegendArea_AlignmentY {
            get {
                return ResourceManager.GetString("LegendArea_AlignmentY", resourceCulture);
            }
        }
        
        internal static string LegendArea_AutoLayout {
            get {
                return ResourceManager.GetString("LegendArea_AutoLayout", resourceCulture);
            }
        }
        
        internal static string LegendArea_Border {
            get {
                return ResourceManager.GetString("LegendArea_Border", resourceCulture);
            }
        }
        
        internal static string LegendArea_Fill {
            get {
                return ResourceManager.GetString("LegendArea_Fill", resourceCulture);
            }
        }
        
        internal static string LegendArea_Location {
            get {
                return ResourceManager.GetString("LegendArea_Location", resourceCulture);
            }
        }
        
        internal static string LegendArea_Overlay {
            get {
                return ResourceManager.GetString("LegendArea_Overlay", resourceCulture);
            }
        }
        
        internal static string LegendAreaId {
            get {
                return ResourceManager.GetString("LegendAreaId", resourceCulture);
            }
        }
        
        internal static string LegendAreas {
            get {
                return ResourceManager.GetString("LegendAreas", resourceCulture);
            }
        }
        
        internal static string Lights {
            get {
                return ResourceManager.GetString("Lights", resourceCulture);
            }
        }
        
        internal static string Line {
            get {
                return ResourceManager.GetString("Line", resourceCulture);
            }
        }
        
        internal static string Line3D {
            get {
                return ResourceManager.GetString("Line3D", resourceCulture);
            }
        }
        
        internal static string LineBorder {
            get {
                return ResourceManager.GetString("LineBorder", resourceCulture);
            }
        }
        
        internal static string LineBorderTip {
            get {
                return ResourceManager.GetString("LineBorderTip", resourceCulture);
            }
        }
        
        internal static string LineFill {
            get {
                return ResourceManager.GetString("LineFill", resourceCulture);
            }
        }
        
        internal static string LineFillTip {
            get {
                return ResourceManager.GetString("LineFillTip", resourceCulture);
            }
        }
        
        internal static string LineStacked {
            get {
                return ResourceManager.GetString("LineStacked", resourceCulture);
            }
        }
        
        internal static string LineTip {
            get {
                return ResourceManager.GetString("LineTip", resourceCulture);
            }
        }
        
        internal static string LineWithMarkers {
            get {
                return ResourceManager.GetString("LineWithMarkers", resourceCulture);
            }
        }
        
        internal static string Location {
            get {
                return ResourceManager.GetString("Location", resourceCulture);
            }
        }
        
        internal static string Logarithmic {
            get {
                return ResourceManager.GetString("Logarithmic", resourceCulture);
            }
        }
        
        internal static string LogarithmicBase {
            get {
                return ResourceManager.GetString("LogarithmicBase", resourceCulture);
            }
        }
        
        internal static string MajorGridLine {
            get {
                return ResourceManager.GetString("MajorGridLine", resourceCulture);
            }
        }
        
        internal static string MajorGridLines {
            get {
                return ResourceManager.GetString("MajorGridLines", resourceCulture);
            }
        }
        
        internal static string MajorGridLineTitle {
            get {
                return ResourceManager.GetString("MajorGridLineTitle", resourceCulture);
            }
        }
        
        internal static string MajorGridVisible {
            get {
                return ResourceManager.GetString("MajorGridVisible", resourceCulture);
            }
        }
        
        internal static string MajorTickLength {
            get {
                return ResourceManager.GetString("MajorTickLength", resourceCulture);
            }
        }
        
        internal static string MajorTickVisible {
            get {
                return ResourceManager.GetString("MajorTickVisible", resourceCulture);
            }
        }
        
        internal static string MajorUnit {
            get {
                return ResourceManager.GetString("MajorUnit", resourceCulture);
            }
        }
        
        internal static string Maximum {
            get {
                return ResourceManager.GetString("Maximum", resourceCulture);
            }
        }
        
        internal static string Minimum {
            get {
                return ResourceManager.GetString("Minimum", resourceCulture);
            }
        }
        
        internal static string MinorGridLine {
            get {
                return ResourceManager.GetString("MinorGridLine", resourceCulture);
            }
        }
        
        internal static string MinorGridLines {
            get {
                return ResourceManager.GetString("MinorGridLines", resourceCulture);
            }
        }
        
        internal static string MinorGridLineTitle {
            get {
                return ResourceManager.GetString("MinorGridLineTitle", resourceCulture);
            }
        }
        
        internal static string MinorGridVisible {
            get {
                return ResourceManager.GetString("MinorGridVisible", resourceCulture);
            }
        }
        
        internal static string MinorTickLength {
            get {
                return ResourceManager.GetString("MinorTickLength", resourceCulture);
            }
        }
        
        internal static string MinorTickVisible {
            get {
                return ResourceManager.GetString("MinorTickVisible", resourceCulture);
            }
        }
        
        internal static string MinorUnit {
            get {
                return ResourceManager.GetString("MinorUnit", resourceCulture);
            }
        }
        
        internal static string NegativeBorder {
            get {
                return ResourceManager.GetString("NegativeBorder", resourceCulture);
            }
        }
        
        internal static string NegativeBorderTip {
            get {
                return ResourceManager.GetString("NegativeBorderTip", resourceCulture);
            }
        }
        
        internal static string NegativeFill {
            get {
                return ResourceManager.GetString("NegativeFill", resourceCulture);
            }
        }
        
        internal static string NegativeFillTip {
            get {
                return ResourceManager.GetString("NegativeFillTip", resourceCulture);
            }
        }
        
        internal static string NegativeVisibleTip {
            get {
                return ResourceManager.GetString("NegativeVisibleTip", resourceCulture);
            }
        }
        
        internal static string OpenFileErrorMessage {
            get {
                return ResourceManager.GetString("OpenFileErrorMessage", resourceCulture);
            }
        }
        
        internal static string OpenFileTitle {
            get {
                return ResourceManager.GetString("OpenFileTitle", resourceCulture);
            }
        }
        
        internal static string OpenHighLowClose {
            get {
                return ResourceManager.GetString("OpenHighLowClose", resourceCulture);
            }
        }
        
        internal static string Orientation {
            get {
                return ResourceManager.GetString("Orientation", resourceCulture);
            }
        }
        
        internal static string Origin {
            get {
                return ResourceManager.GetString("Origin", resourceCulture);
            }
        }
        
        internal static string Overlap {
            get {
                return ResourceManager.GetString("Overlap", resourceCulture);
            }
        }
        
        internal static string Padding {
            get {
                return ResourceManager.GetString("Padding", resourceCulture);
            }
        }
        
        internal static string Percent {
            get {
                return ResourceManager.GetString("Percent", resourceCulture);
            }
        }
        
        internal static string PerspectiveAngle {
            get {
                return ResourceManager.GetString("PerspectiveAngle", resourceCulture);
            }
        }
        
        internal static string Pie {
            get {
                return ResourceManager.GetString("Pie", resourceCulture);
            }
        }
        
        internal static string PieBorder {
            get {
                return ResourceManager.GetString("PieBorder", resourceCulture);
            }
        }
        
        internal static string PieBorderTip {
            get {
                return ResourceManager.GetString("PieBorderTip", resourceCulture);
            }
        }
        
        internal static string PieDetachment {
            get {
                return ResourceManager.GetString("PieDetachment", resourceCulture);
            }
        }
        
        internal static string PieFill {
            get {
                return ResourceManager.GetString("PieFill", resourceCulture);
            }
        }
        
        internal static string PieFillTip {
            get {
                return ResourceManager.GetString("PieFillTip", resourceCulture);
            }
        }
        
        internal static string Piein2D {
            get {
                return ResourceManager.GetString("Piein2D", resourceCulture);
            }
        }
        
        internal static string Piein3D {
            get {
                return ResourceManager.GetString("Piein3D", resourceCulture);
            }
        }
        
        internal static string PlotArea_AutoLayout {
            get {
                return ResourceManager.GetString("PlotArea_AutoLayout", resourceCulture);
            }
        }
        
        internal static string PlotArea_Depth {
            get {
                return ResourceManager.GetString("PlotArea_Depth", resourceCulture);
            }
        }
        
        internal static string PlotArea_Location {
            get {
                return ResourceManager.GetString("PlotArea_Location", resourceCulture);
            }
        }
        
        internal static string PlotArea_Series {
            get {
                return ResourceManager.GetString("PlotArea_Series", resourceCulture);
            }
        }
        
        internal static string PlotArea_Size {
            get {
                return ResourceManager.GetString("PlotArea_Size", resourceCulture);
            }
        }
        
        internal static string PlotAreas {
            get {
                return ResourceManager.GetString("PlotAreas", resourceCulture);
            }
        }
        
        internal static string PointBorder {
            get {
                return ResourceManager.GetString("PointBorder", resourceCulture);
            }
        }
        
        internal static string PointBorderTip {
            get {
                return ResourceManager.GetString("PointBorderTip", resourceCulture);
            }
        }
        
        internal static string PointConverterException1 {
            get {
                return ResourceManager.GetString("PointConverterException1", resourceCulture);
            }
        }
        
        internal static string PointFConverterException {
            get {
                return ResourceManager.GetString("PointFConverterException", resourceCulture);
            }
        }
        
        internal static string PointFill {
            get {
                return ResourceManager.GetString("PointFill", resourceCulture);
            }
        }
        
        internal static string PointFillTip {
            get {
                return ResourceManager.GetString("PointFillTip", resourceCulture);
            }
        }
        
        internal static string PointMarker {
            get {
                return ResourceManager.GetString("PointMarker", resourceCulture);
            }
        }
        
        internal static string PointMarkerTip {
            get {
                return ResourceManager.GetString("PointMarkerTip", resourceCulture);
            }
        }
        
        internal static string PointStacked {
            get {
                return ResourceManager.GetString("PointStacked", resourceCulture);
            }
        }
        
        internal static string Polar {
            get {
                return ResourceManager.GetString("Polar", resourceCulture);
            }
        }
        
        internal static string PolarArea {
            get {
                return ResourceManager.GetString("PolarArea", resourceCulture);
            }
        }
        
        internal static string PolarLine {
            get {
                return ResourceManager.GetString("PolarLine", resourceCulture);
            }
        }
        
        internal static string PolarLineWithMarker {
            get {
                return ResourceManager.GetString("PolarLineWithMarker", resourceCulture);
            }
        }
        
        internal static string PolarPlotArea_StartAngle {
            get {
                return ResourceManager.GetString("PolarPlotArea_StartAngle", resourceCulture);
            }
        }
        
        internal static string PolarPoint {
            get {
                return ResourceManager.GetString("PolarPoint", resourceCulture);
            }
        }
        
        internal static string PositionX {
            get {
                return ResourceManager.GetString("PositionX", resourceCulture);
            }
        }
        
        internal static string PositionY {
            get {
                return ResourceManager.GetString("PositionY", resourceCulture);
            }
        }
        
        internal static string PositionZ {
            get {
                return ResourceManager.GetString("PositionZ", resourceCulture);
            }
        }
        
        internal static string PositiveBorder {
            get {
                return ResourceManager.GetString("PositiveBorder", resourceCulture);
            }
        }
        
        internal static string PositiveBorderTip {
            get {
                return ResourceManager.GetString("PositiveBorderTip", resourceCulture);
            }
        }
        
        internal static string PositiveFill {
            get {
                return ResourceManager.GetString("PositiveFill", resourceCulture);
            }
        }
        
        internal static string PositiveFillTip {
            get {
                return ResourceManager.GetString("PositiveFillTip", resourceCulture);
            }
        }
        
        internal static string Projection {
            get {
                return ResourceManager.GetString("Projection", resourceCulture);
            }
        }
        
        internal static string ProjectionTitle {
            get {
                return ResourceManager.GetString("ProjectionTitle", resourceCulture);
            }
        }
        
        internal static string Radar {
            get {
                return ResourceManager.GetString("Radar", resourceCulture);
            }
        }
        
        internal static string RadarArea {
            get {
                return ResourceManager.GetString("RadarArea", resourceCulture);
            }
        }
        
        internal static string RadarLine {
            get {
                return ResourceManager.GetString("RadarLine", resourceCulture);
            }
        }
        
        internal static string RadarLineWithMarker {
            get {
                return ResourceManager.GetString("RadarLineWithMarker", resourceCulture);
            }
        }
        
        internal static string RadarPoint {
            get {
                return ResourceManager.GetString("RadarPoint", resourceCulture);
            }
        }
        
        internal static string Reverse {
            get {
                return ResourceManager.GetString("Reverse", resourceCulture);
            }
        }
        
        internal static string Rotation {
            get {
                return ResourceManager.GetString("Rotation", resourceCulture);
            }
        }
        
        internal static string Ruler {
            get {
                return ResourceManager.GetString("Ruler", resourceCulture);
            }
        }
        
        internal static string RulerLine {
            get {
                return ResourceManager.GetString("RulerLine", resourceCulture);
            }
        }
        
        internal static string RulerOffset {
            get {
                return ResourceManager.GetString("RulerOffset", resourceCulture);
            }
        }
        
        internal static string RulerVisible {
            get {
                return ResourceManager.GetString("RulerVisible", resourceCulture);
            }
        }
        
        internal static string SampleData {
            get {
                return ResourceManager.GetString("SampleData", resourceCulture);
            }
        }
        
        internal static string Scale {
            get {
                return ResourceManager.GetString("Scale", resourceCulture);
            }
        }
        
        internal static string SelectedObject {
            get {
                return ResourceManager.GetString("SelectedObject", resourceCulture);
            }
        }
        
        internal static string SelectionChanged {
            get {
                return ResourceManager.GetString("SelectionChanged", resourceCulture);
            }
        }
        
        internal static string Series {
            get {
                return ResourceManager.GetString("Series", resourceCulture);
            }
        }
        
        internal static string Series_AreaBorders {
            get {
                return ResourceManager.GetString("Series_AreaBorders", resourceCulture);
            }
        }
        
        internal static string Series_AreaFills {
            get {
                return ResourceManager.GetString("Series_AreaFills", resourceCulture);
            }
        }
        
        internal static string Series_BarBorders {
            get {
                return ResourceManager.GetString("Series_BarBorders", resourceCulture);
            }
        }
        
        internal static string Series_BarFills {
            get {
                return ResourceManager.GetString("Series_BarFills", resourceCulture);
            }
        }
        
        internal static string Series_BottomBevels {
            get {
                return ResourceManager.GetString("Series_BottomBevels", resourceCulture);
            }
        }
        
        internal static string Series_CategoryNames {
            get {
                return ResourceManager.GetString("Series_CategoryNames", resourceCulture);
            }
        }
        
        internal static string Series_CloseValues {
            get {
                return ResourceManager.GetString("Series_CloseValues", resourceCulture);
            }
        }
        
        internal static string Series_DownBorders {
            get {
                return ResourceManager.GetString("Series_DownBorders", resourceCulture);
            }
        }
        
        internal static string Series_DownFills {
            get {
                return ResourceManager.GetString("Series_DownFills", resourceCulture);
            }
        }
        
        internal static string Series_DownLines {
            get {
                return ResourceManager.GetString("Series_DownLines", resourceCulture);
            }
        }
        
        internal static string Series_HighValues {
            get {
                return ResourceManager.GetString("Series_HighValues", resourceCulture);
            }
        }
        
        internal static string Series_LabelBorder {
            get {
                return ResourceManager.GetString("Series_LabelBorder", resourceCulture);
            }
        }
        
        internal static string Series_LabelContainsCategoryName {
            get {
                return ResourceManager.GetString("Series_LabelContainsCategoryName", resourceCulture);
            }
        }
        
        internal static string Series_LabelContainsCloseValue {
            get {
                return ResourceManager.GetString("Series_LabelContainsCloseValue", resourceCulture);
            }
        }
        
        internal static string Series_LabelContainsHighValue {
            get {
                return ResourceManager.GetString("Series_LabelContainsHighValue", resourceCulture);
            }
        }
        
        internal static string Series_LabelContainsLowValue {
            get {
                return ResourceManager.GetString("Series_LabelContainsLowValue", resourceCulture);
            }
        }
        
        internal static string Series_LabelContainsOpenValue {
            get {
                return ResourceManager.GetString("Series_LabelContainsOpenValue", resourceCulture);
            }
        }
        
        internal static string Series_LabelContainsSeriesName {
            get {
                return ResourceManager.GetString("Series_LabelContainsSeriesName", resourceCulture);
            }
        }
        
        internal static string Series_LabelContainsSizeValue {
            get {
                return ResourceManager.GetString("Series_LabelContainsSizeValue", resourceCulture);
            }
        }
        
        internal static string Series_LabelContainsValue {
            get {
                return ResourceManager.GetString("Series_LabelContainsValue", resourceCulture);
            }
        }
        
        internal static string Series_LabelContainsXValue {
            get {
                return ResourceManager.GetString("Series_LabelContainsXValue", resourceCulture);
            }
        }
        
        internal static string Series_LabelContainsYValue {
            get {
                return ResourceManager.GetString("Series_LabelContainsYValue", resourceCulture);
            }
        }
        
        internal static string Series_LabelContainsZValue {
            get {
                return ResourceManager.GetString("Series_LabelContainsZValue", resourceCulture);
            }
        }
        
        internal static string Series_LabelFill {
            get {
                return ResourceManager.GetString("Series_LabelFill", resourceCulture);
            }
        }
        
        internal static string Series_LabelNumberFormat {
            get {
                return ResourceManager.GetString("Series_LabelNumberFormat", resourceCulture);
            }
        }
        
        internal static string Series_LabelSeparator {
            get {
                return ResourceManager.GetString("Series_LabelSeparator", resourceCulture);
            }
        }
        
        internal static string Series_LabelTextFill {
            get {
                return ResourceManager.GetString("Series_LabelTextFill", resourceCulture);
            }
        }
        
        internal static string Series_LabelTextFont {
            get {
                return ResourceManager.GetString("Series_LabelTextFont", resourceCulture);
            }
        }
        
        internal static string Series_LabelVisible {
            get {
                return ResourceManager.GetString("Series_LabelVisible", resourceCulture);
            }
        }
        
        internal static string Series_LineBorders {
            get {
                return ResourceManager.GetString("Series_LineBorders", resourceCulture);
            }
        }
        
        internal static string Series_LineFills {
            get {
                return ResourceManager.GetString("Series_LineFills", resourceCulture);
            }
        }
        
        internal static string Series_Lines {
            get {
                return ResourceManager.GetString("Series_Lines", resourceCulture);
            }
        }
        
        internal static string Series_LowValues {
            get {
                return ResourceManager.GetString("Series_LowValues", resourceCulture);
            }
        }
        
        internal static string Series_Negativeborders {
            get {
                return ResourceManager.GetString("Series_Negativeborders", resourceCulture);
            }
        }
        
        internal static string Series_NegativeFills {
            get {
                return ResourceManager.GetString("Series_NegativeFills", resourceCulture);
            }
        }
        
        internal static string Series_OpenValues {
            get {
                return ResourceManager.GetString("Series_OpenValues", resourceCulture);
            }
        }
        
        internal static string Series_PieBorders {
            get {
                return ResourceManager.GetString("Series_PieBorders", resourceCulture);
            }
        }
        
        internal static string Series_PieDetachments {
            get {
                return ResourceManager.GetString("Series_PieDetachments", resourceCulture);
            }
        }
        
        internal static string Series_PieFills {
            get {
                return ResourceManager.GetString("Series_PieFills", resourceCulture);
            }
        }
        
        internal static string Series_PointBorders {
            get {
                return ResourceManager.GetString("Series_PointBorders", resourceCulture);
            }
        }
        
        internal static string Series_PointFills {
            get {
                return ResourceManager.GetString("Series_PointFills", resourceCulture);
            }
        }
        
        internal static string Series_PointMarkers {
            get {
                return ResourceManager.GetString("Series_PointMarkers", resourceCulture);
            }
        }
        
        internal static string Series_PositiveBorders {
            get {
                return ResourceManager.GetString("Series_PositiveBorders", resourceCulture);
            }
        }
        
        internal static string Series_PositiveFills {
            get {
                return ResourceManager.GetString("Series_PositiveFills", resourceCulture);
            }
        }
        
        internal static string Series_SeriesName {
            get {
                return ResourceManager.GetString("Series_SeriesName", resourceCulture);
            }
        }
        
        internal static string Series_SeriesNameDataField {
            get {
                return ResourceManager.GetString("Series_SeriesNameDataField", resourceCulture);
            }
        }
        
        internal static string Series_SeriesNameDataSource {
            get {
                return ResourceManager.GetString("Series_SeriesNameDataSource", resourceCulture);
            }
        }
        
        internal static string Series_SizeValues {
            get {
                return ResourceManager.GetString("Series_SizeValues", resourceCulture);
            }
        }
        
        internal static string Series_TopBevels {
            get {
                return ResourceManager.GetString("Series_TopBevels", resourceCulture);
            }
        }
        
        internal static string Series_Upborders {
            get {
                return ResourceManager.GetString("Series_Upborders", resourceCulture);
            }
        }
        
        internal static string Series_UpFills {
            get {
                return ResourceManager.GetString("Series_UpFills", resourceCulture);
            }
        }
        
        internal static string Series_UpLines {
            get {
                return ResourceManager.GetString("Series_UpLines", resourceCulture);
            }
        }
        
        internal static string Series_Values {
            get {
                return ResourceManager.GetString("Series_Values", resourceCulture);
            }
        }
        
        internal static string Series_Visible {
            get {
                return ResourceManager.GetString("Series_Visible", resourceCulture);
            }
        }
        
        internal static string Series_XValues {
            get {
                return ResourceManager.GetString("Series_XValues", resourceCulture);
            }
        }
        
        internal static string Series_YValues {
            get {
                return ResourceManager.GetString("Series_YValues", resourceCulture);
            }
        }
        
        internal static string Series_ZValues {
            get {
                return ResourceManager.GetString("Series_ZValues", resourceCulture);
            }
        }
        
        internal static string Setting {
            get {
                return ResourceManager.GetString("Setting", resourceCulture);
            }
        }
        
        internal static string Shape {
            get {
                return ResourceManager.GetString("Shape", resourceCulture);
            }
        }
        
        internal static string ShapeTip {
            get {
                return ResourceManager.GetString("ShapeTip", resourceCulture);
            }
        }
        
        internal static string SideWall {
            get {
                return ResourceManager.GetString("SideWall", resourceCulture);
            }
        }
        
        internal static string SideWallTip {
            get {
                return ResourceManager.GetString("SideWallTip", resourceCulture);
            }
        }
        
        internal static string SizeRepresentsArea {
            get {
                return ResourceManager.GetString("SizeRepresentsArea", resourceCulture);
            }
        }
        
        internal static string SmoothedLine {
            get {
                return ResourceManager.GetString("SmoothedLine", resourceCulture);
            }
        }
        
        internal static string SolidFill_Color {
            get {
                return ResourceManager.GetString("SolidFill_Color", resourceCulture);
            }
        }
        
        internal static string SpecularColor {
            get {
                return ResourceManager.GetString("SpecularColor", resourceCulture);
            }
        }
        
        internal static string Stacked100Area {
            get {
                return ResourceManager.GetString("Stacked100Area", resourceCulture);
            }
        }
        
        internal static string Stacked100AreaIn3D {
            get {
                return ResourceManager.GetString("Stacked100AreaIn3D", resourceCulture);
            }
        }
        
        internal static string Stacked100Bar {
            get {
                return ResourceManager.GetString("Stacked100Bar", resourceCulture);
            }
        }
        
        internal static string Stacked100BarIn3D {
            get {
                return ResourceManager.GetString("Stacked100BarIn3D", resourceCulture);
            }
        }
        
        internal static string Stacked100Column {
            get {
                return ResourceManager.GetString("Stacked100Column", resourceCulture);
            }
        }
        
        internal static string Stacked100ColumnIn3D {
            get {
                return ResourceManager.GetString("Stacked100ColumnIn3D", resourceCulture);
            }
        }
        
        internal static string Stacked100Cylinder {
            get {
                return ResourceManager.GetString("Stacked100Cylinder", resourceCulture);
            }
        }
        
        internal static string Stacked100FullCone {
            get {
                return ResourceManager.GetString("Stacked100FullCone", resourceCulture);
            }
        }
        
        internal static string Stacked100FullPyramid {
            get {
                return ResourceManager.GetString("Stacked100FullPyramid", resourceCulture);
            }
        }
        
        internal static string Stacked100HorizontalCylinder {
            get {
                return ResourceManager.GetString("Stacked100HorizontalCylinder", resourceCulture);
            }
        }
        
        internal static string Stacked100HorizontalFullCone {
            get {
                return ResourceManager.GetString("Stacked100HorizontalFullCone", resourceCulture);
            }
        }
        
        internal static string Stacked100horizontalFullPyramid {
            get {
                return ResourceManager.GetString("Stacked100horizontalFullPyramid", resourceCulture);
            }
        }
        
        internal static string Stacked100Line {
            get {
                return ResourceManager.GetString("Stacked100Line", resourceCulture);
            }
        }
        
        internal static string StackedArea {
            get {
                return ResourceManager.GetString("StackedArea", resourceCulture);
            }
        }
        
        internal static string StackedArea_Series {
            get {
                return ResourceManager.GetString("StackedArea_Series", resourceCulture);
            }
        }
        
        internal static string StackedAreaIn3D {
            get {
                return ResourceManager.GetString("StackedAreaIn3D", resourceCulture);
            }
        }
        
        internal static string StackedBar {
            get {
                return ResourceManager.GetString("StackedBar", resourceCulture);
            }
        }
        
        internal static string StackedBar_Percent {
            get {
                return ResourceManager.GetString("StackedBar_Percent", resourceCulture);
            }
        }
        
        internal static string StackedBar_Series {
            get {
                return ResourceManager.GetString("StackedBar_Series", resourceCulture);
            }
        }
        
        internal static string StackedBarIn3D {
            get {
                return ResourceManager.GetString("StackedBarIn3D", resourceCulture);
            }
        }
        
        internal static string StackedColumn {
            get {
                return ResourceManager.GetString("StackedColumn", resourceCulture);
            }
        }
        
        internal static string StackedColumnIn3D {
            get {
                return ResourceManager.GetString("StackedColumnIn3D", resourceCulture);
            }
        }
        
        internal static string StackedCylinder {
            get {
                return ResourceManager.GetString("StackedCylinder", resourceCulture);
            }
        }
        
        internal static string StackedFullCone {
            get {
                return ResourceManager.GetString("StackedFullCone", resourceCulture);
            }
        }
        
        internal static string StackedFullPyramid {
            get {
                return ResourceManager.GetString("StackedFullPyramid", resourceCulture);
            }
        }
        
        internal static string StackedHorizontalCylinder {
            get {
                return ResourceManager.GetString("StackedHorizontalCylinder", resourceCulture);
            }
        }
        
        internal static string StackedHorizontalFullCone {
            get {
                return ResourceManager.GetString("StackedHorizontalFullCone", resourceCulture);
            }
        }
        
        internal static string StackedHorizontalFullPyramid {
            get {
                return ResourceManager.GetString("StackedHorizontalFullPyramid", resourceCulture);
            }
        }
        
        internal static string StackedLine {
            get {
                return ResourceManager.GetString("StackedLine", resourceCulture);
            }
        }
        
        internal static string StackedLine_Percent {
            get {
                return ResourceManager.GetString("StackedLine_Percent", resourceCulture);
            }
        }
        
        internal static string StackedLine_Series {
            get {
                return ResourceManager.GetString("StackedLine_Series", resourceCulture);
            }
        }
        
        internal static string StackedLine100WithMarkers {
            get {
                return ResourceManager.GetString("StackedLine100WithMarkers", resourceCulture);
            }
        }
        
        internal static string StackedLineWithMarkers {
            get {
                return ResourceManager.GetString("StackedLineWithMarkers", resourceCulture);
            }
        }
        
        internal static string StackedPoint_Percent {
            get {
                return ResourceManager.GetString("StackedPoint_Percent", resourceCulture);
            }
        }
        
        internal static string StackedPoint_Series {
            get {
                return ResourceManager.GetString("StackedPoint_Series", resourceCulture);
            }
        }
        
        internal static string StartAngle {
            get {
                return ResourceManager.GetString("StartAngle", resourceCulture);
            }
        }
        
        internal static string Stock {
            get {
                return ResourceManager.GetString("Stock", resourceCulture);
            }
        }
        
        internal static string DetachmentCollectionEditor_Text {
            get {
                return ResourceManager.GetString("DetachmentCollectionEditor_Text", resourceCulture);
            }
        }
        
        internal static string CollectionEditorText {
            get {
                return ResourceManager.GetString("CollectionEditorText", resourceCulture);
            }
        }
        
        internal static string Stripe_Fill {
            get {
                return ResourceManager.GetString("Stripe_Fill", resourceCulture);
            }
        }
        
        internal static string Stripes {
            get {
                return ResourceManager.GetString("Stripes", resourceCulture);
            }
        }
        
        internal static string Surface {
            get {
                return ResourceManager.GetString("Surface", resourceCulture);
            }
        }
        
        internal static string SurfaceBorder {
            get {
                return ResourceManager.GetString("SurfaceBorder", resourceCulture);
            }
        }
        
        internal static string SurfaceFill {
            get {
                return ResourceManager.GetString("SurfaceFill", resourceCulture);
            }
        }
        
        internal static string SurfaceFillTip {
            get {
                return ResourceManager.GetString("SurfaceFillTip", resourceCulture);
            }
        }
        
        internal static string SurfaceLineTip {
            get {
                return ResourceManager.GetString("SurfaceLineTip", resourceCulture);
            }
        }
        
        internal static string SweepAngle {
            get {
                return ResourceManager.GetString("SweepAngle", resourceCulture);
            }
        }
        
        internal static string Text {
            get {
                return ResourceManager.GetString("Text", resourceCulture);
            }
        }
        
        internal static string TextFill {
            get {
                return ResourceManager.GetString("TextFill", resourceCulture);
            }
        }
        
        internal static string TextFont {
            get {
                return ResourceManager.GetString("TextFont", resourceCulture);
            }
        }
        
        internal static string TextFontTip {
            get {
                return ResourceManager.GetString("TextFontTip", resourceCulture);
            }
        }
        
        internal static string TextTip {
            get {
                return ResourceManager.GetString("TextTip", resourceCulture);
            }
        }
        
        internal static string ThreeDSetting {
            get {
                return ResourceManager.GetString("ThreeDSetting", resourceCulture);
            }
        }
        
        internal static string TickBetween {
            get {
                return ResourceManager.GetString("TickBetween", resourceCulture);
            }
        }
        
        internal static string Ticks {
            get {
                return ResourceManager.GetString("Ticks", resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        internal static string TitleDataField {
            get {
                return ResourceManager.GetString("TitleDataField", resourceCulture);
            }
        }
        
        internal static string TitleDataSource {
            get {
                return ResourceManager.GetString("TitleDataSource", resourceCulture);
            }
        }
        
        internal static string TitleOffset {
            get {
                return ResourceManager.GetString("TitleOffset", resourceCulture);
            }
        }
        
        internal static string TitleTextFill {
            get {
                return ResourceManager.GetString("TitleTextFill", resourceCulture);
            }
        }
        
        internal static string TitleTextFont {
            get {
                return ResourceManager.GetString("TitleTextFont", resourceCulture);
            }
        }
        
        internal static string TitleVisible {
            get {
                return ResourceManager.GetString("TitleVisible", resourceCulture);
            }
        }
        
        internal static string To {
            get {
                return ResourceManager.GetString("To", resourceCulture);
            }
        }
        
        internal static string ToolTip {
            get {
                return ResourceManager.GetString("ToolTip", resourceCulture);
            }
        }
        
        internal static string TopBevel {
            get {
                return ResourceManager.GetString("TopBevel", resourceCulture);
            }
        }
        
        internal static string TopBevelTip {
            get {
                return ResourceManager.GetString("TopBevelTip", resourceCulture);
            }
        }
        
        internal static string UndoManager {
            get {
                return ResourceManager.GetString("UndoManager", resourceCulture);
            }
        }
        
        internal static string UpBorder {
            get {
                return ResourceManager.GetString("UpBorder", resourceCulture);
            }
        }
        
        internal static string UpBorderTip {
            get {
                return ResourceManager.GetString("UpBorderTip", resourceCulture);
            }
        }
        
        internal static string UpFill {
            get {
                return ResourceManager.GetString("UpFill", resourceCulture);
            }
        }
        
        internal static string UpFillTip {
            get {
                return ResourceManager.GetString("UpFillTip", resourceCulture);
            }
        }
        
        internal static string UpLine {
            get {
                return ResourceManager.GetString("UpLine", resourceCulture);
            }
        }
        
        internal static string UpLineTip {
            get {
                return ResourceManager.GetString("UpLineTip", resourceCulture);
            }
        }
        
        internal static string VaryColors {
            get {
                return ResourceManager.GetString("VaryColors", resourceCulture);
            }
        }
        
        internal static string Vertical {
            get {
                return ResourceManager.GetString("Vertical", resourceCulture);
            }
        }
        
        internal static string ViewType {
            get {
                return ResourceManager.GetString("ViewType", resourceCulture);
            }
        }
        
        internal static string Wall_Border {
            get {
                return ResourceManager.GetString("Wall_Border", resourceCulture);
            }
        }
        
        internal static string Wall_Fill {
            get {
                return ResourceManager.GetString("Wall_Fill", resourceCulture);
            }
        }
        
        internal static string Wall_Visible {
            get {
                return ResourceManager.GetString("Wall_Visible", resourceCulture);
            }
        }
        
        internal static string Wall_Width {
            get {
                return ResourceManager.GetString("Wall_Width", resourceCulture);
            }
        }
        
        internal static string WebAfterPaint {
            get {
                return ResourceManager.GetString("WebAfterPaint", resourceCulture);
            }
        }
        
        internal static string WebAlternateText {
            get {
                return ResourceManager.GetString("WebAlternateText", resourceCulture);
            }
        }
        
        internal static string WebArgumentExceptionChartView {
            get {
                return ResourceManager.GetString("WebArgumentExceptionChartView", resourceCulture);
            }
        }
        
        internal static string WebArgumentExceptionImageType {
            get {
                return ResourceManager.GetString("WebArgumentExceptionImageType", resourceCulture);
            }
        }
        
        internal static string WebArgumentExceptionImageData {
            get {
                return ResourceManager.GetString("WebArgumentExceptionImageData", resourceCulture);
            }
        }
        
        internal static string WebBeforePaint {
            get {
                return ResourceManager.GetString("WebBeforePaint", resourceCulture);
            }
        }
        
        internal static string WebBeforeRenderMapAreas {
            get {
                return ResourceManager.GetString("WebBeforeRenderMapAreas", resourceCulture);
            }
        }
        
        internal static string WebChartHeight {
            get {
                return ResourceManager.GetString("WebChartHeight", resourceCulture);
            }
        }
        
        internal static string WebChartImageType {
            get {
                return ResourceManager.GetString("WebChartImageType", resourceCulture);
            }
        }
        
        internal static string WebChartWidth {
            get {
                return ResourceManager.GetString("WebChartWidth", resourceCulture);
            }
        }
        
        internal static string WebClick {
            get {
                return ResourceManager.GetString("WebClick", resourceCulture);
            }
        }
        
        internal static string WebConfirmHttpHandlerRegisterCaption {
            get {
                return ResourceManager.GetString("WebConfirmHttpHandlerRegisterCaption", resourceCulture);
            }
        }
        
        internal static string WebConfirmHttpHandlerRegisterContent {
            get {
                return ResourceManager.GetString("WebConfirmHttpHandlerRegisterContent", resourceCulture);
            }
        }
        
        internal static string WebDescriptionUrl {
            get {
                return ResourceManager.GetString("WebDescriptionUrl", resourceCulture);
            }
        }
        
        internal static string WebErrorHttpHandlerRegisterContent {
            get {
                return ResourceManager.GetString("WebErrorHttpHandlerRegisterContent", resourceCulture);
            }
        }
        
        internal static string WebErrorImageRenderParse {
            get {
                return ResourceManager.GetString("WebErrorImageRenderParse", resourceCulture);
            }
        }
        
        internal static string WebErrorSerialize {
            get {
                return ResourceManager.GetString("WebErrorSerialize", resourceCulture);
            }
        }
        
        internal static string WebExceptionHeightUnitIsNotPixcel {
            get {
                return ResourceManager.GetString("WebExceptionHeightUnitIsNotPixcel", resourceCulture);
            }
        }
        
        internal static string WebExceptionWidthUnitIsNotPixcel {
            get {
                return ResourceManager.GetString("WebExceptionWidthUnitIsNotPixcel", resourceCulture);
            }
        }
        
        internal static string WebGenerateEmptyAlternateText {
            get {
                return ResourceManager.GetString("WebGenerateEmptyAlternateText", resourceCulture);
            }
        }
        
        internal static string WebImageAlign {
            get {
                return ResourceManager.GetString("WebImageAlign", resourceCulture);
            }
        }
        
        internal static string WebImageRender {
            get {
                return ResourceManager.GetString("WebImageRender", resourceCulture);
            }
        }
        
        internal static string WebInstanceGuid {
            get {
                return ResourceManager.GetString("WebInstanceGuid", resourceCulture);
            }
        }
        
        internal static string WebInvalidHeight {
            get {
                return ResourceManager.GetString("WebInvalidHeight", resourceCulture);
            }
        }
        
        internal static string WebInvalidWidth {
            get {
                return ResourceManager.GetString("WebInvalidWidth", resourceCulture);
            }
        }
        
        internal static string WebHitTestException {
            get {
                return ResourceManager.GetString("WebHitTestException", resourceCulture);
            }
        }
        
        internal static string WebRenderImageException {
            get {
                return ResourceManager.GetString("WebRenderImageException", resourceCulture);
            }
        }
        
        internal static string WebJpegQuality {
            get {
                return ResourceManager.GetString("WebJpegQuality", resourceCulture);
            }
        }
        
        internal static string WebMapAreaClick {
            get {
                return ResourceManager.GetString("WebMapAreaClick", resourceCulture);
            }
        }
        
        internal static string WebRenderMapArea {
            get {
                return ResourceManager.GetString("WebRenderMapArea", resourceCulture);
            }
        }
        
        internal static string Width {
            get {
                return ResourceManager.GetString("Width", resourceCulture);
            }
        }
        
        internal static string XAxes {
            get {
                return ResourceManager.GetString("XAxes", resourceCulture);
            }
        }
        
        internal static string XAxis {
            get {
                return ResourceManager.GetString("XAxis", resourceCulture);
            }
        }
        
        internal static string XAxisId {
            get {
                return ResourceManager.GetString("XAxisId", resourceCulture);
            }
        }
        
        internal static string XY {
            get {
                return ResourceManager.GetString("XY", resourceCulture);
            }
        }
        
        internal static string XYLine {
            get {
                return ResourceManager.GetString("XYLine", resourceCulture);
            }
        }
        
        internal static string XYLineWithMarker {
            get {
                return ResourceManager.GetString("XYLineWithMarker", resourceCulture);
            }
        }
        
        internal static string XYPoint {
            get {
                return ResourceManager.GetString("XYPoint", resourceCulture);
            }
        }
        
        internal static string XYZ {
            get {
                return ResourceManager.GetString("XYZ", resourceCulture);
            }
        }
        
        internal static string XYZLine {
            get {
                return ResourceManager.GetString("XYZLine", resourceCulture);
            }
        }
        
        internal static string XYZLineWithMarker {
            get {
                return ResourceManager.GetString("XYZLineWithMarker", resourceCulture);
            }
        }
        
        internal static string XYZPoint {
            get {
                return ResourceManager.GetString("XYZPoint", resourceCulture);
            }
        }
        
        internal static string YAxes {
            get {
                return ResourceManager.GetString("YAxes", resourceCulture);
            }
        }
        
        internal static string YAxisId {
            get {
                return ResourceManager.GetString("YAxisId", resourceCulture);
            }
        }
        
        internal static string YPlotArea_Vertical {
            get {
                return ResourceManager.GetString("YPlotArea_Vertical", resourceCulture);
            }
        }
        
        internal static string ZAxes {
            get {
                return ResourceManager.GetString("ZAxes", resourceCulture);
            }
        }
        
        internal static string ZAxis {
            get {
                return ResourceManager.GetString("ZAxis", resourceCulture);
            }
        }
        
        internal static string ZAxisId {
            get {
                return ResourceManager.GetString("ZAxisId", resourceCulture);
            }
        }
        
        internal static string btnOk {
            get {
                return ResourceManager.GetString("btnOk", resourceCulture);
            }
        }
        
        internal static string btnCancel {
            get {
                return ResourceManager.GetString("btnCancel", resourceCulture);
            }
        }
        
        internal static string btnClose {
            get {
                return ResourceManager.GetString("btnClose", resourceCulture);
            }
        }
        
        internal static string formInsertChart {
            get {
                return ResourceManager.GetString("formInsertChart", resourceCulture);
            }
        }
        
        internal static System.Windows.Forms.ImageListStreamer InsertChartImageListImageStream {
            get {
                object obj = ResourceManager.GetObject("InsertChartImageListImageStream", resourceCulture);
                return ((System.Windows.Forms.ImageListStreamer)(obj));
            }
        }
        
        internal static string BevelDialog_AutomaticRadioButton_Text {
            get {
                return ResourceManager.GetString("BevelDialog_AutomaticRadioButton_Text", resourceCulture);
            }
        }
        
        internal static string BevelDialog_CancelButton_Text {
            get {
                return ResourceManager.GetString("BevelDialog_CancelButton_Text", resourceCulture);
            }
        }
        
        internal static string BevelDialog_CircleBevelRadioButton_Text {
            get {
                return ResourceManager.GetString("BevelDialog_CircleBevelRadioButton_Text", resourceCulture);
            }
        }
        
        internal static string BevelDialog_HeightLabel_Text {
            get {
                return ResourceManager.GetString("BevelDialog_HeightLabel_Text", resourceCulture);
            }
        }
        
        internal static string BevelDialog_NoBevelRadioButton_Text {
            get {
                return ResourceManager.GetString("BevelDialog_NoBevelRadioButton_Text", resourceCulture);
            }
        }
        
        internal static string BevelDialog_OkButton_Text {
            get {
                return ResourceManager.GetString("BevelDialog_OkButton_Text", resourceCulture);
            }
        }
        
        internal static string BevelDialog_WidthLabel_Text {
            get {
                return ResourceManager.GetString("BevelDialog_WidthLabel_Text", resourceCulture);
            }
        }
        
        internal static string FillEffectDialog_BtnOpenImageFileDialog_Text {
            get {
                return ResourceManager.GetString("FillEffectDialog_BtnOpenImageFileDialog_Text", resourceCulture);
            }
        }
        
        internal static string FillEffectDialog_ButtonCancel_Text {
            get {
                return ResourceManager.GetString("FillEffectDialog_ButtonCancel_Text", resourceCulture);
            }
        }
        
        internal static string FillEffectDialog_ButtonOK_Text {
            get {
                return ResourceManager.GetString("FillEffectDialog_ButtonOK_Text", resourceCulture);
            }
        }
        
        internal static string FillEffectDialog_LabelColor_Text {
            get {
                return ResourceManager.GetString("FillEffectDialog_LabelColor_Text", resourceCulture);
            }
        }
        
        internal static string FillEffectDialog_LabelColor0_Text {
            get {
                return ResourceManager.GetString("FillEffectDialog_LabelColor0_Text", resourceCulture);
            }
        }
        
        internal static string FillEffectDialog_LabelColor1_Text {
            get {
                return ResourceManager.GetString("FillEffectDialog_LabelColor1_Text", resourceCulture);
            }
        }
        
        internal static string FillEffectDialog_LabelStyle_Text {
            get {
                return ResourceManager.GetString("FillEffectDialog_LabelStyle_Text", resourceCulture);
            }
        }
        
        internal static string FillEffectDialog_LabelGradientTransparancy0_Text {
            get {
                return ResourceManager.GetString("FillEffectDialog_LabelGradientTransparancy0_Text", resourceCulture);
            }
        }
        
        internal static string FillEffectDialog_LabelGradientTransparency1_Text {
            get {
                return ResourceManager.GetString("FillEffectDialog_LabelGradientTransparency1_Text", resourceCulture);
            }
        }
        
        internal static string FillEffectDialog_LabelSolidTransparence_Text {
            get {
                return ResourceManager.GetString("FillEffectDialog_LabelSolidTransparence_Text", resourceCulture);
            }
        }
        
        internal static string FillEffectDialog_RadioButtonAutomatic_Text {
            get {
                return ResourceManager.GetString("FillEffectDialog_RadioButtonAutomatic_Text", resourceCulture);
            }
        }
        
        internal static string FillEffectDialog_RadioButtonGradientFill_Text {
            get {
                return ResourceManager.GetString("FillEffectDialog_RadioButtonGradientFill_Text", resourceCulture);
            }
        }
        
        internal static string FillTitle {
            get {
                return ResourceManager.GetString("FillTitle", resourceCulture);
            }
        }
        
        internal static string GradientTitle {
            get {
                return ResourceManager.GetString("GradientTitle", resourceCulture);
            }
        }
        
        internal static string MarkerTitle {
            get {
                return ResourceManager.GetString("MarkerTitle", resourceCulture);
            }
        }
        
        internal static string StripeTitle {
            get {
                return ResourceManager.GetString("StripeTitle", resourceCulture);
            }
        }
        
        internal static string LineTitle {
            get {
                return ResourceManager.GetString("LineTitle", resourceCulture);
            }
        }
        
        internal static string BevelTitle {
            get {
                return ResourceManager.GetString("BevelTitle", resourceCulture);
            }
        }
        
        internal static string FillEffectDialog_RadioButtonImageFill_Text {
            get {
                return ResourceManager.GetString("FillEffectDialog_RadioButtonImageFill_Text", resourceCulture);
            }
        }
        
        internal static string FillEffectDialog_RadioButtonNoFill_Text {
            get {
                return ResourceManager.GetString("FillEffectDialog_RadioButtonNoFill_Text", resourceCulture);
            }
        }
        
        internal static string FillEffectDialog_RadioButtonSolidFill_Text {
            get {
                return ResourceManager.GetString("FillEffectDialog_RadioButtonSolidFill_Text", resourceCulture);
            }
        }
        
        internal static string LabelNumberFormatDialog_ButtonCancel_Text {
            get {
                return ResourceManager.GetString("LabelNumberFormatDialog_ButtonCancel_Text", resourceCulture);
            }
        }
        
        internal static string LabelNumberFormatDialog_ButtonOK_Text {
            get {
                return ResourceManager.GetString("LabelNumberFormatDialog_ButtonOK_Text", resourceCulture);
            }
        }
        
        internal static string LabelNumberFormatDialog_CbThousandSeparator_Text {
            get {
                return ResourceManager.GetString("LabelNumberFormatDialog_CbThousandSeparator_Text", resourceCulture);
            }
        }
        
        internal static string LabelNumberFormatDialog_CmbCurrencySymbol_Text {
            get {
                return ResourceManager.GetString("LabelNumberFormatDialog_CmbCurrencySymbol_Text", resourceCulture);
            }
        }
        
        internal static string LabelNumberFormatDialog_Label1_Text {
            get {
                return ResourceManager.GetString("LabelNumberFormatDialog_Label1_Text", resourceCulture);
            }
        }
        
        internal static string LabelNumberFormatDialog_Label2_Text {
            get {
                return ResourceManager.GetString("LabelNumberFormatDialog_Label2_Text", resourceCulture);
            }
        }
        
        internal static string LabelNumberFormatDialog_Label3_Text {
            get {
                return ResourceManager.GetString("LabelNumberFormatDialog_Label3_Text", resourceCulture);
            }
        }
        
        internal static string LabelNumberFormatDialog_LbCurrencySymbol_Text {
            get {
                return ResourceManager.GetString("LabelNumberFormatDialog_LbCurrencySymbol_Text", resourceCulture);
            }
        }
        
        internal static string LineDialog_ButtonCancel_Text {
            get {
                return ResourceManager.GetString("LineDialog_ButtonCancel_Text", resourceCulture);
            }
        }
        
        internal static string LineDialog_ButtonOK_Text {
            get {
                return ResourceManager.GetString("LineDialog_ButtonOK_Text", resourceCulture);
            }
        }
        
        internal static string LineDialog_LabelColor_Text {
            get {
                return ResourceManager.GetString("LineDialog_LabelColor_Text", resourceCulture);
            }
        }
        
        internal static string LineDialog_LabelWidth_Text {
            get {
                return ResourceManager.GetString("LineDialog_LabelWidth_Text", resourceCulture);
            }
        }
        
        internal static string LineDialog_LabelWidthRange_Text {
            get {
                return ResourceManager.GetString("LineDialog_LabelWidthRange_Text", resourceCulture);
            }
        }
        
        internal static string LineDialog_LabelTransparency_Text {
            get {
                return ResourceManager.GetString("LineDialog_LabelTransparency_Text", resourceCulture);
            }
        }
        
        internal static string LineDialog_RadioButtonAutomatic_Text {
            get {
                return ResourceManager.GetString("LineDialog_RadioButtonAutomatic_Text", resourceCulture);
            }
        }
        
        internal static string LineDialog_RadioButtonNoLine_Text {
            get {
                return ResourceManager.GetString("LineDialog_RadioButtonNoLine_Text", resourceCulture);
            }
        }
        
        internal static string LineDialog_RadioButtonSolidLine_Text {
            get {
                return ResourceManager.GetString("LineDialog_RadioButtonSolidLine_Text", resourceCulture);
            }
        }
        
        internal static string MarkerDialog_AutomaticRadioButton_Text {
            get {
                return ResourceManager.GetString("MarkerDialog_AutomaticRadioButton_Text", resourceCulture);
            }
        }
        
        internal static string MarkerDialog_BuiltinMarkerRadioButton_Text {
            get {
                return ResourceManager.GetString("MarkerDialog_BuiltinMarkerRadioButton_Text", resourceCulture);
            }
        }
        
        internal static string MarkerDialog_CancelButton_Text {
            get {
                return ResourceManager.GetString("MarkerDialog_CancelButton_Text", resourceCulture);
            }
        }
        
        internal static string MarkerDialog_NoMarkerRadioButton_Text {
            get {
                return ResourceManager.GetString("MarkerDialog_NoMarkerRadioButton_Text", resourceCulture);
            }
        }
        
        internal static string MarkerDialog_OkButton_Text {
            get {
                return ResourceManager.GetString("MarkerDialog_OkButton_Text", resourceCulture);
            }
        }
        
        internal static string MarkerDialog_ShapeLabel_Text {
            get {
                return ResourceManager.GetString("MarkerDialog_ShapeLabel_Text", resourceCulture);
            }
        }
        
        internal static string MarkerDialog_SizeLabel_Text {
            get {
                return ResourceManager.GetString("MarkerDialog_SizeLabel_Text", resourceCulture);
            }
        }
        
        internal static string ProjectionDialog_ButtonCancel_Text {
            get {
                return ResourceManager.GetString("ProjectionDialog_ButtonCancel_Text", resourceCulture);
            }
        }
        
        internal static string ProjectionDialog_ButtonOK_Text {
            get {
                return ResourceManager.GetString("ProjectionDialog_ButtonOK_Text", resourceCulture);
            }
        }
        
        internal static string ProjectionDialog_LabelAngle_Text {
            get {
                return ResourceManager.GetString("ProjectionDialog_LabelAngle_Text", resourceCulture);
            }
        }
        
        internal static string ProjectionDialog_RadioButtonOblique_Text {
            get {
                return ResourceManager.GetString("ProjectionDialog_RadioButtonOblique_Text", resourceCulture);
            }
        }
        
        internal static string ProjectionDialog_RadioButtonOrthogonal_Text {
            get {
                return ResourceManager.GetString("ProjectionDialog_RadioButtonOrthogonal_Text", resourceCulture);
            }
        }
        
        internal static string ProjectionDialog_RadioButtonPerspective_Text {
            get {
                return ResourceManager.GetString("ProjectionDialog_RadioButtonPerspective_Text", resourceCulture);
            }
        }
        
        internal static string HttpHandlerImageRender_ImageTransferStorage {
            get {
                return ResourceManager.GetString("HttpHandlerImageRender_ImageTransferStorage", resourceCulture);
            }
        }
        
        internal static string HttpHandlerImageRender_TransferId {
            get {
                return ResourceManager.GetString("HttpHandlerImageRender_TransferId", resourceCulture);
            }
        }
        
        internal static string HttpHandlerImageRender_KeepTransferStorage {
            get {
                return ResourceManager.GetString("HttpHandlerImageRender_KeepTransferStorage", resourceCulture);
            }
        }
        
        internal static string FileImageRender_ImageUrl {
            get {
                return ResourceManager.GetString("FileImageRender_ImageUrl", resourceCulture);
            }
        }
        
        internal static string ImageRenderDialog_Form_Text {
            get {
                return ResourceManager.GetString("ImageRenderDialog_Form_Text", resourceCulture);
            }
        }
        
        internal static string ImageRenderDialog_radioButtonHttpHandlerImageRender_Text {
            get {
                return ResourceManager.GetString("ImageRenderDialog_radioButtonHttpHandlerImageRender_Text", resourceCulture);
            }
        }
        
        internal static string ImageRenderDialog_radioButtonFileImageRender_Text {
            get {
                return ResourceManager.GetString("ImageRenderDialog_radioButtonFileImageRender_Text", resourceCulture);
            }
        }
        
        internal static string ImageRenderDialog_groupBoxImagePath_Text {
            get {
                return ResourceManager.GetString("ImageRenderDialog_groupBoxImagePath_Text", resourceCulture);
            }
        }
        
        internal static string ImageRenderDialog_labelPath_Text {
            get {
                return ResourceManager.GetString("ImageRenderDialog_labelPath_Text", resourceCulture);
            }
        }
        
        internal static string ImageRenderDialog_labelTranferId_Text {
            get {
                return ResourceManager.GetString("ImageRenderDialog_labelTranferId_Text", resourceCulture);
            }
        }
        
        internal static string ImageRenderDialog_checkBoxKeepTransferStorage_Text {
            get {
                return ResourceManager.GetString("ImageRenderDialog_checkBoxKeepTransferStorage_Text", resourceCulture);
            }
        }
        
        internal static string ImageRenderDialog_buttonOK_Text {
            get {
                return ResourceManager.GetString("ImageRenderDialog_buttonOK_Text", resourceCulture);
            }
        }
        
        internal static string ImageRenderDialog_buttonCancel_Text {
            get {
                return ResourceManager.GetString("ImageRenderDialog_buttonCancel_Text", resourceCulture);
            }
        }
        
        internal static string ImageRenderDialog_groupBoxImageTransferStorage_Text {
            get {
                return ResourceManager.GetString("ImageRenderDialog_groupBoxImageTransferStorage_Text", resourceCulture);
            }
        }
        
        internal static string ImageRenderDialog_radioButtonCache_Text {
            get {
                return ResourceManager.GetString("ImageRenderDialog_radioButtonCache_Text", resourceCulture);
            }
        }
        
        internal static string ImageRenderDialog_radioButtonSession_Text {
            get {
                return ResourceManager.GetString("ImageRenderDialog_radioButtonSession_Text", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
