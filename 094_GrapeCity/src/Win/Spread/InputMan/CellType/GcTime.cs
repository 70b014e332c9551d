namespace GrapeCity.Win.Spread.InputMan.CellType
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;

	using GrapeCity.Win.Views;
	using GrapeCity.Win.Spread.InputMan.CellType.Fields;

	/// <summary>
	/// The time-of-day input: a date editor restricted to hours, minutes and seconds. Every value
	/// the editor holds is DEFAULT_DATE plus a time of day; the control reads and writes the time
	/// of day as a TimeSpan between zero and MAXIMUMVALUE.
	/// </summary>
	[ToolboxItem(false)]
	[DefaultProperty("Value")]
	[DefaultEvent("ValueChanged")]
	[DefaultBindingProperty("Value")]
	internal class GcTime : GcDateTime
	{
		/// <summary>The date every time value is placed on.</summary>
		internal static readonly DateTime DEFAULT_DATE = new DateTime(1900, 1, 1);

		/// <summary>The latest time of day the editor holds.</summary>
		internal static readonly TimeSpan MAXIMUMVALUE = new TimeSpan(23, 59, 59);

		/// <summary>The default upper limit of MaxValue.</summary>
		internal static readonly TimeSpan DEFAULT_MAXVALUE = MAXIMUMVALUE;

		/// <summary>The pattern of the default fields and of simple mode.</summary>
		private const string TIME_FORMAT = "HH:mm:ss";

		public GcTime()
		{
		}

		internal override DateView CreateDateView()
		{
			return new TimeView();
		}

		/// <summary>The time picker shown in the drop-down.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[SRCategory("Category.TimePicker")]
		[SRDescription("GcDateTime.DropDownPicker")]
		public new TimeDropDownPicker DropDownPicker
		{
			get { return (TimeDropDownPicker)base.DateView.DropDownPicker; }
		}

		[SRCategory("Category.Field")]
		[SRDescription("GcTime.Fields")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[MergableProperty(false)]
		public new DateTimeFieldCollection Fields
		{
			get { return base.Fields; }
		}

		[SRCategory("Category.Field")]
		[SRDescription("GcTime.DisplayFields")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[MergableProperty(false)]
		public new DateTimeDisplayFieldCollection DisplayFields
		{
			get { return base.DisplayFields; }
		}

		/// <summary>The time of day, or null when the editor is empty.</summary>
		[SRCategory("Category.Value")]
		[SRDescription("GcTime.Value")]
		[Bindable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public new TimeSpan? Value
		{
			get
			{
				DateTime? value = base.Value;
				return value.HasValue ? (TimeSpan?)value.Value.TimeOfDay : null;
			}
			set
			{
				if (value.HasValue)
				{
					CheckTime(value.Value, "Value");
					base.Value = DEFAULT_DATE + value.Value;
				}
				else
				{
					base.Value = null;
				}
			}
		}

		/// <summary>The latest time of day that can be entered.</summary>
		[SRCategory("Category.Value")]
		[SRDescription("Common.MaxValue")]
		public new TimeSpan MaxValue
		{
			get { return base.MaxDate.TimeOfDay; }
			set
			{
				CheckTime(value, "MaxValue");
				if (value < this.MinValue)
				{
					throw new ArgumentOutOfRangeException("MaxValue", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MaxValue", value, this.MinValue, MAXIMUMVALUE));
				}
				base.MaxDate = DEFAULT_DATE + value;
			}
		}

		/// <summary>The earliest time of day that can be entered.</summary>
		[SRCategory("Category.Value")]
		[SRDescription("Common.MinValue")]
		public new TimeSpan MinValue
		{
			get { return base.MinDate.TimeOfDay; }
			set
			{
				CheckTime(value, "MinValue");
				if (value > this.MaxValue)
				{
					throw new ArgumentOutOfRangeException("MinValue", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MinValue", value, TimeSpan.Zero, this.MaxValue));
				}
				base.MinDate = DEFAULT_DATE + value;
			}
		}

		/// <summary>The value Ctrl+Enter puts in, or null.</summary>
		[SRCategory("Category.Behavior")]
		[SRDescription("GcDateTime.RecommendedValue")]
		public new TimeSpan? RecommendedValue
		{
			get
			{
				DateTime? value = base.RecommendedValue;
				return value.HasValue ? (TimeSpan?)value.Value.TimeOfDay : null;
			}
			set
			{
				if (value.HasValue)
				{
					CheckTime(value.Value, "RecommendedValue");
					base.RecommendedValue = DEFAULT_DATE + value.Value;
				}
				else
				{
					base.RecommendedValue = null;
				}
			}
		}

		internal bool ShouldSerializeMaxValue()
		{
			return this.MaxValue != DEFAULT_MAXVALUE;
		}

		internal void ResetMaxValue()
		{
			this.MaxValue = DEFAULT_MAXVALUE;
		}

		internal bool ShouldSerializeMinValue()
		{
			return this.MinValue != TimeSpan.Zero;
		}

		internal void ResetMinValue()
		{
			this.MinValue = TimeSpan.Zero;
		}

		internal override bool ShouldSerializeDropDownPicker()
		{
			return this.DropDownPicker.ShouldSerializeSelf();
		}

		internal override void ResetDropDownPicker()
		{
			this.DropDownPicker.ResetSelf();
		}

		/// <summary>Time-only fields: year, month, day and era fields are refused.</summary>
		internal override DateTimeFieldCollection CreateFieldsCollection()
		{
			return new TimeFieldCollection(InnerEditor.Fields as GrapeCity.Win.Views.DateFieldCollection);
		}

		internal override DateTimeDisplayFieldCollection CreateDisplayFieldsCollection()
		{
			return new TimeDisplayFieldCollection(InnerEditor.DisplayFields);
		}

		protected internal override GrapeCity.Win.Spread.InputMan.CellType.Fields.DateField[] GetDefaultFields()
		{
			return DateFieldsBuilder.BuildFields(TIME_FORMAT);
		}

		internal override void InitializeAdorning()
		{
			CustomizeDefaultHelper.AddWidget(this, null);
		}

		internal override string SimpleModeFormat
		{
			get { return TIME_FORMAT; }
		}

		/// <summary>A time of day is zero or more and at most MAXIMUMVALUE.</summary>
		private static void CheckTime(TimeSpan value, string name)
		{
			if (value < TimeSpan.Zero || value > MAXIMUMVALUE)
			{
				throw new ArgumentOutOfRangeException(name, SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", name, value, TimeSpan.Zero, MAXIMUMVALUE));
			}
		}
	}
}
