/*
 * Base type for the legend entries here; both elasticity overrides return zero, so neither axis of
 * an item reports any elasticity to layout.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	/// <summary>
	/// Represents abstract legend item.
	/// </summary>
	internal abstract class AbstractLegendItem : Region
	{
		#region Instance Methods

		public override float VerticalElasticity
		{
			get
			{
				return 0;
			}
		}

		public override float HorizontalElasticity
		{
			get
			{
				return 0;
			}
		}
		#endregion
	}
}
