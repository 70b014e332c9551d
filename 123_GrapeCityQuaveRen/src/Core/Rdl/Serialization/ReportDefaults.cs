/*
 * Gathers fixed default values for report model properties, grouped by the element they belong to:
 * endpoints, data sources, data sets, report parameters, images, report items, tablix members and
 * cells, charts, gauges and overlays. Each member is a getter that returns a literal constant, so
 * reads have no side effects and the values never change. A static Singleton instance gives one
 * shared object for lookups, and because the class keeps no state, any instance returns the same
 * values.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ReportDefaults
    {
        /// <summary>
        /// Created once during type initialization; the class declares no constructor, so other
        /// instances can still be made, but each of them returns identical values.
        /// </summary>
        public static readonly ReportDefaults Singleton = new ReportDefaults();

        #region Endpoint
        public int AutoRefreshDefault { get { return 0; } }
        #endregion

        #region DataElementStyle
        public DataElementStyle DataElementStyleDefault { get { return DataElementStyle.Auto; } }
        #endregion

        #region CheckAlignment
        /// <summary>
        /// Unlike its neighbours this property has no Default suffix and shares its type's name, so
        /// inside the getter CheckAlignment.MiddleLeft still binds to the enum member rather than
        /// to the property.
        /// </summary>
        public CheckAlignment CheckAlignment { get { return CheckAlignment.MiddleLeft; } }
        #endregion

        #region ReportParameter
        public bool AllowBlanksDefault { get { return false; } }
        public bool ReportParameterHiddenDefault { get { return false; } }
        public bool ReportParameterMultilineDefault { get { return false; } }
        /// <summary>
        /// The only parameter flag in this region whose default is true; every other boolean
        /// parameter default here is false.
        /// </summary>
        public bool ReportParameterDateOnlyDefault { get { return true; } }
        /// <summary>
        /// A parameter's data type defaults to Boolean, not to a text type.
        /// </summary>
        public ReportParameterDataType ReportParameterDataTypeDefault { get { return ReportParameterDataType.Boolean; } }
        public bool ReportParameterNullableDefault { get { return false; } }
        public ReportParameterUsedInQuery UsedInQueryDefault { get { return ReportParameterUsedInQuery.Auto; } }
        public bool MultiValueDefault { get { return false; } }
        public bool PrintOnFirstPageDefault { get { return false; } }
        public bool PrintOnLastPageDefault { get { return false; } }
        #endregion

        #region DataSource
        public bool TransactionDefault { get { return false; } }
        public bool IntegratedSecurityDefault { get { return false; } }
        /// <summary>
        /// All four sensitivity settings default to their Auto member.
        /// </summary>
        public CaseSensitivity CaseSensitivityDefault { get { return CaseSensitivity.Auto; } }
        public KanatypeSensitivity KanatypeSensitivityDefault { get { return KanatypeSensitivity.Auto; } }
        public WidthSensitivity WidthSensitivityDefault { get { return WidthSensitivity.Auto; } }
        public AccentSensitivity AccentSensitivityDefault { get { return AccentSensitivity.Auto; } }
        #endregion

        #region DataSet
        public int TimeoutDefault { get { return 0; } }
        public QueryCommandType QueryCommandTypeDefault { get { return QueryCommandType.Text; } }
        #endregion

        #region Image
        /// <summary>
        /// ColumnDefault, like ColSpanDefault and RowSpanDefault, is 1 rather than the int default
        /// of 0.
        /// </summary>
        public int ColumnDefault { get { return 1; } }
        public ImageSource ImageSourceDefault { get { return ImageSource.External; } }
        public ImageSizing ImageSizingDefault { get { return ImageSizing.AutoSize; } }
        #endregion

        #region ElementAppearance
        public DataElementOutput DataElementOutputDefault { get { return DataElementOutput.Auto; } }
        /// <summary>
        /// Three different DataElementOutput defaults exist: Output for grouping, ContentsOnly for
        /// tablix cells and Auto for other elements, so callers must read the property that fits
        /// the element in hand.
        /// </summary>
        public DataElementOutput GroupingDataElementOutputDefault { get { return DataElementOutput.Output; } }
        #endregion

        #region ReportItems
        public int ZIndexDefault { get { return 0; } }
        public bool CanGrowDefault { get { return false; } }
        public bool CanShrinkDefault { get { return false; } }
        public bool KeepTogetherDefault { get { return false; } }
        public SortByDirection SortByDirectionDefault { get { return SortByDirection.Ascending; } }
        public FilterOperator FilterOperatorDefault { get { return FilterOperator.Equal; } }
        #endregion

        #region Tablix
        public int ColSpanDefault { get { return 1; } }
        public bool RepeatOnNewPageDefault { get { return false; } }
        public bool PageBreakAtEndDefault { get { return false; } }
        public bool PageBreakAtStartDefault { get { return false; } }
        /// <summary>
        /// Uses a Default prefix instead of a suffix, so a search for names ending in Default
        /// misses it, as it also misses CheckAlignment and the two PreventOrphaned properties.
        /// </summary>
        public bool DefaultFillPage { get { return false; } }
        public bool FixedHeaderDefault { get { return false; } }
        public bool NewSectionDefault { get { return false; } }
        public bool RepeatToFillDefault { get { return false; } }
        public RepeatBlankRows RepeatBlankRowsDefault { get { return RepeatBlankRows.None; } }
        public bool PrintAtBottomDefault { get { return false; } }
        public bool ShrinkToFitDefault { get { return false; } }
        public bool RepeatColumnHeadersDefault { get { return false; } }
        public bool RepeatRowHeadersDefault { get { return false; } }
        /// <summary>
        /// Footer and header orphan defaults differ: footer true, header false.
        /// </summary>
        public bool PreventOrphanedFooter { get { return true; } }
        public bool PreventOrphanedHeader { get { return false; } }
        public int FrozenRowsDefault { get { return 0; } }
        public int FrozenColumnsDefault { get { return 0; } }
        public bool FixedColumnHeadersDefault { get { return false; } }
        public bool FixedRowHeadersDefault { get { return false; } }
        public bool OmitBorderOnPageBreakDefault { get { return false; } }
        public int GroupsBeforeRowHeadersDefault { get { return 0; } }
        public KeepWithGroup KeepWithGroupDefault { get { return KeepWithGroup.None; } }
        public bool FixedDataDefault { get { return false; } }
        /// <summary>
        /// Page breaks default to BreakLocation.None, which matches the false PageBreakAtStart and
        /// PageBreakAtEnd defaults above.
        /// </summary>
        public BreakLocation PageBreakDefault { get { return BreakLocation.None; } }
        #endregion

        #region TablixCell
        public int RowSpanDefault { get { return 1; } }
        public DataElementOutput TablixCellDataElementOutputDefault { get { return DataElementOutput.ContentsOnly; } }
        #endregion

        #region Chart
        public bool HideIfNoRowsDefault { get { return false; } }
        #endregion

        #region Gauge
        public bool SliderHiddenDefault { get { return false; } }
        public bool CanScrollDefault { get { return false; } }
        /// <summary>
        /// The only double-valued default in the class; its value is 1.0.
        /// </summary>
        public double MaxWidthHeightDefault { get { return 1.0; } }
        #endregion

        #region Overlay
        /// <summary>
        /// The only nonzero integer in the overlay region: order period is 2, while forecast period
        /// and start/end are 0.
        /// </summary>
        public int OverlayOrderPeriodDefault { get { return 2; } }
        public int OverlayForecastPeriodDefault { get { return 0; } }
        public int OverlayStartEndDefault { get { return 0; } }
        public DetailLevel OverlayDetailLevelDefault { get { return DetailLevel.Total; } }
        public AxisType OverlayAxisDefault { get { return AxisType.Y; } }
        public DisplayType OverlayDisplayDefault { get { return DisplayType.Front; } }
        public ReferenceLineAggregateType OverlayReferenceLineAggregateTypeDefault { get { return ReferenceLineAggregateType.Average; } }
        #endregion
    }
}
