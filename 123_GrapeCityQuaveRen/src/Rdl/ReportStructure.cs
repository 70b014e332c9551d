namespace GrapeCity.QuaveRen.Rdl
{
	/// <summary>
	/// The names of the report definition's XML elements, for the surrogates that read and write them.
	/// </summary>
	internal static class ReportStructure
	{
		/// <summary>Elements of the report definition language.</summary>
		internal static class Element
		{
			public const string BottomMargin = "BottomMargin";
			public const string BreakLocation = "BreakLocation";
			public const string CustomProperties = "CustomProperties";
			public const string DatasetParameters = "DatasetParameters";
			public const string DockingOption = "DockingOption";
			public const string Height = "Height";
			public const string Left = "Left";
			public const string LeftMargin = "LeftMargin";
			public const string Name = "Name";
			public const string NavigationItem = "NavigationItem";
			public const string OverflowName = "OverflowName";
			public const string OverflowPlaceHolder = "OverflowPlaceHolder";
			public const string Page = "Page";
			public const string PageBreak = "PageBreak";
			public const string PageHeaderFooter = "PageHeaderFooter";
			public const string Parameter = "Parameter";
			public const string PrintOnFirstPage = "PrintOnFirstPage";
			public const string PrintOnLastPage = "PrintOnLastPage";
			public const string ReportItem = "ReportItem";
			public const string ReportItemReference = "ReportItemReference";
			public const string ReportItems = "ReportItems";
			public const string ResetPageNumber = "ResetPageNumber";
			public const string RightMargin = "RightMargin";
			public const string Slider = "Slider";
			public const string Style = "Style";
			public const string Top = "Top";
			public const string TopMargin = "TopMargin";
			public const string Value = "Value";
			public const string Visibility = "Visibility";
			public const string Width = "Width";
		}

		/// <summary>Elements of the extension namespace.</summary>
		internal static class DDElement
		{
			public const string LayerName = "LayerName";
			public const string NewPage = "NewPage";
			public const string PlayAxis = "PlayAxis";
			public const string ThrowIfPlaceHoldersEmpty = "ThrowIfPlaceHoldersEmpty";
		}
	}
}
