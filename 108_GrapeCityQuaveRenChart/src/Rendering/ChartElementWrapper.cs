/*
 * Chart element that carries a ChartRenderer as its read-only Target; its PrepareRender only
 * defers to the base class.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class ChartElementWrapper : ChartElement2
	{
		public ChartElementWrapper(ChartRenderer target)
		{
			this.target = target;
		}

		public ChartRenderer Target
		{
			get
			{
				return this.target;
			}
		}

		#region fields and their accessors

		private ChartRenderer target;

		#endregion

		public override void PrepareRender(ChartRendererBase renderer)
		{
			base.PrepareRender(renderer);
		}
	}
}
