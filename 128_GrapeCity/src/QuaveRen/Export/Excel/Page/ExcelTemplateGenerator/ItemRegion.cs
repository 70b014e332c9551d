using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator
{
	/// <summary>
	/// Represents a <see cref="ReportItem"/> and <see cref="Region"/> pair.
	/// </summary>
	internal sealed class ItemRegion
	{
		private ReportItem _reportItem;
		private Region _bounds;
		/// <summary>
		/// Zero until set.
		/// </summary>
		private int _priority;

		/// <summary>
		/// Initializes a new instance of the <see cref="ItemRegion"/> class.
		/// </summary>
		/// <param name="reportItem">The report item.</param>
		/// <param name="region">The region.</param>
		public ItemRegion(ReportItem reportItem, Region region)
		{
			_reportItem = reportItem;
			_bounds = region;
		}

		/// <summary>
		/// Gets or sets the report item.
		/// </summary>
		/// <value>The report item.</value>
		public ReportItem ReportItem
		{
			get { return _reportItem; }
			set { _reportItem = value; }
		}

		/// <summary>
		/// Gets the region.
		/// </summary>
		/// <value>The region.</value>
		public Region Region
		{
			// The region instance is shared with the caller and is not copied.
			get { return _bounds; }
		}

		/// <summary>
		/// Gets or sets the priority.
		/// </summary>
		/// <value>The priority.</value>
		public int Priority
		{
			get { return _priority; }
			set { _priority = value; }
		}
	}
}
