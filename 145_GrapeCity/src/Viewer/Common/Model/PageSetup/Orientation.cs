namespace GrapeCity.Viewer.Common.Model.PageSetup
{
	/// <summary>
	/// Explicit values 0 and 1 are fixed, so persisted or interop values keep their meaning.
	/// </summary>
	public enum Orientation
	{
		/// <summary>
		/// Vertical orientation.
		/// </summary>
		Portrait = 0,

		/// <summary>
		/// Horizontal orientation.
		/// </summary>
		Landscape = 1,
	}
}
