namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Used to hold margin values for rotatable axis items.
	/// </summary>
    internal class LayoutMetrics
	{
		/// <summary>
		/// Top margin for axis.
		/// </summary>
		public float Top;
		/// <summary>
		/// Left margin for axis.
		/// </summary>
		public float Left;
		/// <summary>
		/// Right margin for axis.
		/// </summary>
		public float Right;
		/// <summary>
		/// Bottom margin for axis.
		/// </summary>
		public float Bottom;

		/// <summary>
		/// Creates an instance of LayoutMetrics.
		/// </summary>
        public LayoutMetrics()
		{
		}
	}
}
