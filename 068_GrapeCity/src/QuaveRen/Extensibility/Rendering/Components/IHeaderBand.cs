namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	///<summary>Provides access to the properties that identify a Header band report item instance.</summary>
	public interface IHeaderBand : IBand
	{
		/// <summary>
		/// Gets a value indicating whether the band repeats on successive pages or shows only on the first page.
		/// </summary>
		bool RepeatOnNewPage { get; }
	}
}
