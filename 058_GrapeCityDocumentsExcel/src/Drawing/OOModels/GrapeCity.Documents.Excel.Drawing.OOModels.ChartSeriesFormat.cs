/*
 * Holds series formatting: the six drawing parts plus a long width and height and an int depth,
 * and implements ICopyable. Clone starts from a MemberwiseClone, which carries width, height and
 * depth over as values. It then replaces each present drawing part, using DeepClone for shadow and
 * effects and Clone for fill, line, glow and reflection.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartSeriesFormat : ICopyable
	{
		private OoDrawingModel fill;

		private SheetDrawingModel line;

		/// <summary>
		/// The field named glow has the type that ChartElement2 uses for its shadow; across these
		/// classes the field names differ while the types line up.
		/// </summary>
		private SheetDrawingInfo glow;

		private DrawingContainer shadow;

		private DrawingContainerLite effects;

		private DrawingModelCollections reflection;

		private long width;

		private long height;

		private int depth;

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
		public long Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		[System.ComponentModel.DefaultValue(typeof(long), "0")]
		public long Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public int Depth
		{
			get
			{
				return depth;
			}
			set
			{
				depth = value;
			}
		}

		public ChartSeriesFormat Clone()
		{
			ChartSeriesFormat clone = (ChartSeriesFormat)base.MemberwiseClone();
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
				// Shadow and effects are copied with DeepClone, as they are in every sibling
				// format class.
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

		ICopyable ICopyable.Copy()
		{
			// ICopyable.Copy returns this class's Clone, so generic copying and direct Clone calls
			// give the same result.
			return this.Clone();
		}

		public ChartSeriesFormat()
			: base()
		{
			// The zeros match the DefaultValue attributes on Width, Height and Depth, which by
			// themselves assign nothing.
			this.width = 0L;
			this.height = 0L;
			this.depth = 0;
		}
	}
}
