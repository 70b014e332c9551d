namespace GrapeCity.Viewer.Common.Model
{
	/// <summary>
	/// Represents page setup (orientation, paper and printer settings).
	/// </summary>
	namespace PageSetup
	{
		/// <summary>
		/// Page or report orientation.
		/// </summary>
		public enum Orientation
		{
			/// <summary>
			/// Portrait orientation.
			/// </summary>
			Portrait,
			/// <summary>
			/// Landscape orientation.
			/// </summary>
			Landscape
		}

		/// <summary>
		/// Defines measurement units.
		/// </summary>
		public enum PaperSizeUnit
		{
			/// <summary>
			/// US units (inches).
			/// </summary>
			US,
			/// <summary>
			/// Metric units (centimenters).
			/// </summary>
			Metric
		}

		/// <summary>
		/// Defines how to scale page when printing.
		/// </summary>
		public enum PageScalingMode
		{
			/// <summary>
			/// No scaling.
			/// </summary>
			None,
			/// <summary>
			/// Let page fit paper printable area.
			/// </summary>
			FitToPrintableArea,
			/// <summary>
			/// If the page size is larger than the printable area, shrink it to paper printable area.
			/// If the page fits, it will be printed at 100%.
			/// </summary>
			ShrinkToPrintableArea,
			/// <summary>
			/// Scaling disabled.(Printing a range of pages on each printed sheet)
			/// </summary>
			MultiplePages,
			/// <summary>
			/// Puts 2 document pages on each printed sheet. This is the typical scaling option for booklets.
			/// To preserve binding style, borders are swapped so that binding inside left edge on the 
			/// odd (front) pages is matched with binding inside right edge on the even (verso) pages.
			/// </summary>
			Booklet
		}

		/// <summary>
		/// Specifies the order in which report pages are printed.
		/// </summary>
		public enum PagesOrder
		{
			/// <summary>
			/// Pages are printed left to right, top to bottom.
			/// </summary>
			Horizontal,
			/// <summary>
			/// Pages are printed left to right, bottom to top.
			/// </summary>
			HorizontalReversed,
			/// <summary>
			/// Pages are printed top to bottom, left to right.
			/// </summary>
			Vertical,
			/// <summary>
			/// Pages are printed top to bottom, right to left.
			/// </summary>
			VerticalReversed
		}
	}
}
