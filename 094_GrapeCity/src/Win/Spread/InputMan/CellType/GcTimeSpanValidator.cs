/*
 * Validation rules for a time-span input control, run through the generic Validator base. The
 * validator snapshots and restores the control's Text and Value around validation. Its nested
 * items check a value against a fixed time span, against another control's value, against a
 * min/max range, or only for being present. CompareControl reuses a private CompareValue instance
 * for its arithmetic, and it also re-runs validation on its own target whenever the compared
 * control validates.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// GcTimeSpan的验证器
	/// </summary>
	[ToolboxItem(true),
	SRDescription("ToolboxItemDescription.GcTimeSpanValidator"),
	ToolboxBitmap(typeof(GcTimeSpanValidator), "GcTimeSpanValidator.png")]
	internal class GcTimeSpanValidator : Validator<GcTimeSpan>
	{
		/// <summary>
		/// Shows the about box.
		/// </summary>
		public void AboutBox()
		{
			// Shows the splash form modally, so the call returns only when the dialog closes.
			SplashForm form = new SplashForm();
			form.ShowDialog();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GcTimeSpanValidator"/> class.
		/// </summary>
		public GcTimeSpanValidator()
		{
		}

		#region ValidateItems

		/// <summary>
		/// The override only delegates to the base; its purpose is to carry the Editor attribute,
		/// so the designer opens the time-span item collection editor for this member.
		/// </summary>
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcTimeSpanValidateItemCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
		public override ValidateItemCollection GetValidateItems(Control control)
		{
			return base.GetValidateItems(control);
		}

		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcTimeSpanValidateItemCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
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

		#endregion

		/// <summary>
		/// Copies both Text and Value into the context, so RestroeOldData can put the control back
		/// exactly as it was before validation.
		/// </summary>
		internal override void SaveOldData(GcTimeSpan edit, InternalValidateContext old)
		{
			if (edit == null)
			{
				throw new ArgumentNullException("edit");
			}
			old.Text = edit.Text;
			old.Value = edit.Value;
		}
		internal override void RestroeOldData(GcTimeSpan edit, InternalValidateContext old)
		{
			if (edit == null)
			{
				throw new ArgumentNullException("edit");
			}
			edit.Text = old.Text;
			// The context stores Value untyped, so it is cast back to a nullable TimeSpan here.
			edit.Value = (System.TimeSpan?)old.Value;
		}

		#region ValidateItem
		#region CompareValue
		/// <summary>
		/// Checks the target's value against ComparedValue shifted by DifferenceValue; the test is
		/// on (value − compared) against the difference, not on value itself.
		/// </summary>
		internal class CompareValue : ValidateItem
		{
			#region 引用的属性
			private TimeSpan? _comparedValue;
			private TimeSpan? _differenceValue;

			[SRDescription("GcTimeSpanValidator.CompareValue.ComparedValue"),
			TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.TimeSpanExConverter)),
			DefaultValue(null),
			RefreshProperties(RefreshProperties.All)]
			public TimeSpan? ComparedValue
			{
				get
				{
					return _comparedValue;
				}
				set
				{
					_comparedValue = value;
				}
			}

			private ComparedOperator _comparedOperator = ComparedOperator.GreaterThan;
			[SRDescription("DateTimeCompareValue.ComparedOperator"),
			DefaultValue(ComparedOperator.GreaterThan)]
			public ComparedOperator ComparedOperator
			{
				get
				{
					return _comparedOperator;
				}
				set
				{
					_comparedOperator = value;
				}
			}

			[SRDescription("DateTimeCompareValue.DifferenceValue"),
			TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.TimeSpanExConverter)),
			DefaultValue(null),
			RefreshProperties(RefreshProperties.All)]
			public TimeSpan? DifferenceValue
			{
				get
				{
					return _differenceValue;
				}
				set
				{
					_differenceValue = value;
				}
			}

			#endregion

			protected override bool Validate()
			{
				CheckTarget();
				// With no value or no ComparedValue there is nothing to compare, so the item
				// passes instead of failing.
				if (!Target.Value.HasValue || !ComparedValue.HasValue)
				{
					return true;
				}
				return Validate(Target.Value);
			}
			internal bool Validate(TimeSpan? value)
			{
				//获取比较的刻度
				TimeSpan? comparedTicks = ComparedValue != null ?
					GcDateTimeValidator.CompareValue.IngnoreMillSecond(ComparedValue) : defaultTimespan;
				// Both operands go through GcDateTimeValidator.CompareValue.IngnoreMillSecond, and
				// defaultTimespan is used when a setting is null. Example: adjusted compared
				// 08:00, difference 01:00, value 10:00 gives ticks 02:00, so GreaterThan passes
				// and Equals fails.
				TimeSpan? diffTicks = DifferenceValue != null ?
					GcDateTimeValidator.CompareValue.IngnoreMillSecond(DifferenceValue) : defaultTimespan;
				//验证
				switch (ComparedOperator)
				{
					case ComparedOperator.Equals:
						{
							TimeSpan? ticks = value - comparedTicks;
							if (ticks != diffTicks)
							{
								return false;
							}
							return true;
						}
					case ComparedOperator.GreaterThan:
						{
							TimeSpan? ticks = value - comparedTicks;
							if (ticks > diffTicks)
							{
								return true;
							}
							return false;
						}
					case ComparedOperator.GreaterThanOrEquals:
						{
							TimeSpan? ticks = value - comparedTicks;
							// These are lifted nullable comparisons: if ticks or diffTicks is
							// null, < and > yield false. The negated forms here and in
							// SmallerThanOrEquals then pass, while plain GreaterThan and
							// SmallerThan fail.
							if (!(ticks < diffTicks))
							{
								return true;
							}
							return false;
						}
					case ComparedOperator.NotEquals:
						{
							TimeSpan? ticks = value - comparedTicks;
							if (ticks != diffTicks)
							{
								return true;
							}
							return false;
						}
					case ComparedOperator.SmallerThan:
						{
							TimeSpan? ticks = value - comparedTicks;
							if (ticks < diffTicks)
							{
								return true;
							}
							return false;
						}
					case ComparedOperator.SmallerThanOrEquals:
						{
							TimeSpan? ticks = value - comparedTicks;
							if (!(ticks > diffTicks))
							{
								return true;
							}
							return false;
						}
					default:
						// Only reached for an operator value outside the six handled cases.
						throw new ArgumentException("ComparedOperator");
				}
			}

			internal override string GetDefaultInvalidMessage()
			{
				return SR.GetString("GcTimeSpanValidator.CompareValue.DefaultInvalidMessage");
			}
		}
		#endregion
		#region CompareControl
		internal class CompareControl : ValidateItem, IDisposable
		{
			#region 属性
			[SRDescription("DateTimeCompareControl.ComparedControl"),
			TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.ExcludeMeGcTimeSpan)),
			DefaultValue(null)]
			public GcTimeSpan ComparedControl
			{
				get
				{
					// A disposed control is dropped here, so callers see null and Validate treats
					// the comparison as passing.
					if (_comparedControl != null && _comparedControl.IsDisposed)
					{
						_comparedControl = null;
					}
					return _comparedControl;
				}
				set
				{
					// The handler moves from the old control to the new one, so at most one
					// control at a time triggers re-validation; assigning the same control again
					// changes nothing.
					if (value != _comparedControl)
					{
						if (_comparedControl != null)
						{
							_comparedControl.Validating -= new CancelEventHandler(ComparedControlValidating);
						}
						if (value != null)
						{
							value.Validating += new CancelEventHandler(ComparedControlValidating);
						}
						_comparedControl = value;
					}
				}
			}
			/// <summary>
			/// When the compared control validates, this item's own target is validated again
			/// through the owning validator, because changing either side can change the result.
			/// </summary>
			void ComparedControlValidating(object sender, CancelEventArgs e)
			{
				if (!Enable)
				{
					return;
				}
				if (Owner == null || Owner.Owner == null)
				{
					return;
				}
				if (Target != null)
				{
					var ctx = Owner.Owner.InternalValidate(Target, true, false, true);
					if (ctx != null)
					{
						// Uses |= so that a cancel already set by another handler is kept.
						e.Cancel |= ctx.NeedPreventFocus;
					}
				}
			}

			private GcTimeSpan _comparedControl;

			/// <summary>
			/// Holds the comparison settings; DifferenceValue and ComparedOperator are stored only
			/// in this proxy.
			/// </summary>
			CompareValue _compareProxy = new CompareValue();
			[SRDescription("DateTimeCompareControl.DifferenceValue"),
			TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.TimeSpanExConverter)),
			DefaultValue(null),
			RefreshProperties(RefreshProperties.All)]
			public TimeSpan? DifferenceValue
			{
				get
				{
					return _compareProxy.DifferenceValue;
				}
				set
				{
					_compareProxy.DifferenceValue = value;
				}
			}

			[SRDescription("DateTimeCompareControl.ComparedOperator"),
			DefaultValue(ComparedOperator.GreaterThan)]
			public ComparedOperator ComparedOperator
			{
				get
				{
					return _compareProxy.ComparedOperator;
				}
				set
				{
					_compareProxy.ComparedOperator = value;
				}
			}
			#endregion

			protected override bool Validate()
			{
				if (ComparedControl == null || !ComparedControl.Value.HasValue)
				{
					return true;
				}
				// Target, Enable and the message are copied in before every run because the proxy
				// is a separate item. The compared control's current value becomes ComparedValue.
				_compareProxy.Target = Target;
				_compareProxy.Enable = Enable;
				_compareProxy.InvalidMessage = InvalidMessage;
				_compareProxy.ComparedValue = _comparedControl.Value;
				return _compareProxy.InternalValidate(Context);
			}

			internal override string GetDefaultInvalidMessage()
			{
				return SR.GetString("GcTimeSpanValidator.CompareControl.DefaultInvalidMessage");
			}

			/// <summary>
			/// Unsubscribes from the compared control so that control no longer keeps this item
			/// alive through its Validating event.
			/// </summary>
			public void Dispose()
			{
				if (_comparedControl != null)
				{
					_comparedControl.Validating -= new CancelEventHandler(ComparedControlValidating);
				}
				GC.SuppressFinalize(this);
			}
		}
		#endregion
		#region InvalidRange

		internal class InvalidRange : ValidateItem
		{
			#region 属性

			/// <summary>
			/// Backed by _includeNull, which defaults to true.
			/// </summary>
			[SRDescription("ValidateItem.NullIsValid"),
			DefaultValue(true)]
			public bool NullIsValid
			{
				get
				{
					return _includeNull;
				}
				set
				{
					_includeNull = value;
				}
			}

			private TimeSpan _maxValue = TimeSpan.MaxValue;
			private TimeSpan _minValue = TimeSpan.MinValue;

			[SRDescription("GcTimeSpanValidator.InvalidRange.MinValue")]
			[TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.TimeSpanExConverter))]
			[RefreshProperties(RefreshProperties.All)]
			public TimeSpan MinValue
			{
				get
				{
					return _minValue;
				}
				set
				{
					// The setters keep MinValue ≤ MaxValue. To move the range past the current
					// bounds, set the side that widens it first; for example, raise MaxValue
					// before MinValue.
					if (value > _maxValue)
						throw new ArgumentException("Invalid value for MinValue.");

					_minValue = value;
				}
			}

			[SRDescription("GcTimeSpanValidator.InvalidRange.MaxValue")]
			[RefreshProperties(RefreshProperties.All)]
			[TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.TimeSpanExConverter))]
			public TimeSpan MaxValue
			{
				get
				{
					return _maxValue;
				}
				set
				{
					if (value < _minValue)
						throw new ArgumentException("Invalid value for MaxValue.");

					_maxValue = value;
				}
			}
			#endregion

			private bool _includeNull = true;

			protected override bool Validate()
			{
				CheckTarget();
				return Validate(Target.Value);
			}
			internal bool Validate(TimeSpan? value)
			{
				if (value == null)
				{
					// A null value passes only when NullIsValid is set and the control reports
					// empty input; null with non-empty input fails.
					return NullIsValid && (Target.InputStatus == InputStatus.Empty);
				}
				TimeSpan minValue;
				TimeSpan maxValue;
				GetMinMaxRangeLimit(out minValue, out maxValue);
				// Both bounds are inclusive, so a value equal to MinValue or MaxValue is valid.
				if (value >= minValue && value <= maxValue)
					return true;

				return false;
			}

			internal bool ShouldSerializeMaxValue()
			{
				// The property is serialized only when it differs from the TimeSpan extreme it
				// defaults to; the check compares string forms.
				return MaxValue.ToString() != TimeSpan.MaxValue.ToString();
			}

			internal void ResetMaxValue()
			{
				// Sets the widest possible maximum, which is at least any MinValue, so the setter
				// check cannot throw.
				this.MaxValue = TimeSpan.MaxValue;
			}

			internal bool ShouldSerializeMinValue()
			{
				return MinValue.ToString() != TimeSpan.MinValue.ToString();
			}

			internal void ResetMinValue()
			{
				this.MinValue = TimeSpan.MinValue;
			}


			/// <summary>
			/// Reads the current bounds into out parameters for Validate.
			/// </summary>
			private void GetMinMaxRangeLimit(out TimeSpan minValue, out TimeSpan maxValue)
			{
				minValue = MinValue;
				maxValue = MaxValue;
			}

			internal override string GetDefaultInvalidMessage()
			{
				return SR.GetString("GcTimeSpanValidator.InvalidRange.DefaultInvalidMessage");
			}

		}
		#endregion
		#region InvalidValue

		internal class InvalidValue : ValidateItem
		{
			private bool _includeNull = true;

			[SRDescription("ValidateItem.NullIsValid"),
			DefaultValue(true)]
			public bool NullIsValid
			{
				get
				{
					return _includeNull;
				}
				set
				{
					_includeNull = value;
				}
			}

			/// <summary>
			/// Passes whenever a value exists. Without one, it passes only for genuinely empty
			/// input with NullIsValid set, so text that yields no value fails.
			/// </summary>
			protected override bool Validate()
			{
				CheckTarget();
				if (Target.Value.HasValue)
					return true;
				return (Target.InputStatus == InputStatus.Empty) && NullIsValid;
			}
			internal override string GetDefaultInvalidMessage()
			{
				return SR.GetString("GcTimeSpanValidator.InvalidValue.DefaultInvalidMessage");
			}
		}
		#endregion
		#endregion
	}
}
