/*
 * Holds six layout values: width, height, margin, padding, alignment and anchor. Each is paired
 * with a flag that its setter turns on, so code can tell an assigned value from an untouched
 * default. A flag can also be set or cleared directly without changing its value. Clone is a
 * MemberwiseClone, so a copy keeps both the values and the flags.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartSeriesLayout
	{
		private long width;

		private bool widthSet;

		private long height;

		private bool heightSet;

		private OoIntSettingD margin;

		private bool marginSet;

		private OoIntSettingD padding;

		private bool paddingSet;

		private DragAxis alignment;

		private bool alignmentSet;

		private Alignment anchor;

		private bool anchorSet;

		public long Width
		{
			get
			{
				return width;
			}
			set
			{
				// Example: a new layout has Width 0 and WidthSet false, and setting Width = 0
				// leaves the number at 0 but makes WidthSet true.
				width = value;
				this.widthSet = true;
			}
		}

		public bool WidthSet
		{
			get
			{
				return this.widthSet;
			}
			set
			{
				this.widthSet = value;
			}
		}

		public long Height
		{
			get
			{
				return this.height;
			}
			set
			{
				this.height = value;
				this.heightSet = true;
			}
		}

		public bool HeightSet
		{
			get
			{
				return this.heightSet;
			}
			set
			{
				this.heightSet = value;
			}
		}

		public OoIntSettingD Margin
		{
			get
			{
				return margin;
			}
			set
			{
				// Margin is stored as given, including null, and assigning null still marks it as
				// set.
				margin = value;
				this.marginSet = true;
			}
		}

		public bool MarginSet
		{
			get
			{
				return this.marginSet;
			}
			set
			{
				this.marginSet = value;
			}
		}

		public OoIntSettingD Padding
		{
			get
			{
				return padding;
			}
			set
			{
				padding = value;
				// Padding follows the same rule: any assignment, null included, turns PaddingSet
				// on.
				this.paddingSet = true;
			}
		}

		public bool PaddingSet
		{
			get
			{
				return this.paddingSet;
			}
			set
			{
				this.paddingSet = value;
			}
		}

		public DragAxis Alignment
		{
			get
			{
				return alignment;
			}
			set
			{
				alignment = value;
				this.alignmentSet = true;
			}
		}

		public bool AlignmentSet
		{
			get
			{
				return this.alignmentSet;
			}
			set
			{
				this.alignmentSet = value;
			}
		}

		public Alignment Anchor
		{
			get
			{
				return anchor;
			}
			set
			{
				anchor = value;
				this.anchorSet = true;
			}
		}

		public bool AnchorSet
		{
			get
			{
				return this.anchorSet;
			}
			set
			{
				this.anchorSet = value;
			}
		}

		public ChartSeriesLayout Clone()
		{
			return (ChartSeriesLayout)base.MemberwiseClone();
		}
	}
}
