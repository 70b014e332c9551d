namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	///<summary>Provides access to the properties that identify a List report item instance during rendering.</summary>
	public interface IFrozen
	{
		/// <summary>
		/// Gets the count of frozen rows for a List report item during rendering. 
		/// </summary>
		int FrozenRows { get; }

		/// <summary>
		/// Gets the count of frozen columns for a List report item during rendering.
		/// </summary>
		int FrozenColumns { get; }
	}
}
