namespace GrapeCity.QuaveRen.Rdl
{
    /// <summary>
    /// Contains the default values of the RPL properties.
    /// </summary>
    internal sealed class RdlDefaults
    {
        /// <summary>
        /// Gets default value for AutoRefresh RPL property.
        /// </summary>
        public int AutoRefreshDefault => 0;

        /// <summary>
        /// Gets default value for DataElementStyle RPL property.
        /// </summary>
        public PageReportModel.DataElementStyle DataElementStyleDefault =>
            PageReportModel.DataElementStyle.Auto;

        /// <summary>
        /// Gets default value for CheckAlignment RPL property.
        /// </summary>
        public PageReportModel.CheckAlignment CheckAlignment => PageReportModel.CheckAlignment.MiddleLeft;

        /// <summary>
        /// Gets default value for AllowBlanks RPL property.
        /// </summary>
        public bool AllowBlanksDefault => false;

        /// <summary>
        /// Gets default value for ReportParameterHidden RPL property.
        /// </summary>
        public bool ReportParameterHiddenDefault => false;

        /// <summary>
        /// Gets default value for ReportParameterMultiline RPL property.
        /// </summary>
        public bool ReportParameterMultilineDefault => false;

        /// <summary>
        /// Gets default value for ReportParameterDateOnly RPL property.
        /// </summary>
        public bool ReportParameterDateOnlyDefault => true;

        /// <summary>
        /// Gets default value for ReportParameterDataType RPL property.
        /// </summary>
        public PageReportModel.ReportParameterDataType ReportParameterDataTypeDefault =>
            PageReportModel.ReportParameterDataType.Boolean;

        /// <summary>
        /// Gets default value for ReportParameterNullable RPL property.
        /// </summary>
        public bool ReportParameterNullableDefault => false;

        /// <summary>
        /// Gets default value for ReportParameterUsedInQuery RPL property.
        /// </summary>
        public PageReportModel.ReportParameterUsedInQuery UsedInQueryDefault =>
            PageReportModel.ReportParameterUsedInQuery.Auto;

        /// <summary>
        /// Gets default value for PrintOnFirstPage RPL property.
        /// </summary>
        public bool PrintOnFirstPageDefault => false;

        /// <summary>
        /// Gets default value for PrintOnLastPage RPL property.
        /// </summary>
        public bool PrintOnLastPageDefault => false;
        /// <summary>
        /// Gets default value for MultiValue RPL property.
        /// </summary>
        public bool MultiValueDefault => false;
        
              
        /// <summary>
        /// Gets default value for Transaction RPL property.
        /// </summary>
        public bool TransactionDefault => false;

        /// <summary>
        /// Gets default value for IntegratedSecurity RPL property.
        /// </summary>
        public bool IntegratedSecurityDefault => false;

        /// <summary>
        /// Gets default value for CaseSensitivity RPL property.
        /// </summary>
        public PageReportModel.CaseSensitivity CaseSensitivityDefault => PageReportModel.CaseSensitivity.Auto;

        /// <summary>
        /// Gets default value for KanatypeSensitivity RPL property.
        /// </summary>
        public PageReportModel.KanatypeSensitivity KanatypeSensitivityDefault =>
            PageReportModel.KanatypeSensitivity.Auto;
        /// <summary>
        /// Gets default value for WidthSensitivity RPL property.
        /// </summary>
        public PageReportModel.WidthSensitivity WidthSensitivityDefault => PageReportModel.WidthSensitivity.Auto;

        /// <summary>
        /// Gets default value for AccentSensitivity RPL property.
        /// </summary>
        public PageReportModel.AccentSensitivity AccentSensitivityDefault =>
            PageReportModel.AccentSensitivity.Auto;
        /// <summary>
        /// Gets default value for Timeout RPL property.
        /// </summary>
        public int TimeoutDefault => 0;

        /// <summary>
        /// Gets default value for QueryCommandType RPL property.
        /// </summary>
        public PageReportModel.QueryCommandType QueryCommandTypeDefault => PageReportModel.QueryCommandType.Text;

