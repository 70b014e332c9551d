namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Enumerates the features a target device can support.
	/// </summary>
	public enum Features
	{
		/// <summary>
		/// Pagination.
		/// </summary>
		FeaturePagination = 1,

		/// <summary>
		/// Page header.
		/// </summary>
		FeatureHeader = 2,

		/// <summary>
		/// Page footer.
		/// </summary>
		FeatureFooter = 3,

		/// <summary>
		/// Interactivity.
		/// </summary>
		FeatureInteractivity = 4,

		/// <summary>
		/// Resolution.
		/// </summary>
		FeatureResoluton = 5,

		/// <summary>
		/// Columns.
		/// </summary>
		FeatureColumns = 6,

		/// <summary>
		/// Interactive sorting.
		/// </summary>
		FeatureInteractiveSorting = 7,

		/// <summary>
		/// Professional edition is required.
		/// </summary>
		ProfessionalEditionRequired = 16,

		/// <summary>
		/// Target device.
		/// </summary>
		TargetDevice = 17
	}
}
