/*
 * Groups the six drawing parts used by the other format classes here with a long angle that starts
 * at 0. Clone copies the object with MemberwiseClone, which carries the angle over. It then
 * replaces each present drawing part with its own copy, calling DeepClone for shadow and effects
 * and Clone for the rest.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class TextFormat2
	{
		private OoDrawingModel fill;

		private SheetDrawingModel line;

		private SheetDrawingInfo glow;

		private DrawingContainer shadow;

		private DrawingContainerLite effects;

		private DrawingModelCollections reflection;

		private long angle;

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

		[System.ComponentModel.DefaultValue(typeof(long), "0")]
		public long Angle
		{
			get
			{
				return angle;
			}
			set
			{
				angle = value;
			}
		}

		public TextFormat2 Clone()
		{
			TextFormat2 clone = (TextFormat2)base.MemberwiseClone();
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

		public TextFormat2()
			: base()
		{
			// The 0 matches the DefaultValue attribute on Angle, which records a default but does
			// not assign it.
			this.angle = 0L;
		}
	}
}
