/*
 * Supplies fixed default values for report definition properties through read-only getters on one
 * shared instance. Each getter returns a literal or an enum member and reads no state, so repeated
 * calls always give the same value.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	// defaults for report definition properties
	internal sealed class DefaultValues
	{
		/// <summary>
		/// The getters read no fields, so this shared instance gives the same answers as any other
		/// instance would.
		/// </summary>
		public static readonly DefaultValues Singleton = new DefaultValues();

		public int AutoRefreshDefault { get { return 0; } }

        public PageReportModel.DataElementStyle DataElementStyleDefault { get { return PageReportModel.DataElementStyle.Auto; } }

		/// <summary>
		/// Unlike most members here, this getter has no Default suffix, so callers must use this
		/// exact name.
		/// </summary>
		public PageReportModel.CheckAlignment CheckAlignment { get { return PageReportModel.CheckAlignment.MiddleLeft; } }

        public bool AllowBlanksDefault { get { return false; } }

        public bool ReportParameterHiddenDefault { get { return false; } }

        public bool ReportParameterMultilineDefault { get { return false; } }

        /// <summary>
        /// This is one of only two boolean defaults in the class that is true; the other is
        /// PreventOrphanedFooter.
        /// </summary>
        public bool ReportParameterDateOnlyDefault { get { return true; } }

        /// <summary>
        /// A report parameter with no stated data type is treated as Boolean.
        /// </summary>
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
        /// ColumnDefault, ColSpanDefault and RowSpanDefault are the only integer defaults set to 1;
        /// all other integer defaults are 0.
        /// </summary>
        public int ColumnDefault { get { return 1; } }

        public PageReportModel.ImageSource ImageSourceDefault { get { return PageReportModel.ImageSource.External; } }

        public PageReportModel.ImageSizing ImageSizingDefault { get { return PageReportModel.ImageSizing.AutoSize; } }

        /// <summary>
        /// Three DataElementOutput defaults differ by context: Auto in general, Output for
        /// groupings and ContentsOnly for tablix cells, so pick the getter that matches the element
        /// being written.
        /// </summary>
        public PageReportModel.DataElementOutput DataElementOutputDefault { get { return PageReportModel.DataElementOutput.Auto; } }

        public PageReportModel.DataElementOutput GroupingDataElementOutputDefault { get { return PageReportModel.DataElementOutput.Output; } }

        public int ZIndexDefault { get { return 0; } }

        public bool CanGrowDefault { get { return false; } }

        public bool CanShrinkDefault { get { return false; } }

        public bool KeepTogetherDefault { get { return false; } }

        public PageReportModel.SortByDirection SortByDirectionDefault { get { return PageReportModel.SortByDirection.Ascending; } }

        public PageReportModel.FilterOperator FilterOperatorDefault { get { return PageReportModel.FilterOperator.Equal; } }

        public int ColSpanDefault { get { return 1; } }

        public bool RepeatOnNewPageDefault { get { return false; } }

        public bool PageBreakAtEndDefault { get { return false; } }

        public bool PageBreakAtStartDefault { get { return false; } }

        /// <summary>
        /// The word Default comes before the property name here rather than after it.
        /// </summary>
        public bool DefaultFillPage { get { return false; } }

        public bool FixedHeaderDefault { get { return false; } }

        public bool NewSectionDefault { get { return false; } }

        public bool RepeatToFillDefault { get { return false; } }

        public bool PrintAtBottomDefault { get { return false; } }

        public bool ShrinkToFitDefault { get { return false; } }

        public bool RepeatColumnHeadersDefault { get { return false; } }

        public bool RepeatRowHeadersDefault { get { return false; } }

        /// <summary>
        /// This is the other true boolean default, and it has no Default suffix.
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
        /// A page break with no stated location falls back to BreakLocation.None.
        /// </summary>
        public PageReportModel.BreakLocation PageBreakDefault { get { return PageReportModel.BreakLocation.None; } }

        public int RowSpanDefault { get { return 1; } }

        public PageReportModel.DataElementOutput TablixCellDataElementOutputDefault { get { return PageReportModel.DataElementOutput.ContentsOnly; } }

        public bool HideIfNoRowsDefault { get { return false; } } 

        public bool SliderHiddenDefault { get { return false; } }

        public bool CanScrollDefault { get { return false; } }
    }
}