        /// <summary>
        /// Gets default value for Column RPL property.
        /// </summary>
        public int ColumnDefault => 1;

        /// <summary>
        /// Gets default value for ImageSource RPL property.
        /// </summary>
        public PageReportModel.ImageSource ImageSourceDefault => PageReportModel.ImageSource.External;

        /// <summary>
        /// Gets default value for ImageSizing RPL property.
        /// </summary>
        public PageReportModel.ImageSizing ImageSizingDefault => PageReportModel.ImageSizing.AutoSize;

        /// <summary>
        /// Gets default value for DataElementOutput RPL property.
        /// </summary>
        public PageReportModel.DataElementOutput DataElementOutputDefault => PageReportModel.DataElementOutput.Auto;

        /// <summary>
        /// Gets default value for grouping DataElementOutput RPL property.
        /// </summary>
        public PageReportModel.DataElementOutput GroupingDataElementOutputDefault =>
            PageReportModel.DataElementOutput.Output;

        /// <summary>
        /// Gets default value for ZIndex RPL property.
        /// </summary>
        public int ZIndexDefault => 0;

        /// <summary>
        /// Gets default value for CanGrow RPL property.
        /// </summary>
        public bool CanGrowDefault => false;

        /// <summary>
        /// Gets default value for CanShrink RPL property.
        /// </summary>
        public bool CanShrinkDefault => false;

        /// <summary>
        /// Gets default value for KeepTogether RPL property.
        /// </summary>
        public bool KeepTogetherDefault => false;

        /// <summary>
        /// Gets default value for SortBy direction RPL property.
        /// </summary>
        public PageReportModel.SortByDirection SortByDirectionDefault =>
            PageReportModel.SortByDirection.Ascending;

        /// <summary>
        /// Gets default value for Filter operator RPL property.
        /// </summary>
        public PageReportModel.FilterOperator FilterOperatorDefault => PageReportModel.FilterOperator.Equal;

        /// <summary>
        /// Gets default value for ColSpan RPL property.
        /// </summary>
        public int ColSpanDefault => 1;

        /// <summary>
        /// Gets default value for RepeatOnNewPage RPL property.
        /// </summary>
        public bool RepeatOnNewPageDefault => false;

        /// <summary>
        /// Gets default value for PageBreakAtEnd RPL property.
        /// </summary>
        public bool PageBreakAtEndDefault => false;

        /// <summary>
        /// Gets default value for PageBreakAtStart RPL property.
        /// </summary>
        public bool PageBreakAtStartDefault => false;

        /// <summary>
        /// Gets default value for FillPage RPL property.
        /// </summary>
        public bool DefaultFillPage => false;

        /// <summary>
        /// Gets default value for FixedHeader RPL property.
        /// </summary>
        public bool FixedHeaderDefault => false;

        /// <summary>
        /// Gets default value for NewSection RPL property.
        /// </summary>
        public bool NewSectionDefault => false;

        /// <summary>
        /// Gets default value for RepeatToFill RPL property.
        /// </summary>
        public bool RepeatToFillDefault => false;

        /// <summary>
        /// Gets default value for RepeatBlankRows RPL property.
        /// </summary>
        public PageReportModel.RepeatBlankRows RepeatBlankRowsDefault => PageReportModel.RepeatBlankRows.None;

        /// <summary>
        /// Gets default value for PrintAtBottom RPL property.
        /// </summary>
        public bool PrintAtBottomDefault => false;

        /// <summary>
        /// Gets default value for ShrinkToFit RPL property.
        /// </summary>
        public bool ShrinkToFitDefault => false;

        /// <summary>
        /// Gets default value for RepeatColumnHeaders RPL property.
        /// </summary>
        public bool RepeatColumnHeadersDefault => false;

        /// <summary>
        /// Gets default value for RepeatRowHeaders RPL property.
        /// </summary>
        public bool RepeatRowHeadersDefault => false;

        /// <summary>
        /// Gets whether to write PreventOrphanedFooter element.
        /// </summary>
        public bool PreventOrphanedFooter => true;

        /// <summary>
        /// Gets default value for FrozenRows RPL property.
        /// </summary>
        public int FrozenRowsDefault => 0;

