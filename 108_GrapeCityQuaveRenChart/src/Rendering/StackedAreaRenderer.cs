namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Area diagram rendering model.
	/// </summary>
	internal sealed class StackedAreaRenderer : AreaRenderer
	{
		//-------------------------------------------------- Construction

		public StackedAreaRenderer(SeriesLayer layer) : base(layer, true) {}
	}

}
