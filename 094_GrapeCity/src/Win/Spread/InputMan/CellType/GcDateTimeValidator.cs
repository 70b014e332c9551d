namespace GrapeCity.Win.Spread.InputMan.CellType
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Windows.Forms;

	using GrapeCity.Win.Spread.InputMan.CellType.Design;
	#region [Hide members]
	
	/// <summary>
	/// Provides a control that displays validation controls and performs validation able to extended to GcDateTime.
	/// </summary>
	[ToolboxItem(true)]
	[System.Drawing.ToolboxBitmap(typeof(GcDateTimeValidator), "GcDateValidator.png")]
	[SRDescription("ToolboxItemDescription.GcDateTimeValidator")]
	internal class GcDateTimeValidator : Validator<GcDateTime>
	{
		#region --ctor--
		/// <summary>
		/// Create a new instance of GcDateTimeValidator class..
		/// </summary>
		public GcDateTimeValidator()
		{
		}

		/// <summary>
		/// Show the about dialog box for this component.
		/// </summary>
		public void AboutBox()
		{
			SplashForm sp = new SplashForm();
			sp.ShowDialog();
		}

		/// <summary>
		/// Gets ValidateItemCollection that is concatenated the local ValidateItemCollection and ValidateItemCollection of the same type in DefaultValidationItems.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcDateTimeValidateItemCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
		public override ValidateItemCollection GetValidateItems(Control control)
		{
			return base.GetValidateItems(control);
		}
		
		/// <summary>
		/// Gets or sets the default ValidateItemCollection.
		/// </summary>
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcDateTimeValidateItemCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
		public override ValidateItemCollection DefaultValidateItems
		{
			get
			{
				return base.DefaultValidateItems;
			}
			set
			{
				base.DefaultValidateItems = value;
			}
		}

		/// <summary>
		/// Save old context for GcDateTime object when validation end.
		/// </summary>
		/// <param name="edit">GcDateTime object</param>
		/// <param name="old">The old context</param>
		internal override void SaveOldData(GcDateTime edit, InternalValidateContext old)
		{
			// A null control is rejected up front; old is written to without any check, so it must
			// not be null.
			if (edit == null) throw new ArgumentNullException("edit");
			old.Text = edit.Text;
			old.Value = edit.Value;
		}

		/// <summary>
		/// Restore old context for GcDateTime object when validation end.
		/// </summary>
		/// <param name="edit">GcDateTime object</param>
		/// <param name="old">The old context</param>
		internal override void RestroeOldData(GcDateTime edit, InternalValidateContext old)
		{
			if (edit == null) throw new ArgumentNullException("edit");
			// The text goes back before the value, so the value restored last is what stays in the
			// control.
			edit.Text = old.Text;
			edit.Value = (Nullable<DateTime>)old.Value;
		}

		/// <summary>
		/// Gets a value indicating whether a specified object can be extended by this Validator.
		/// </summary>
		/// <param name="extendee"></param>
		/// <returns></returns>
		public override bool CanExtend(object extendee)
		{
			// Date-only and time-only controls are turned away here even though they derive from
			// GcDateTime.
			if (extendee is GcDate || extendee is GcTime) return false;
			return base.CanExtend(extendee);
		}
		#endregion
		
		/// <summary>
		/// The value validator about GcDateTime.Value that will evaluated by a Comparision operator.
		/// </summary>
		internal class CompareValue : ValidateItem
		{
			ComparedOperator _comparedOperator = ComparedOperator.GreaterThan;
			Nullable<DateTime> _comparedValue = null;
			Nullable<TimeSpan> _differenceValue = null;

			/// <summary>
			/// Gets or sets value for comparing with the value of a GcDateTime component.
			/// </summary>
			[SRDescription("DateTimeCompareValue.ComparedValue")]
			[TypeConverter(typeof(NullableDateTimeConverter))]
			[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
			[DefaultValue(null)]
			public Nullable<DateTime> ComparedValue
			{
				get { return this._comparedValue; }
				set { this._comparedValue = value; }
			}

			/// <summary>
			/// Gets or sets a value of the comparison operator
			/// </summary>
			[SRDescription("DateTimeCompareValue.ComparedOperator")]
			[DefaultValue(ComparedOperator.GreaterThan)]
			public ComparedOperator ComparedOperator
			{
				get { return this._comparedOperator; }
				set { this._comparedOperator = value; }
			}

			/// <summary>
			/// Gets or sets value as different value that is calculated by a Comparision operator.
			/// </summary>
			[SRDescription("DateTimeCompareValue.DifferenceValue")]
			[DefaultValue(null)]
			[TypeConverter(typeof(TimeSpanExConverter))]
			[RefreshProperties(RefreshProperties.Repaint)]
			public TimeSpan? DifferenceValue
			{
				get { return _differenceValue; }
				set { _differenceValue = value; }
			}

			/// <summary>
			/// Validate the value of GcDateTime.Value and CompareValue by DifferenceValue and ComparisionOperator.
			/// </summary>
			/// <returns>Return true if value is validated - otherwise return false.</returns>
			protected override bool Validate()
			{
				CheckTarget();

				// it is UNDEFINED in comparing two null value, so return true here.
				if (!Target.Value.HasValue || !ComparedValue.HasValue)
					return true;
				return this.Validate(this.Target.Value);
			}

			/// <summary>
			/// Validate the datetime value.
			/// </summary>
			/// <param name="value">The datetime to validate with.</param>
			/// <returns></returns>
			internal bool Validate(Nullable<DateTime> value)
			{
				// set comparedValue and differenceValue to DateTime.Value & TimeSpan of Days & Times
				Nullable<DateTime> comparedValue = this.ComparedValue;
				// When no difference is set the default timespan is used; any difference given is
				// trimmed to whole seconds, like the measured gap.
				Nullable<TimeSpan> differenceValue = (DifferenceValue == null ? defaultTimespan : IngnoreMillSecond(DifferenceValue));

				// calculate the difference value
				TimeSpan timespan;

				// The rule is on the gap value minus compared value; with GreaterThan and a
				// difference of one day, the value must be more than one day after the compared
				// date.
				switch (this.ComparedOperator)
				{
					case ComparedOperator.Equals:
						timespan = IngnoreMillSecond(value - comparedValue);
						return timespan == differenceValue;
					case ComparedOperator.GreaterThan:
						timespan = IngnoreMillSecond(value - comparedValue);
						return timespan > differenceValue;
					case ComparedOperator.GreaterThanOrEquals:
						timespan = IngnoreMillSecond(value - comparedValue);
						return timespan >= differenceValue;
					case ComparedOperator.NotEquals:
						timespan = IngnoreMillSecond(value - comparedValue);
						return timespan != differenceValue;
					case ComparedOperator.SmallerThan:
						timespan = IngnoreMillSecond(value - comparedValue);
						return timespan < differenceValue;
					case ComparedOperator.SmallerThanOrEquals:
						timespan = IngnoreMillSecond(value - comparedValue);
						return timespan <= differenceValue;

					default:
						// An operator outside the handled six throws rather than passing or
						// failing silently.
						throw new ArgumentException("CompareOperator");
				}
			}

			internal static TimeSpan IngnoreMillSecond(Nullable<TimeSpan> value)
			{
				if (value.HasValue)
					return new TimeSpan(value.Value.Days, value.Value.Hours, value.Value.Minutes, value.Value.Seconds);
				return value.Value;
			}

			/// <summary>
			/// Gets the default message if the InvalidMessage is empty.
			/// </summary>
			/// <returns>The default message for this type.</returns>
			internal override string GetDefaultInvalidMessage()
			{
				return SR.GetString("GcDateTimeValidator.CompareValue.DefaultInvalidMessage");
			}
		}

		/// <summary>
		/// The value validator that compares GcDateTime.Value with the value of another GcDateTime control.
		/// </summary>
		internal class CompareControl : ValidateItem, IDisposable
		{
			CompareValue _compareProxy;
			GcDateTime _comparedControl;

			/// <summary>
			/// Create a new instance of CompareControl class.
			/// </summary>
			public CompareControl()
			{
				this._compareProxy = new CompareValue();
			}

			/// <summary>
			/// Gets or sets a value of the comparison operator
			/// </summary>
			[SRDescription("DateTimeCompareControl.ComparedOperator")]
			[DefaultValue(ComparedOperator.GreaterThan)]
			public ComparedOperator ComparedOperator
			{
				get { return this._compareProxy.ComparedOperator; }
				set { this._compareProxy.ComparedOperator = value; }
			}

			/// <summary>
			/// Gets or sets value as different value that is calculated by a Comparision operator.
			/// </summary>
			[SRDescription("DateTimeCompareControl.DifferenceValue")]
			[DefaultValue(null)]
			[RefreshProperties(RefreshProperties.Repaint)]
			[TypeConverter(typeof(TimeSpanExConverter))]
			public TimeSpan? DifferenceValue
			{
				get { return this._compareProxy.DifferenceValue; }
				set { this._compareProxy.DifferenceValue = value; }
			}

			/// <summary>
			/// Gets or sets the GcDateTime control whose value is compared with the value of the target.
			/// </summary>
			[SRDescription("DateTimeCompareControl.ComparedControl")]
			[TypeConverter(typeof(ExcludeMeGcDateTime))]
			[DefaultValue(null)]
			public GcDateTime ComparedControl
			{
				get
				{
					// A disposed control is dropped here, so later reads see null and Validate
					// passes.
					if (this._comparedControl != null && this._comparedControl.IsDisposed)
						this._comparedControl = null;
					return this._comparedControl;
				}
				set
				{
					// The handler moves from the old control to the new one, so at most one
					// Validating subscription is live for this item.
					if (value != this._comparedControl)
					{
						if (this._comparedControl != null)
							this._comparedControl.Validating -= new CancelEventHandler(ComparedControlValidating);
						if (value != null)
							value.Validating += new CancelEventHandler(ComparedControlValidating);
						this._comparedControl = value;
					}
				}
			}

			private void ComparedControlValidating(object sender, CancelEventArgs e)
			{
				// A change in the compared control re-validates this item's target, so the rule is
				// checked from both sides.
				if (!Enable) return;
				if (Owner == null || Owner.Owner == null) return;
				if (Target != null)
				{
					// If the new validation asks to keep focus, the compared control's Validating
					// is cancelled; |= keeps a cancel already set by another handler.
					InternalValidateContext context = Owner.Owner.InternalValidate(Target, true, false, true);
					if (context != null)
						e.Cancel |= context.NeedPreventFocus;
				}
			}

			/// <summary>
			/// Validate the value of GcDateTime.Value and the value of the compared control.
			/// </summary>
			/// <returns>Return true if value is validated - otherwise return false.</returns>
			protected override bool Validate()
			{
				// With no compared control or no value in it, the rule passes.
				if (ComparedControl == null || !ComparedControl.Value.HasValue)
					return true;

				// The settings are copied into a shared CompareValue that does the real check, so
				// both rules follow the same operator and difference logic.
				this._compareProxy.Target = Target;
				this._compareProxy.Enable = Enable;
				this._compareProxy.InvalidMessage = InvalidMessage;
				this._compareProxy.ComparedValue = ComparedControl.Value;
				return this._compareProxy.InternalValidate(Context);
			}

			/// <summary>
			/// Gets the default message if the InvalidMessage is empty.
			/// </summary>
			/// <returns>The default message for this type.</returns>
			internal override string GetDefaultInvalidMessage()
			{
				return SR.GetString("GcDateTimeValidator.CompareControl.DefaultInvalidMessage");
			}

			/// <summary>
			/// Releases the event handler attached to the compared control.
			/// </summary>
			public void Dispose()
			{
				// Unhooking the handler keeps the compared control from holding on to this item
				// after it is disposed.
				if (this._comparedControl != null)
					this._comparedControl.Validating -= new CancelEventHandler(ComparedControlValidating);
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// The datetime validator that determines whether the datetime control's value is in range.
		/// </summary>
		internal class InvalidRange : ValidateItem
		{
			DateTime _minValue = DateTime.MinValue;
			DateTime _maxValue = DateTime.MaxValue;
			bool _includeNull = true;

			/// <summary>
			/// Gets or sets the boundary of the lower limit of the valid scope.
			/// </summary>
			[SRDescription("InvalidDateTimeRange.MinValue")]
			[TypeConverter(typeof(Design.DateTimeConverter))]
			[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
			public DateTime MinValue
			{
				get
				{
					return _minValue;
				}
				set
				{
					// The lower limit may never exceed the upper one; when both must move past
					// each other, set them in the order that keeps this true at every step.
					if (value > _maxValue)
						throw new ArgumentException("Invalid value.");
					_minValue = value;
				}
			}

			/// <summary>
			/// Gets or sets the boundary of the upper limit of the valid scope.
			/// </summary>
			[SRDescription("InvalidDateTimeRange.MaxValue")]
			[TypeConverter(typeof(Design.DateTimeConverter))]
			[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
			public DateTime MaxValue
			{
				get { return _maxValue; }
				set
				{
					if (value < _minValue)
						throw new ArgumentException("Invalid value.");
					_maxValue = value;
				}
			}

			/// <summary>
			/// Gets or sets a value indicating whether null will be validated as true.
			/// </summary>
			[SRDescription("ValidateItem.NullIsValid")]
			[DefaultValue(true)]
			public bool NullIsValid
			{
				get { return _includeNull; }
				set { _includeNull = value; }
			}

			/// <summary>
			/// Validate the datetime is in the valid range.
			/// </summary>
			/// <returns></returns>
			protected override bool Validate()
			{
				CheckTarget();
				return this.Validate(this.Target.Value);
			}

			internal bool Validate(DateTime? value)
			{
				if (value == null)
					return NullIsValid && Target.InputStatus == InputStatus.Empty;
				DateTime minValue;
				DateTime maxValue;
				this.GetMinMaxRangeLimit(out minValue, out maxValue);

				// Both ends are inclusive, so a value equal to either limit passes.
				return value >= minValue && value <= maxValue;
			}

			/// <summary>
			/// Gets a value indicating whether the MaxValue property should be persisted.
			/// </summary>
			/// <returns></returns>
			internal bool ShouldSerializeMaxValue()
			{
				return !this._maxValue.Equals(DateTime.MaxValue);
			}

			/// <summary>
			/// Gets a value indicating whether the MinValue property should be persisted.
			/// </summary>
			/// <returns></returns>
			internal bool ShouldSerializeMinValue()
			{
				return !this._minValue.Equals(DateTime.MinValue);
			}

			/// <summary>
			/// Resets this property to its default value.
			/// </summary>
			internal void ResetMaxValue()
			{
				this.MaxValue = DateTime.MaxValue;
			}

			/// <summary>
			/// Resets this property to its default value.
			/// </summary>
			internal void ResetMinValue()
			{
				this.MinValue = DateTime.MinValue;
			}

			private void GetMinMaxRangeLimit(out DateTime minValue, out DateTime maxValue)
			{
				minValue = this.MinValue;
				maxValue = this.MaxValue;
			}

			/// <summary>
			/// Gets the default message if the InvalidMessage is empty.
			/// </summary>
			/// <returns>The default message for this type.</returns>
			internal override string GetDefaultInvalidMessage()
			{
				return SR.GetString("GcDateTimeValidator.InvalidRange.DefaultInvalidMessage");
			}
		}

		/// <summary>
		/// The datetime validator that determines whether the value of a  GcDateTime control is valid or not.
		/// </summary>
		internal class InvalidValue : ValidateItem
		{
			bool _includeNull = true;

			/// <summary>
			/// Gets or sets a value indicating whether null will be validated as true.
			/// </summary>
			[SRDescription("ValidateItem.NullIsValid")]
			[DefaultValue(true)]
			public bool NullIsValid
			{
				get { return _includeNull; }
				set { _includeNull = value; }
			}

			/// <summary>
			/// Validate the value of GcDateTime control is valid or not.
			/// </summary>
			/// <returns></returns>
			protected override bool Validate()
			{
				CheckTarget();
				// Any value that is present passes; an empty one passes only when NullIsValid is
				// set and the target's input status is Empty.
				if (Target.Value != null) return true;
				return Target.InputStatus == InputStatus.Empty && NullIsValid;
			}

			/// <summary>
			/// Gets the default message if the InvalidMessage is empty.
			/// </summary>
			/// <returns>The default message for this type.</returns>
			internal override string GetDefaultInvalidMessage()
			{
				return SR.GetString("GcDateTimeValidator.InvalidValue.DefaultInvalidMessage");
			}
		}
	}
	#endregion
}
