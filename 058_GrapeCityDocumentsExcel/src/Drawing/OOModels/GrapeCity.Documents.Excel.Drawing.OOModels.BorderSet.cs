/*
 * Holds an outline and a shadow shape-properties pair plus an enabled flag that starts true, and
 * copies itself so that the copy gets its own outline and shadow.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class BorderSet
	{
		private ShapeProperties outline;

		private ShapeProperties shadow;

		private bool enabled;

		public ShapeProperties Outline
		{
			get
			{
				return outline;
			}
			set
			{
				outline = value;
			}
		}

		public ShapeProperties Shadow
		{
			get
			{
				return this.shadow;
			}
			set
			{
				this.shadow = value;
			}
		}

		[System.ComponentModel.DefaultValue(true)]
		public bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				this.enabled = value;
			}
		}

		public BorderSet Clone()
		{
			BorderSet clone = (BorderSet)base.MemberwiseClone();
			// Null parts already stay null from the memberwise copy; only present parts are
			// replaced with their own Clone results.
			if (outline != null)
			{
				clone.outline = outline.Clone();
			}
			if (this.shadow != null)
			{
				clone.shadow = this.shadow.Clone();
			}
			return clone;
		}

		public BorderSet()
			: base()
		{
			this.enabled = true;
		}
	}
}
