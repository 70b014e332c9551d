/*
 * Supplies fixed fallback values for report-definition settings, each read-only property returning
 * a constant. The class holds no state, so Singleton and any instance made through the public
 * constructor give identical results. Most flags default to false and most enum settings to their
 * Auto member. The exceptions include ReportParameterDateOnlyDefault and PreventOrphanedFooter
 * (true), the column and span counts (1), and the data-element-output variants for groupings and
 * tablix cells.
 */
namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl
{
    using System.Drawing;
    using PageReportModel = GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

    internal sealed class RdlDefaults
    {
        /// <summary>
        /// Shared instance for callers; because every getter returns a constant, it can be used
        /// instead of constructing a new object.
        /// </summary>
        public static readonly RdlDefaults Singleton = new RdlDefaults();

        /// <summary>
        /// Left public, so further instances can be created; they behave exactly like Singleton.
        /// </summary>
        public RdlDefaults()
        {
        }

        /// <summary>
        /// AutoRefreshDefault, TimeoutDefault, ZIndexDefault, GroupsBeforeRowHeadersDefault and the
        /// frozen row and column counts all return 0.
        /// </summary>
        public int AutoRefreshDefault { get { return 0; } }

        public PageReportModel.DataElementStyle DataElementStyleDefault { get { return PageReportModel.DataElementStyle.Auto; } }

        /// <summary>
        /// Not an Auto member: the check alignment comes from System.Drawing's ContentAlignment and
        /// is MiddleLeft.
        /// </summary>
        public ContentAlignment CheckAlignment { get { return ContentAlignment.MiddleLeft; } }

        public bool AllowBlanksDefault { get { return false; } }

        public bool ReportParameterHiddenDefault { get { return false; } }

        public bool ReportParameterMultilineDefault { get { return false; } }
        /// <summary>
        /// One of the few boolean defaults here that returns true; the other report parameter flags
        /// around it return false.
        /// </summary>
        public bool ReportParameterDateOnlyDefault { get { return true; } }

        public PageReportModel.ReportParameterDataType ReportParameterDataTypeDefault { get { return PageReportModel.ReportParameterDataType.Boolean; } }

        public bool ReportParameterNullableDefault { get { return false; } }

        public PageReportModel.ReportParameterUsedInQuery UsedInQueryDefault { get { return PageReportModel.ReportParameterUsedInQuery.Auto; } }

        public bool MultiValueDefault { get { return false; } }

        public bool PrintOnFirstPageDefault { get { return false; } }

        public bool PrintOnLastPageDefault { get { return false; } }

        public bool TransactionDefault { get { return false; } }

        public bool IntegratedSecurityDefault { get { return false; } }

        public PageReportModel.CaseSensitivity CaseSensitivityDefault { get { return PageReportModel.CaseSensitivity.Auto; } }

        public PageReportModel.KanatypeSensitivity KanatypeSensitivityDefault { get { return PageReportModel.KanatypeSensitivity.Auto; } }

        public PageReportModel.WidthSensitivity WidthSensitivityDefault { get { return PageReportModel.WidthSensitivity.Auto; } }

        public PageReportModel.AccentSensitivity AccentSensitivityDefault { get { return PageReportModel.AccentSensitivity.Auto; } }

        public int TimeoutDefault { get { return 0; } }

        public PageReportModel.QueryCommandType QueryCommandTypeDefault { get { return PageReportModel.QueryCommandType.Text; } }

        /// <summary>
        /// Column, column-span and row-span defaults are 1, not 0, so a value taken from here
        /// counts as one column or one cell.
        /// </summary>
        public int ColumnDefault { get { return 1; } }

        /// <summary>
        /// Images default to an External source with AutoSize sizing; ImageSizing is taken from the
        /// Extensibility.Definition components namespace, while ImageSource comes from the
        /// Rendering components import.
        /// </summary>
        public ImageSource ImageSourceDefault { get { return ImageSource.External; } }

        public GrapeCity.QuaveRen.Extensibility.Definition.Components.ImageSizing ImageSizingDefault { get { return GrapeCity.QuaveRen.Extensibility.Definition.Components.ImageSizing.AutoSize; } }

        /// <summary>
        /// The general default is Auto, while GroupingDataElementOutputDefault gives Output and
        /// TablixCellDataElementOutputDefault gives ContentsOnly, so the default depends on which
        /// of the three properties a caller reads.
        /// </summary>
        public PageReportModel.DataElementOutput DataElementOutputDefault { get { return PageReportModel.DataElementOutput.Auto; } }

        public PageReportModel.DataElementOutput GroupingDataElementOutputDefault { get { return PageReportModel.DataElementOutput.Output; } }

        public int ZIndexDefault { get { return 0; } }

        public bool CanGrowDefault { get { return false; } }

        public bool CanShrinkDefault { get { return false; } }

        public bool KeepTogetherDefault { get { return false; } }

        /// <summary>
        /// Sort and filter defaults are concrete members, Ascending and Equal, rather than an Auto
        /// member.
        /// </summary>
        public PageReportModel.SortByDirection SortByDirectionDefault { get { return PageReportModel.SortByDirection.Ascending; } }

        public PageReportModel.FilterOperator FilterOperatorDefault { get { return PageReportModel.FilterOperator.Equal; } }

        public int ColSpanDefault { get { return 1; } }

        public bool RepeatOnNewPageDefault { get { return false; } }

        public bool PageBreakAtEndDefault { get { return false; } }

        public bool PageBreakAtStartDefault { get { return false; } }

        public bool DefaultFillPage { get { return false; } }

        public bool FixedHeaderDefault { get { return false; } }

        public bool NewSectionDefault { get { return false; } }

        public bool RepeatToFillDefault { get { return false; } }

        public bool PrintAtBottomDefault { get { return false; } }

        public bool ShrinkToFitDefault { get { return false; } }

        public bool RepeatColumnHeadersDefault { get { return false; } }

        public bool RepeatRowHeadersDefault { get { return false; } }

        /// <summary>
        /// Returns true, unlike the page-break, repeat and fixed-header flags in this class, which
        /// all return false.
        /// </summary>
        public bool PreventOrphanedFooter { get { return true; } }

        public int FrozenRowsDefault { get { return 0; } }

        public int FrozenColumnsDefault { get { return 0; } }

        public bool FixedColumnHeadersDefault { get { return false; } }

        public bool FixedRowHeadersDefault { get { return false; } }

        public bool OmitBorderOnPageBreakDefault { get { return false; } }

        public int GroupsBeforeRowHeadersDefault { get { return 0; } }

        public PageReportModel.KeepWithGroup KeepWithGroupDefault { get { return PageReportModel.KeepWithGroup.None; } }

        public bool FixedDataDefault { get { return false; } }

        /// <summary>
        /// Both keep-with-group and page-break location default to their None member.
        /// </summary>
        public PageReportModel.BreakLocation PageBreakDefault { get { return PageReportModel.BreakLocation.None; } }

        public int RowSpanDefault { get { return 1; } }

        public PageReportModel.DataElementOutput TablixCellDataElementOutputDefault { get { return PageReportModel.DataElementOutput.ContentsOnly; } }

        public bool HideIfNoRowsDefault { get { return false; } }

        public bool SliderHiddenDefault { get { return false; } }

        public bool CanScrollDefault { get { return false; } }
    }
}
