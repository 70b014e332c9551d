namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList
{
	/// <summary>
	/// Specifies how a Banded List group is kept together on a page.
	/// </summary>
	public enum GroupKeepTogether
	{
		/// <summary>
		/// The group is not kept together.
		/// </summary>
		None = 0,
		/// <summary>
		/// The whole group is kept together.
		/// </summary>
		All = 1,
		/// <summary>
		/// The group header is kept together with the first detail.
		/// </summary>
		FirstDetail = 2,
		/// <summary>
		/// The group footer is kept together with the last detail.
		/// </summary>
		LastDetail = 3
	}
}
