
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Base class for any coordinate system component, i.e. everything that supports data mapping.
	/// </summary>
	internal abstract class ChartObject2
	{
		/// <summary>
		/// The constructor is protected so that only subclasses can be created.
		/// </summary>
		protected ChartObject2()
		{
		}
	}
}
