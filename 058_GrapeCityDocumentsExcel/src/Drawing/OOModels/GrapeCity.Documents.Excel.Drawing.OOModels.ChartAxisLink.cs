/*
 * A chart element that adds primary and secondary shape-properties parts and a scale value, with a
 * flag recording whether the scale was assigned.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartAxisLink : ChartElement2
	{
		private ShapeProperties primary;

		private ShapeProperties secondary;

		private PatternFillStyle scale;

		private bool scaleSet;

		public ShapeProperties Primary
		{
			get
			{
				return primary;
			}
			set
			{
				primary = value;
			}
		}

		public ShapeProperties Secondary
		{
			get
			{
				return secondary;
			}
			set
			{
				secondary = value;
			}
		}

		public PatternFillStyle Scale
		{
			get
			{
				return scale;
			}
			set
			{
				// Assigning Scale, even to its current value, turns ScaleSet on; ScaleSet can
				// later be cleared on its own without changing the stored scale.
				scale = value;
				this.scaleSet = true;
			}
		}

		public bool ScaleSet
		{
			get
			{
				return this.scaleSet;
			}
			set
			{
				this.scaleSet = value;
			}
		}

		public new ChartAxisLink Clone()
		{
			// The base copy handles the inherited drawing parts; only primary and secondary are
			// then replaced with their own Clone results.
			ChartAxisLink clone = (ChartAxisLink)base.Clone();
			if (primary != null)
			{
				clone.primary = primary.Clone();
			}
			if (secondary != null)
			{
				clone.secondary = secondary.Clone();
			}
			return clone;
		}
	}
}
