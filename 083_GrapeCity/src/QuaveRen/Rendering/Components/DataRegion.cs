using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using DataRegionModel = GrapeCity.QuaveRen.PageReportModel.DataRegion;
using ReportItemModel = GrapeCity.QuaveRen.PageReportModel.ReportItem;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal abstract class DataRegion : ReportItem, IDataRegion
	{
		#region Initialization

		/// <summary>
		/// Assumes the program passed in was a data-region program; any other type throws
		/// InvalidCastException here on first use.
		/// </summary>
		private IDataRegionProgram<DataRegionModel> MyProgram
		{
			get => (IDataRegionProgram<DataRegionModel>) Program;
		}

		DataRegionModel Definition
		{
			get => (DataRegionModel) ReportItemDefinition;
		}

		protected DataRegion(IReportItemProgram<ReportItemModel> program, IDataScopeInternal dataScope) : base(program, dataScope)
		{
		}

		#endregion

		#region IDataRegion Members

		/// <summary>
		/// The name of the dataset to bind to.
		/// </summary>
		public string DataSetName => Definition.DataSetName;

		/// <summary>
		/// The message to display if there is no data to display.
		/// </summary>
		public string NoRowsMessage => MyProgram.NoRows(DataScope);

		/// <summary>
		/// <c>true</c> if there are no rows to display; otherwise <c>false</c>.
		/// </summary>
		public virtual bool NoRows
		{
			// Only data-region scopes carry row state; any other scope reports that rows are
			// present.
			get
			{
				return DataScope is IDataRegionScope scope
					&& scope.NoRows;
			}
		}
		
		/// <summary>
		/// Specifies the no rows message if there is no data to display:
		/// Returns <c>IText</c> if there are no rows to display;
		/// otherwise <c>null</c>.
		/// </summary>
		public ITextBox NoRowsTextBox => IReportItemInternalExtenstion.CreateCoveringTextBox(this, Name + "_NoRowsMessage", Definition.NoRows, DataScope);

		#endregion

		#region IOverflowItem Members

		/// <summary>
		/// The name of the Subreport object that the Report
		/// object overflows to when a page is overfilled.
		/// </summary>
		public string OverflowName => Definition.OverflowName;

		/// <summary>
		/// Determines whether to begin a region on a new page.
		/// </summary>
		public bool PageBreakAtStart => Definition.PageBreakAtStart;

		/// <summary>
		/// Determines whether to end a region on a new section by
		/// inserting a section break at the end of the page.
		/// </summary>
		public bool PageBreakAtEnd => Definition.PageBreakAtEnd;
		#endregion

		#region ISectionRegion Members

		/// <summary>
		/// Returns true if me.PageBreakAtEnd and the NextSection is not contained
		/// by me. In this case, only the child elements need to be handled for
		/// true dynamic sections support, not the container itself.
		/// </summary>
		public virtual bool NewSection => Definition.NewSection;

		#endregion

		/// <summary>
		/// Describes the horizontal size of the <see cref="IDataRegion"/>.
		/// </summary>
		public Length FixedWidth => Definition.FixedWidth;

		/// <summary>
		/// Describes the vertical size of the <see cref="IDataRegion"/>.
		/// </summary>
		public Length FixedHeight => Definition.FixedHeight;

	}
}
