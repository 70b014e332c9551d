namespace GrapeCity.QuaveRen.Drawing.Serialization
{
	/// <summary>
	/// Source of state that is resolved after layout (delayed items). Its callers only name the
	/// type; the lookups are on IDelayedStateProviderEx.
	/// </summary>
	internal interface IDelayedStateProvider
	{
	}
}
