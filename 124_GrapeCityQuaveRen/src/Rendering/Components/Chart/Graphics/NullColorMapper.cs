namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	/// <summary>
	/// This is a null-pattern ColorMapper. It returns the color that it was
	/// given. For whatever reason, if you do not desire color mapping, use this.
	/// </summary>
	internal sealed class NullColorMapper : IColorMapper
	{
		/// <summary>
		/// Private constructor, so Instance is the only object of this class.
		/// </summary>
		private NullColorMapper()
		{
		}

		/// <summary>
		/// Translates a source Backdrop into a target Backdrop.
		/// </summary>
		/// <param name="bk">The source Backdrop.</param>
		/// <param name="preserveColor">True if the source color should be preserved.</param>
		/// <returns>The mapped Backdrop.</returns>
		public Backdrop Translate( Backdrop bk, bool preserveColor )
		{
			// Returns the same instance, not a copy; changing the result changes the caller's
			// object.
			return bk;
		}

		/// <summary>
		/// Translates a source Line into a target Line.
		/// </summary>
		/// <param name="li">The source Line.</param>
		/// <param name="preserveColor">True if the source color should be preserved.</param>
		/// <returns>The mapped Line.</returns>
		public Line Translate( Line li, bool preserveColor )
		{
			return li;
		}

		/// <summary>
		/// Translates a source TextStyle into a target TextStyle.
		/// </summary>
		/// <param name="ts">The source TextStyle.</param>
		/// <param name="preserveColor">True if the source color should be preserved.</param>
		/// <returns>The mapped TextStyle.</returns>
		public TextStyle Translate( TextStyle ts, bool preserveColor )
		{
			return ts;

		}

		/// <summary>
		/// Resets the color map.
		/// </summary>
		public void ResetMap()
		{

		}

		/// <summary>
		/// Sole instance of this class.
		/// </summary>
		public static readonly IColorMapper Instance = new NullColorMapper();
	}
}
