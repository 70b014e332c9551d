namespace GrapeCity.Win.Spread.InputMan.CellType
{
	using System;
	using System.Text;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Windows.Forms;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing.Design;

	using GrapeCity.Win.Views;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
	using GrapeCity.Win.Spread.InputMan.CellType.Fields;

	using DateField = GrapeCity.Win.Spread.InputMan.CellType.Fields.DateField;
	/// <summary>
	/// Represents the input function that display date formatted value for user input.
	/// </summary>
	[System.Drawing.ToolboxBitmap(typeof(GcDate), "GcDate.png")]
	[ToolboxItem(true)]
	[Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.GcDateDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
	[DefaultProperty("Value")]
	[DefaultEvent("ValueChanged")]
	[DefaultBindingProperty("Value")]
	[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateControlEditor,GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(ComponentEditor))]
	[GrapeCity.Win.SRDescription("ToolboxItemDescription.GcDate")]
	#region [Hide members]
	internal class GcDate : GcDateTime
	{

		/// <summary>
		/// Both the default edit fields and the simple mode format come from this pattern, so
		/// changing it changes how a date is entered and how it is shown.
		/// </summary>
		const string DATE_FORMAT = "yyyy/MM/dd";

		#region --ctor--

		/// <summary>
		/// Represents an instance of GcDate class.
		/// </summary>
		public GcDate()
		{
		}

		/// <summary>
		/// Create new instance of DateView 
		/// </summary>
		/// <returns></returns>
		internal override DateView CreateDateView()
		{
			// The view is date-only, so every value that passes through this control is handled as
			// a whole day.
			return new DateOnlyView();
		}

		#endregion
		#region --Properties--

		/// <summary>
		/// Gets current GcDate object's DropDownPicker
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[SRCategory("Category.DatePicker")]
		[SRDescription("GcDateTime.DropDownPicker")]
		public DateDropDownPicker DropDownPicker
		{
			get
			{
				return (DateDropDownPicker)base.DateView.DropDownPicker;
			}
		}

		/// <summary>
		/// Gets the fields in edit mode stored in the current GcDate control.
		/// </summary>
		[SRCategory("Category.Field")]
		[SRDescription("GcDate.Fields")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcDateFieldsEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
		[MergableProperty(false)]
		public new DateTimeFieldCollection Fields
		{
			get
			{
				return base.Fields;
			}
		}

		/// <summary>
		/// Gets the fields displayed in display mode stored in the current GcDate control.
		/// </summary>
		[SRCategory("Category.Field")]
		[SRDescription("GcDate.DisplayFields")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcDateDisplayFieldsEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
		[MergableProperty(false)]
		public new DateTimeDisplayFieldCollection DisplayFields
		{
			get
			{
				return base.DisplayFields;
			}
		}

		/// <summary>
		/// Gets or sets date value stored in the control's inner editor.
		/// </summary>
		[SRCategory("Category.Value")]
		[SRDescription("GcDate.Value")]
		[Bindable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[TypeConverter(typeof(NullableDateConverter))]
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
		public new DateTime? Value
		{
			get
			{
				// The stored value may still hold a time of day; the getter hands back only the
				// date part, so 14:30 on a day reads back as midnight of that day.
				if (base.Value.HasValue)
					return ProcessTimePartOfDateTime(base.Value.Value, false);
				else
					return null;
			}
			set
			{
				base.Value = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the maximum date value.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new DateTime MaxDate
		{
			get
			{
				return base.MaxDate;
			}
			set
			{
				// The upper limit may not fall below the current lower limit; the
				// DateTime.MaxValue test can never be true for a DateTime value.
				if (value < MinDate || value > DateTime.MaxValue)
				{
					string message = SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument",
						new object[] { "MaxDate", value, MinDate, DateTime.MaxValue });
					throw new ArgumentOutOfRangeException("MaxDate", message);
				}
				// The limit is pushed to the last second of its day, so the whole of that day
				// stays allowed; for example noon becomes 23:59:59 of the same date.
				base.MaxDate = ProcessTimePartOfDateTime(value, true);
			}
		}

		/// <summary>
		/// Gets or sets the minimum date value.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new DateTime MinDate
		{
			get
			{
				return base.MinDate;
			}
			set
			{
				// The lower limit may not rise above the current upper limit; the
				// DateTime.MinValue test can never be true for a DateTime value.
				if (value > MaxDate || value < DateTime.MinValue)
				{
					string message = SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument",
						new object[] { "MinDate", value, DateTime.MinValue, MaxDate });
					throw new ArgumentOutOfRangeException("MinDate", message);
				}
				// The limit is pulled back to midnight, so the whole of the starting day stays
				// allowed.
				base.MinDate = ProcessTimePartOfDateTime(value, false);
			}
		}

		/// <summary>
		/// Gets or sets the maximum date value.
		/// </summary>
		[SRCategory("Category.Value")]
		[SRDescription("Common.MaxValue")]
		[Bindable(false)]
		[TypeConverter(typeof(DateConverter))]
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
		public new DateTime MaxValue
		{
			get
			{
				return base.MaxDate;
			}
			set
			{
				// This property shares its storage with MaxDate, so the same range check and
				// day-end trimming apply through either name.
				if (value < MinDate || value > DateTime.MaxValue)
				{
					string message = SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument",
						new object[] { "MaxValue", value, MinDate, DateTime.MaxValue });
					throw new ArgumentOutOfRangeException("MaxValue", message);
				}
				base.MaxDate = ProcessTimePartOfDateTime(value, true);
			}
		}

		/// <summary>
		/// Gets or sets the minimum date value.
		/// </summary>
		[SRCategory("Category.Value")]
		[SRDescription("Common.MinValue")]
		[Bindable(false)]
		[TypeConverter(typeof(DateConverter))]
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
		public new DateTime MinValue
		{
			get
			{
				return base.MinDate;
			}
			set
			{
				// This property shares its storage with MinDate, so the same range check and
				// midnight trimming apply through either name.
				if (value > MaxDate || value < DateTime.MinValue)
				{
					string message = SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument",
						new object[] { "MinValue", value, DateTime.MinValue, MaxDate });
					throw new ArgumentOutOfRangeException("MinValue", message);
				}
				base.MinDate = ProcessTimePartOfDateTime(value, false);
			}
		}

		/// <summary>
		/// Gets or sets the recommend value.
		/// </summary>
		[SRCategory("Category.Behavior")]
		[SRDescription("GcDateTime.RecommendedValue")]
		[TypeConverter(typeof(NullableDateConverter))]		
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
		public new DateTime? RecommendedValue
		{
			get
			{
				return base.RecommendedValue;
			}
			set
			{
				base.RecommendedValue = value;
			}
		}
		#endregion
		#region --override methods--
		
		/// <summary>
		/// Gets the DropDownPicker from the current object is serialized.
		/// </summary>
		/// <returns>true if the DropDownPicker should be serialized; otherwise, false.</returns>
		internal override bool ShouldSerializeDropDownPicker()
		{
			return this.DropDownPicker.ShouldSerializeSelf();
		}

		/// <summary>
		/// Resets the DropDownPicker to its default value. 
		/// When overridden in a derived class, this method sets the DropDownPicker property of the derived class instance to its default value.
		/// </summary>
		internal override void ResetDropDownPicker()
		{
			DropDownPicker.ResetSelf();
		}

		/// <summary>
		/// Create new instance of DateTimeFieldCollection when this type is GcDate
		/// </summary>
		/// <returns></returns>
		internal override DateTimeFieldCollection CreateFieldsCollection()
		{
			return new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateFieldCollection(InnerEditor.Fields as GrapeCity.Win.Views.DateFieldCollection);
		}

		/// <summary>
		/// Create new instance of DateTimeDisplayFieldCollection when this type is GcDate
		/// </summary>
		/// <returns></returns>
		internal override DateTimeDisplayFieldCollection CreateDisplayFieldsCollection()
		{
			return new GrapeCity.Win.Spread.InputMan.CellType.Fields.DateDisplayFieldCollection(InnerEditor.DisplayFields);
		}

		/// <summary>
		/// generates fields of the date control by simple format.
		/// </summary>
		/// <returns></returns>
		protected internal override DateField[] GetDefaultFields()
		{
			return DateFieldsBuilder.BuildFields(DATE_FORMAT);
		}

		/// <summary>
		/// Initialize the painter of the date control.
		/// </summary>
		internal override void InitializeAdorning()
		{
			CustomizeDefaultHelper.AddWidget(this, null);
		}

		/// <summary>
		/// Gets the date/time modes used to determine what content and drop-down is displayed for the GcDate object.
		/// </summary>
		internal override string SimpleModeFormat
		{
			get { return DATE_FORMAT; }
		}
		#endregion
		#region --public statics methods--

		/// <summary>
		/// Process the time part value in the datetime.
		/// </summary>
		/// <param name="value">specified value.</param>
		/// <param name="toUpperBound">if the specified value is as upper bound or lower bound.</param>
		/// <returns></returns>
		internal static DateTime ProcessTimePartOfDateTime(DateTime value, bool toUpperBound)
		{
			DateTime result = value;
			if (toUpperBound)
			{
				// The default maximum is kept exactly as it is instead of being moved to the end
				// of its day; adding a day could go past the largest DateTime and throw.
				if (value.Date == GcDateTime.DEFAULT_MAXDATE.Date) result = GcDateTime.DEFAULT_MAXDATE;
				else result = value.AddDays(1).Date - TimeSpan.FromSeconds(1);
			}
			else result = new DateTime(value.Year, value.Month, value.Day);

			// The new DateTime built for the lower bound loses the Kind of the input, so the Kind
			// is copied back here for both bounds.
			return DateTime.SpecifyKind(result, value.Kind);
		}

		/// <summary>
		/// Gets a value indicating whether the MaxValue property should be persisted.
		/// </summary>
		/// <returns>true if the property value has been changed from its default; otherwise, false.</returns>
		internal bool ShouldSerializeMaxValue()
		{
			// Persisted only when the limit differs from the control's default maximum.
			return this.MaxValue != DEFAULT_MAXDATE;
		}

		/// <summary>
		/// Resets this property to its default value.
		/// </summary>
		internal void ResetMaxValue()
		{
			// This goes through the MaxDate setter, so the default still gets the range check and
			// the bound trimming.
			this.MaxDate = DEFAULT_MAXDATE;
		}

		/// <summary>
		/// Gets a value indicating whether the MinValue property should be persisted.
		/// </summary>
		/// <returns>true if the property value has been changed from its default; otherwise, false.</returns>
		internal bool ShouldSerializeMinValue()
		{
			// Persisted only when the lower limit is not DateTime.MinValue.
			return this.MinValue != DateTime.MinValue;
		}

		/// <summary>
		/// Resets this property to its default value.
		/// </summary>
		internal void ResetMinValue()
		{
			this.MinValue = DateTime.MinValue;
		}
		#endregion

	}
	#endregion
}
