namespace GrapeCity.QuaveRen.Controls
{
	/// <summary>
	/// The rounding of a shape's or a cross-section box's corners: a default radius and, for each
	/// corner, its own radius, which is null when the corner takes the default.
	/// </summary>
	public struct CornersRadius
	{
		public CornersRadius(float? radius) : this()
		{
			Default = radius;
		}

		public float? Default { get; set; }
		public float? TopLeft { get; set; }
		public float? TopRight { get; set; }
		public float? BottomRight { get; set; }
		public float? BottomLeft { get; set; }

		/// <summary>
		/// Whether every radius that is set lies between min and max (both included).
		/// </summary>
		public bool IsInRange(float min, float max)
		{
			return InRange(Default, min, max) && InRange(TopLeft, min, max) && InRange(TopRight, min, max)
				&& InRange(BottomRight, min, max) && InRange(BottomLeft, min, max);
		}

		private static bool InRange(float? value, float min, float max)
		{
			return value == null || (value >= min && value <= max);
		}
	}
}
