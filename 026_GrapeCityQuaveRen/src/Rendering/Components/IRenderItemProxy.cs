namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Marks a render item that the page renderer may stand in for another (TextBox, TextboxProxy
	/// implement it); no part reads members from it.
	/// </summary>
	internal interface IRenderItemProxy
	{
	}
}
