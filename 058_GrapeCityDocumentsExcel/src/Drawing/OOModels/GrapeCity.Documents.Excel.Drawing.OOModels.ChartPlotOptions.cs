/*
 * Holds plot options: the six drawing parts, a long opacity and scale, an int rank, spacing and
 * order, min and max bound settings, an Alignment kind and a visible flag. The constructor sets
 * each value to the one its DefaultValue attribute names and gives each bound its own
 * OoIntSettingD. Clone copies the drawing parts like the sibling format classes and rebuilds the
 * bounds, and ICopyable.Copy returns that clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartPlotOptions : ICopyable
	{
		private OoDrawingModel fill;

		private SheetDrawingModel line;

		private SheetDrawingInfo glow;

		private DrawingContainer shadow;

		private DrawingContainerLite effects;

		private DrawingModelCollections reflection;

		private long opacity;

		private long scale;

		private int rank;

		private OoIntSettingD minBound;

		private OoIntSettingD maxBound;

		private int spacing;

		private int order;

		private Alignment kind;

		private bool visible;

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
		public long Opacity
		{
			get
			{
				return opacity;
			}
			set
			{
				opacity = value;
			}
		}

		[System.ComponentModel.DefaultValue(typeof(long), "0")]
		public long Scale
		{
			get
			{
				return scale;
			}
			set
			{
				scale = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public int Rank
		{
			get
			{
				return rank;
			}
			set
			{
				rank = value;
			}
		}

		/// <summary>
		/// The DefaultValue here holds an int while the property is an OoIntSettingD; the
		/// constructor puts that number into the setting's Value.
		/// </summary>
		[System.ComponentModel.DefaultValue(100000)]
		public OoIntSettingD MinBound
		{
			get
			{
				return minBound;
			}
			set
			{
				minBound = value;
			}
		}

		[System.ComponentModel.DefaultValue(100000)]
		public OoIntSettingD MaxBound
		{
			get
			{
				return maxBound;
			}
			set
			{
				maxBound = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public int Spacing
		{
			get
			{
				return spacing;
			}
			set
			{
				spacing = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public int Order
		{
			get
			{
				return order;
			}
			set
			{
				order = value;
			}
		}

		[System.ComponentModel.DefaultValue(Alignment.b)]
		public Alignment Kind
		{
			get
			{
				return kind;
			}
			set
			{
				kind = value;
			}
		}

		[System.ComponentModel.DefaultValue(true)]
		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
			}
		}

		/// <summary>
		/// MinBound and MaxBound are copied into new settings, so the clone does not share them with the source.
		/// </summary>
		public ChartPlotOptions Clone()
		{
			// MemberwiseClone carries over opacity, scale, rank, spacing, order, kind and visible;
			// the steps below only replace object parts.
			ChartPlotOptions clone = (ChartPlotOptions)base.MemberwiseClone();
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
			// A null bound stays null from the memberwise copy. Otherwise only Value is carried
			// into the new setting, and any other state of OoIntSettingD is left as a new instance
			// has it.
			if (minBound != null)
			{
				clone.minBound = new OoIntSettingD
				{
					Value = minBound.Value
				};
			}
			// Example: a source maxBound with Value 100000 gives the copy a new setting with Value
			// 100000.
			if (maxBound != null)
			{
				clone.maxBound = new OoIntSettingD
				{
					Value = maxBound.Value
				};
			}
			return clone;
		}

		ICopyable ICopyable.Copy()
		{
			return this.Clone();
		}

		public ChartPlotOptions()
			: base()
		{
			this.opacity = 0L;
			this.scale = 0L;
			this.rank = 0;
			// Min and max bounds start as two separate settings, both with Value 100000.
			this.minBound = new OoIntSettingD
			{
				Value = 100000
			};
			this.maxBound = new OoIntSettingD
			{
				Value = 100000
			};
			this.spacing = 0;
			this.order = 0;
			// Kind starts at Alignment.b and visible at true, matching the DefaultValue attributes
			// on Kind and Visible.
			this.kind = Alignment.b;
			this.visible = true;
		}
	}
}
