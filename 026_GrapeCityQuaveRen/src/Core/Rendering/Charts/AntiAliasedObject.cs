using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Basic class for any rectangular area of the chart.
	/// </summary>
	internal abstract class AntiAliasedObject : ChartObject2
	{
		/// <summary>
		/// The mode is left at the enum default until it is assigned.
		/// </summary>
		protected AntiAliasMode aaMode;
		
		/// <summary>
		/// Anti-aliasing mode for vectors that are rendered within this primitive.
		/// </summary>
		public AntiAliasMode AAMode
		{
			get
			{
				return aaMode;
			}
			set
			{
				 aaMode = value;
			}
		}
	}
}
