using SystemSmoothingMode = System.Drawing.Drawing2D.SmoothingMode;

namespace GrapeCity.QuaveRen.Extensibility.Drawing
{
	/// <summary>
	/// Specifies the rendering quality for smoothing (antialiasing) of shapes drawn with this Graphics object..
	/// </summary>
	public enum SmoothingModeEx
	{
		/// <summary>
		/// Specifies antialiased rendering.
		/// </summary>
		AntiAlias = (int)SystemSmoothingMode.AntiAlias,
		/// <summary>
		/// Specifies no antialiasing.
		/// </summary>
		Default = (int)SystemSmoothingMode.Default,
		/// <summary>
		/// Specifies high-quality, low-speed rendering.
		/// </summary>
		HighQuality = (int)SystemSmoothingMode.HighQuality,
		/// <summary>
		/// Specifies high-speed, low-quality rendering.
		/// </summary>
		HighSpeed = (int)SystemSmoothingMode.HighSpeed,
		/// <summary>
		/// Specifies an invalid mode.
		/// </summary>
		Invalid = (int)SystemSmoothingMode.Invalid,
		/// <summary>
		/// Specifies no antialiasing.
		/// </summary>
		None = (int)SystemSmoothingMode.None
	}
}
