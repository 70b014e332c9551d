/*
 * Region whose vertical and horizontal elasticity are one fixed value given at construction, 1 by
 * default, and whose minimum size is always empty.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Parameters;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal sealed class SimpleElasticRegion : Region
	{
		#region fields

		private float verticalElasticity,
						horizontalElasticity;

		#endregion fields

		#region constructors and destructor
		public SimpleElasticRegion() : this(1f)
		{
		}
		/// <summary>
		/// Both directions take the same value, and neither can change after construction.
		/// </summary>
		public SimpleElasticRegion(float elasticity)
		{
			this.verticalElasticity =
				this.horizontalElasticity = elasticity;
		}

		#endregion constructors and destructor

		#region properties

		public override float VerticalElasticity
		{
			get { return this.verticalElasticity; }
		}

		public override float HorizontalElasticity
		{
			get { return this.horizontalElasticity; }
		}

		/// <summary>
		/// SizeF.Empty gives a minimum of zero width and height.
		/// </summary>
		public override SizeF MinSize
		{
			get { return SizeF.Empty; }
		}
		#endregion properties
	}
}
