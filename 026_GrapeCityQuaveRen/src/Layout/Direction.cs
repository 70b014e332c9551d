namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// The direction in which a composite layout box (CompositeBox) stacks its items.
	/// </summary>
	internal enum Direction
	{
		Horizontal,
		Vertical
	}
}
