namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	///<summary>Defines a page element with header/footer decoration.</summary>
	public interface IPage : IRenderComponent, IReportItemContainer
	{
		/// <summary>
		/// Gets a value indicating whether the layout generation algorithm considers pages without content redundant.
		/// </summary>
		bool ThrowIfPlaceHoldersEmpty { get; }
	}
}
