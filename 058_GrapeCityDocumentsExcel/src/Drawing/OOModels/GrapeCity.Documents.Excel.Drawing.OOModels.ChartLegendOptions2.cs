/*
 * Holds the same six drawing parts as the other format classes here, plus a shadow-preset layout,
 * a long offset and an int position, and implements ICopyable. Clone replaces each present drawing
 * part with its own copy, using DeepClone for shadow and effects and Clone for the rest. The
 * layout, offset and position are carried over from the MemberwiseClone without further copying.
 * Absent parts stay null in the copy.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartLegendOptions2 : ICopyable
	{
		private OoDrawingModel fill;

		private SheetDrawingModel line;

		private SheetDrawingInfo glow;

		private DrawingContainer shadow;

		private DrawingContainerLite effects;

		private DrawingModelCollections reflection;

		private ShadowPreset layout;

		private long offset;

		private int position;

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

		public ShadowPreset Layout
		{
			get
			{
				return layout;
			}
			set
			{
				layout = value;
			}
		}

		[System.ComponentModel.DefaultValue(typeof(long), "0")]
		public long Offset
		{
			get
			{
				return offset;
			}
			set
			{
				offset = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public int Position
		{
			get
			{
				return position;
			}
			set
			{
				position = value;
			}
		}

		public ChartLegendOptions2 Clone()
		{
			// The memberwise copy fixes offset, position and the layout reference before any
			// drawing part is replaced.
			ChartLegendOptions2 clone = (ChartLegendOptions2)base.MemberwiseClone();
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

		ICopyable ICopyable.Copy()
		{
			// ICopyable.Copy returns Clone's result, so generic copy code gets the same
			// part-by-part copy as a direct call.
			return this.Clone();
		}

		public ChartLegendOptions2()
			: base()
		{
			// Offset and position start at 0 to match their DefaultValue attributes, which by
			// themselves assign nothing.
			this.offset = 0L;
			this.position = 0;
		}
	}
}
