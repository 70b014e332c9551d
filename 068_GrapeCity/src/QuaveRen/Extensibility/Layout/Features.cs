namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Defines report or report item features that impose constraints on target device features.
	/// </summary>
	public enum Features
	{
		/// <summary>
		/// Pagination, complete set of page headers and footers in particular page layout.
		/// </summary>
		FeaturePagination = 1,

		/// <summary>
		/// Report has page headers.
		/// </summary>
		FeatureHeader = 2,

		/// <summary>
		/// Report has page footers.
		/// </summary>
		FeatureFooter = 3,

		/// <summary>
		/// Report has interactive interface supporting filtering/sorting/toc/pivotview/any other actions
		/// </summary>
		FeatureInteractivity = 4,

		/// <summary>
		/// Report has interactive interface supporting interactive sorting/toc toggling.
		/// </summary>
		FeatureInteractiveSortingToggling = 5,

		/// <summary>
		/// Report has performance intensive interactive interface supporting interactive sorting/toc toggling.
		/// </summary>
		FeatureResoluton = 6,

		/// <summary>
		/// Report has AR Professional features (Native Image, Relative Size).
		/// </summary>
		ProfessionalEditionRequired = 16,

		/// <summary>
		/// Target device characteristics.
		/// </summary>
		TargetDevice = 17,

		/// <summary>
		/// Report has collapsible rows.
		/// </summary>
		CollapsibleRows = 18,

		/// <summary>
		/// Report has native image embeded.
		/// </summary>
		NativeImages = 19,

		/// <summary>
		/// The device lays pages out right to left (asked by the page image export's ItemRenderer; named
		/// in no other part, so it takes the next value).
		/// </summary>
		RightToLeftLayout,
	}
}
