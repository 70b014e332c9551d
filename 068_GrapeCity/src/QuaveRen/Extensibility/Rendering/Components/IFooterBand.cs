namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	///<summary>Provides access to the properties that identify a Footer band report item instance.</summary>
	public interface IFooterBand : IBand
	{
		/// <summary>
		/// Gets a value indicating whether the footer band repeats on successive pages of the report.
		/// </summary>
		bool RepeatOnNewPage { get; }

		/// <summary>
		/// Gets a value indicating whether the footer aligns to the bottom of the body area in the rendered report.
		/// </summary>
		bool PrintAtBottom { get; }
	}
}
