
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Rectangular area in the chart: plot area, axis, legend or the chart area itself.
	/// </summary>
	internal abstract class MouseHandledObject : AntiAliasedObject
	{
		private MouseHandler mouseHandler;

		/// <summary>
		/// Handles mouse events.
		/// </summary>
		public MouseHandler ControlMouseHandler
		{
			get
			{
				return mouseHandler;
			}

			set
			{
				// Null means the area has no mouse handling.
				mouseHandler = value;
			}
		}
	};
}