        /// <summary>
        /// Gets default value for FrozenColumns RPL property.
        /// </summary>
        public int FrozenColumnsDefault => 0;

        /// <summary>
        /// Gets default value for FixedColumnHeaders RPL property.
        /// </summary>
        public bool FixedColumnHeadersDefault => false;

        /// <summary>
        /// Gets default value for FixedRowHeaders RPL property.
        /// </summary>
        public bool FixedRowHeadersDefault => false;

        /// <summary>
        /// Gets default value for OmitBorderOnPageBreak RPL property.
        /// </summary>
        public bool OmitBorderOnPageBreakDefault => false;

        /// <summary>
        /// Gets default value for GroupsBeforeRowHeaders RPL property.
        /// </summary>
        public int GroupsBeforeRowHeadersDefault => 0;

        /// <summary>
        /// Gets default value for KeepWithGroup RPL property.
        /// </summary>
        public PageReportModel.KeepWithGroup KeepWithGroupDefault => PageReportModel.KeepWithGroup.None;
        
        /// <summary>
        /// Gets default value for FixedData RPL property.
        /// </summary>
        public bool FixedDataDefault => false;

        /// <summary>
        /// Gets default value for PageBreak RPL property.
        /// </summary>
        public PageReportModel.BreakLocation PageBreakDefault => PageReportModel.BreakLocation.None;

        /// <summary>
        /// Gets default value for RowSpan RPL property.
        /// </summary>
        public int RowSpanDefault => 1;

        /// <summary>
        /// Gets default value for TablixCell DataElementOutput RPL property.
        /// </summary>
        public PageReportModel.DataElementOutput TablixCellDataElementOutputDefault =>
            PageReportModel.DataElementOutput.ContentsOnly;
        
        /// <summary>
        /// Gets default value for HideIfNoRows RPL property.
        /// </summary>
        public bool HideIfNoRowsDefault => false;

        /// <summary>
        /// Gets default value for SliderHidden rpl property.
        /// </summary>
        public bool SliderHiddenDefault => false;

        /// <summary>
        /// Gets default value for CanScroll rpl proeprty.
        /// </summary>
        public bool CanScrollDefault => false;

        /// <summary>
        /// Gets default value for MaxheightWidth value
        /// </summary>
        public double MaxWidthHeightDefault => 1d;

        /// <summary>
        /// Gets default value for OverlayOrderPeriodDefault value
        /// </summary>
        public int OverlayOrderPeriodDefault => 2;

        /// <summary>
        /// Gets default value for OverlayForecastPeriodDefault value
        /// </summary>
        public int OverlayForecastPeriodDefault => 0;

        /// <summary>
        /// Gets default value for OverlayStartEndDefault value
        /// </summary>
        public int OverlayStartEndDefault => 0;

        /// <summary>
        /// Gets default value for OverlayDetailLevelDefault value
        /// </summary>
        public PageReportModel.DV.DetailLevel OverlayDetailLevelDefault => PageReportModel.DV.DetailLevel.Total;

        /// <summary>
        /// Gets default value for OverlayAxisDefault value
        /// </summary>
        public PageReportModel.DV.AxisType OverlayAxisDefault => PageReportModel.DV.AxisType.Y;

        /// <summary>
        /// Gets default value for OverlayDisplayDefault value
        /// </summary>
        public PageReportModel.DV.DisplayType OverlayDisplayDefault => PageReportModel.DV.DisplayType.Front;

        /// <summary>
        /// Gets default value for OverlayReferenceLineAggregateTypeDefault value
        /// </summary>
        public PageReportModel.DV.ReferenceLineAggregateType OverlayReferenceLineAggregateTypeDefault =>
            PageReportModel.DV.ReferenceLineAggregateType.Average;

        /// <summary>
        /// Initializes a new instance of the <see cref="RdlDefaults"/> class.
        /// </summary>
        public RdlDefaults()
        {
        }

        /// <summary>
        /// Singleton instance of the <see cref="RdlDefaults"/>.
        /// </summary>
        public static readonly RdlDefaults Singleton = new RdlDefaults();
    }
}
