namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Specifies the mouse button.
	/// </summary>
	public enum MouseButton
	{
		/// <summary>
		/// The left mouse button.
		/// </summary>
		Left = 1,
		/// <summary>
		/// The right mouse button.
		/// </summary>
		Right = 2,
		/// <summary>
		/// The center mouse button.
		/// </summary>
		Center = 3
	}
}
