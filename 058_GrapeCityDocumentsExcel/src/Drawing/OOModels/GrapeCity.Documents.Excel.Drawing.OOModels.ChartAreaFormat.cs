/*
 * Groups six drawing parts of an area's look: fill, line, glow, shadow, effects and reflection.
 * Clone copies them as a unit. It starts from a MemberwiseClone and then replaces each present
 * part with its own copy, using DeepClone for shadow and effects and Clone for the other four.
 * Absent parts stay null.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartAreaFormat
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

		public ChartAreaFormat Clone()
		{
			// The memberwise copy first carries over every reference, so each check below only has
			// to deal with parts that are present.
			ChartAreaFormat clone = (ChartAreaFormat)base.MemberwiseClone();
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
