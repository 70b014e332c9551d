/*
 * Holds start and end settings, row and column counts, and a long min and max. The constructor
 * gives start and end each a fresh OoIntSettingD with Value 100000, matching their DefaultValue
 * attributes, and sets every number to zero.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartGridOptions
	{
		private OoIntSettingD start;

		private OoIntSettingD end;

		private int rows;

		private int columns;

		private long min;

		private long max;

		[System.ComponentModel.DefaultValue(100000)]
		public OoIntSettingD Start
		{
			get
			{
				return start;
			}
			set
			{
				start = value;
			}
		}

		[System.ComponentModel.DefaultValue(100000)]
		public OoIntSettingD End
		{
			get
			{
				return this.end;
			}
			set
			{
				this.end = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public int Rows
		{
			get
			{
				return this.rows;
			}
			set
			{
				this.rows = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public int Columns
		{
			get
			{
				return this.columns;
			}
			set
			{
				this.columns = value;
			}
		}

		[System.ComponentModel.DefaultValue(typeof(long), "0")]
		public long Min
		{
			get
			{
				return min;
			}
			set
			{
				min = value;
			}
		}

		[System.ComponentModel.DefaultValue(typeof(long), "0")]
		public long Max
		{
			get
			{
				return max;
			}
			set
			{
				max = value;
			}
		}

		public ChartGridOptions Clone()
		{
			// A MemberwiseClone only, so the start and end fields are carried over as they are
			// rather than cloned.
			return (ChartGridOptions)base.MemberwiseClone();
		}

		public ChartGridOptions()
			: base()
		{
			// Start and end get separate instances, so changing one setting's Value does not
			// change the other's.
			start = new OoIntSettingD
			{
				Value = 100000
			};
			this.end = new OoIntSettingD
			{
				Value = 100000
			};
			this.rows = 0;
			this.columns = 0;
			this.min = 0L;
			this.max = 0L;
		}
	}
}
