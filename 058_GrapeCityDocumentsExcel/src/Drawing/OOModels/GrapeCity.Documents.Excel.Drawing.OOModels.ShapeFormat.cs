/*
 * Groups the same six drawing parts as the chart area, legend, plot and series format classes,
 * with no other state. Clone makes a MemberwiseClone and then replaces each present part. It uses
 * DeepClone for shadow and effects and Clone for fill, line, glow and reflection, and null parts
 * stay null.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ShapeFormat
	{
		private OoDrawingModel fill;

		private SheetDrawingModel line;

		private SheetDrawingInfo glow;

		private DrawingContainer shadow;

		private DrawingContainerLite effects;

		private DrawingModelCollections reflection;

		public OoDrawingModel Fill
		{
			get
			{
				return fill;
			}
			set
			{
				fill = value;
			}
		}

		public SheetDrawingModel Line
		{
			get
			{
				return this.line;
			}
			set
			{
				this.line = value;
			}
		}

		public SheetDrawingInfo Glow
		{
			get
			{
				return this.glow;
			}
			set
			{
				this.glow = value;
			}
		}

		public DrawingContainer Shadow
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

		public DrawingContainerLite Effects
		{
			get
			{
				return effects;
			}
			set
			{
				effects = value;
			}
		}

		public DrawingModelCollections Reflection
		{
			get
			{
				return reflection;
			}
			set
			{
				reflection = value;
			}
		}

		public ShapeFormat Clone()
		{
			// ChartFormatting.Clone calls this method for its border part, so a change here also
			// changes how chart formatting is copied.
			ShapeFormat clone = (ShapeFormat)base.MemberwiseClone();
			if (fill != null)
			{
				clone.fill = fill.Clone();
			}
			if (this.line != null)
			{
				clone.line = this.line.Clone();
			}
			if (this.glow != null)
			{
				clone.glow = this.glow.Clone();
			}
			if (this.shadow != null)
			{
				clone.shadow = this.shadow.DeepClone();
			}
			if (effects != null)
			{
				clone.effects = effects.DeepClone();
			}
			if (reflection != null)
			{
				clone.reflection = reflection.Clone();
			}
			return clone;
		}
	}
}
