namespace GrapeCity.QuaveRen.Rdl.Persistence.Metadata
{
	/// <summary>
	/// The names of the report definition's properties as the surrogates write them.
	/// </summary>
	internal static class StandardPropertyMetadata
	{
		public const string ColSpan = "ColSpan";
		public const string Data = "Data";
		public const string DataElementName = "DataElementName";
		public const string DataElementOutput = "DataElementOutput";
		public const string DataSetName = "DataSetName";
		public const string Filter = "Filter";
		public const string FilterExpression = "FilterExpression";
		public const string FilterValue = "FilterValue";
		public const string FilterValues = "FilterValues";
		public const string Filters = "Filters";
		public const string GridCell = "GridCell";
		public const string GridCells = "GridCells";
		public const string GridColumn = "GridColumn";
		public const string GridColumns = "GridColumns";
		public const string GridRow = "GridRow";
		public const string GridRows = "GridRows";
		public const string Group = "Group";
		public const string Grouping = "Grouping";
		public const string Height = "Height";
		public const string ImageData = "ImageData";
		public const string Index = "Index";
		public const string LayerName = "LayerName";
		public const string MIMEType = "MIMEType";
		public const string Operator = "Operator";
		public const string Pages = "Pages";
		public const string ReportItemName = "ReportItemName";
		public const string RowSpan = "RowSpan";
		public const string Sorting = "Sorting";
		public const string TableGrouping = "TableGrouping";
		public const string Width = "Width";
	}
}
