/*
 * Holds text option values: a long timeout and delay, an int repeat, interval, top and bottom, six
 * OoIntSettingD settings, an Alignment mode and an enabled flag. The constructor sets each to the
 * value its DefaultValue attribute names. Clone is a MemberwiseClone only.
 */
using System;
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartTextOptions
	{
		private long timeout;

		/// <summary>
		/// Start, end, step and range are created by field initializers, which run before the
		/// constructor body, so the constructor can write their Value directly; left and right are
		/// created in the constructor instead.
		/// </summary>
		private OoIntSettingD start = new OoIntSettingD();

		private OoIntSettingD end = new OoIntSettingD();

		private OoIntSettingD step = new OoIntSettingD();

		private OoIntSettingD range = new OoIntSettingD();

		private long delay;

		private int repeat;

		private int interval;

		private OoIntSettingD left;

		private OoIntSettingD right;

		private int top;

		private int bottom;

		private Alignment mode;

		private bool enabled;

		[System.ComponentModel.DefaultValue(typeof(long), "0")]
		public long Timeout
		{
			get
			{
				return timeout;
			}
			set
			{
				timeout = value;
			}
		}

		[System.ComponentModel.DefaultValue(100000)]
		public OoIntSettingD Start
		{
			get
			{
				return this.start;
			}
			set
			{
				this.start = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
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
		public OoIntSettingD Step
		{
			get
			{
				return this.step;
			}
			set
			{
				this.step = value;
			}
		}

		[System.ComponentModel.DefaultValue(100000)]
		public OoIntSettingD Range
		{
			get
			{
				return range;
			}
			set
			{
				range = value;
			}
		}

		[System.ComponentModel.DefaultValue(typeof(long), "0")]
		public long Delay
		{
			get
			{
				return delay;
			}
			set
			{
				delay = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public int Repeat
		{
			get
			{
				return repeat;
			}
			set
			{
				repeat = value;
			}
		}

		[System.ComponentModel.DefaultValue(5400000)]
		public int Interval
		{
			get
			{
				return interval;
			}
			set
			{
				interval = value;
			}
		}

		[System.ComponentModel.DefaultValue(100000)]
		public OoIntSettingD Left
		{
			get
			{
				return left;
			}
			set
			{
				left = value;
			}
		}

		[System.ComponentModel.DefaultValue(100000)]
		public OoIntSettingD Right
		{
			get
			{
				return right;
			}
			set
			{
				right = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public int Top
		{
			get
			{
				return top;
			}
			set
			{
				top = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public int Bottom
		{
			get
			{
				return bottom;
			}
			set
			{
				bottom = value;
			}
		}

		[System.ComponentModel.DefaultValue(Alignment.b)]
		public Alignment Mode
		{
			get
			{
				return mode;
			}
			set
			{
				mode = value;
			}
		}

		[System.ComponentModel.DefaultValue(true)]
		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}

		public ChartTextOptions Clone()
		{
			// Because this is a MemberwiseClone only, the six setting fields of a copy are not
			// cloned separately from those of the source.
			return (ChartTextOptions)base.MemberwiseClone();
		}

		public ChartTextOptions()
			: base()
		{
			this.timeout = 0L;
			// Start and range get Value 100000 and end and step get 0, matching each property's
			// DefaultValue attribute.
			this.start.Value = 100000;
			this.end.Value = 0;
			this.step.Value = 0;
			this.range.Value = 100000;
			this.delay = 0L;
			this.repeat = 0;
			// The 5400000 matches the Interval DefaultValue attribute.
			this.interval = 5400000;
			// Left and right each get their own instance with Value 100000, matching their
			// attributes.
			this.left = new OoIntSettingD
			{
				Value = 100000
			};
			this.right = new OoIntSettingD
			{
				Value = 100000
			};
			this.top = 0;
			this.bottom = 0;
			// Mode starts at Alignment.b and enabled at true, as their attributes name.
			this.mode = Alignment.b;
			this.enabled = true;
		}
	}
}
