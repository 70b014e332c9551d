namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// The width and height of a layout box (LayoutItem), read from the size it was created with.
	/// </summary>
	internal partial class LayoutBox3
	{
		public int Width => Size.Width;

		public int Height => Size.Height;
	}
}
