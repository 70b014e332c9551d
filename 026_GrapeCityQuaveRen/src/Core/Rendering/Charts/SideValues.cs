namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Four values of a box's sides (left, right, top, bottom), as a text box gathers its border
	/// widths and margins for drawing.
	/// </summary>
	internal sealed class SideValues<TLeft, TRight, TTop, TBottom>
	{
		public readonly TLeft left;
		public readonly TRight right;
		public readonly TTop top;
		public readonly TBottom bottom;

		public SideValues(TLeft left, TRight right, TTop top, TBottom bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}
	}

	/// <summary>Where an entity error happened: the text around it, for the error message.</summary>
	internal interface IEntityErrorContext
	{
		string Context();
	}
}
