/*
 * Abstract element type held by BorderList; each instance starts with its own new LabelStyle.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal abstract class IAxis : ChartElement
	{
		protected IAxis()
		{
			this.Style = new LabelStyle();
		}

		public LabelStyle Style
		{
			get
			{
				return this.style;
			}
			set
			{
				this.style = value;
			}
		}

		private LabelStyle style;
	}
}
