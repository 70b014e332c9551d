/*
 * Drives a date editor's drop-down, which shows either a calendar or a picker depending on
 * DropDown.DropDownType; most drop-down members branch on that setting. When the drop-down opens,
 * SyncDataBeforeShowFrame themes the chosen element, wires handlers and copies the editor's value
 * into it. When it closes, GetSyncDataWhenClosingDropDownWindow returns the chosen date, and
 * OnDropDownClosing passes it through GetSyncValue (which can blend in the editor's day and time),
 * validates it into the editor and removes the handlers. In between, the month and year view mouse
 * handlers share flags across a mouse-down and mouse-up to decide whether a release closes the
 * drop-down. The nested DateDropDownHolder hosts the frame and records the size-grip corner that
 * AdjustScrollBarLayoutForSizeGrgip uses to shrink or shift the calendar scroll bar; its frame
 * adds touch zoom and accessibility.
 */
using GrapeCity.Win.Spread.InputMan.CellType;
using GestureType = GrapeCity.Framework.GestureType;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using System;
using GrapeCity.Win.Spread.InputMan;
using GrapeCity.Win.Text;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using System.Globalization;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Framework.Spread.InputMan.CellType.Forms;
using GrapeCity.Framework.Spread.InputMan;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using static GrapeCity.Win.Spread.InputMan.CellType.DropDownPicker;
namespace GrapeCity.Win.Views
{
	/// <summary>
	/// Each drop-down hook has a Calendar path and a Picker path, so a change to one mode usually
	/// needs a matching check of the other.
	/// </summary>
	internal class DateView : InputComboView
	{
		/// <summary>
		/// Created on first read of DropDownCalendar. HasDropDownCalendar tests it without creating
		/// it. The nested frame container reads this field directly during touch zoom, so it must
		/// already exist by then.
		/// </summary>
		private DropDownCalendar _dropDownCanlendar = null;
		/// <summary>
		/// Element that receives messages forwarded by the holder in calendar mode. The
		/// QueryNotifiedTargetElement delegate refreshes it only when the calendar type differs
		/// from _cachedCalendarType.
		/// </summary>
		private CalendarUnitView _notifyView = null;
		/// <summary>
		/// Calendar type that _notifyView was last looked up for. Only LookForNotifyView sets it,
		/// and it starts null, so the first query always performs a lookup.
		/// </summary>
		private CalendarType? _cachedCalendarType = null;

		/// <summary>
		/// True only while CalendarView_ClickTodayLegend runs PerformCloseUp. During that call
		/// GetSyncValue keeps the synced date's own day instead of the editor's day.
		/// </summary>
		private bool _isTodayLegendClicked = false;
		/// <summary>
		/// Set on a left mouse-down over a selectable item; in month views, trailing days of the
		/// neighbouring months also count. The matching mouse-up reads it and clears it.
		/// </summary>
		private bool _isValidClickOnDropDown = false;
		/// <summary>
		/// Raised by ClickDate between mouse-down and mouse-up. A release outside a valid item
		/// still closes the drop-down when this is set.
		/// </summary>
		private bool _isDateClickedOnDropDown = false;
		/// <summary>
		/// Created on first read of DropDownPicker through the virtual CreateDropDownPicker; the
		/// setter can replace it.
		/// </summary>
		private DropDownPicker _dropDownPicker=null;
		/// <summary>
		/// Trailing date under the last left mouse-down in a month view, or null otherwise.
		/// MonthView_MouseUp uses it to accept a release that lands outside any day.
		/// </summary>
		private DateTime? _downAtTrailingDate = null;

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		/// <summary>
		/// Holder cast to the type that CreateDropDownDialog builds; null if Holder is of another
		/// type.
		/// </summary>
		internal DateDropDownHolder DateHolder
		{
			get
			{
				return this.Holder as DateDropDownHolder;
			}
		}
		/// <summary>
		/// Reading this property creates the calendar model as a side effect. Code that only needs
		/// to know whether it exists should use HasDropDownCalendar.
		/// </summary>
		internal DropDownCalendar DropDownCalendar
		{
			get
			{
				if (_dropDownCanlendar == null)
				{
					_dropDownCanlendar = new DropDownCalendar(this);

				}
				return _dropDownCanlendar;
			}
		}
		/// <summary>
		/// InnerEditor cast to DateEditor, which is the type CreateInnerEditor returns. Value,
		/// validation, spin and theme calls all go through it.
		/// </summary>
		internal DateEditor DateEditor
		{
			get
			{
				return this.InnerEditor as DateEditor;
			}
		}

		/// <summary>
		/// Reports whether the calendar model exists, without triggering the lazy creation in
		/// DropDownCalendar.
		/// </summary>
		internal bool HasDropDownCalendar
		{
			get
			{
				return this._dropDownCanlendar != null;
			}
		}
		/// <summary>
		/// Reports whether the picker model exists, without triggering the lazy creation in
		/// DropDownPicker.
		/// </summary>
		internal  bool HasDropDownPicker
		{
			get
			{
				return this._dropDownPicker != null;
			}
		}
		/// <summary>
		/// このプロパティは、ドロップダウン ピッカーのモデルを取得または設定します。 
		/// またこのプロパティが<see cref="DropDownPicker"/>を継承したカスタムなドロップダウン ピッカーモデル、
		/// ピッカーモデルの作成方法はこのトピックの「ドロップダウン ピッカーモデルの作成」セクションを参照してください。
		/// </summary>
		public  DropDownPicker DropDownPicker
		{
			// Lazily builds the picker through CreateDropDownPicker, so a subclass override
			// supplies the model used on first access.
			get
			{
				if (_dropDownPicker == null)
				{
					_dropDownPicker = CreateDropDownPicker();
				}
				return _dropDownPicker;
			}
			// Assigning null makes the next read build a fresh picker.
			set
			{
				_dropDownPicker = value;
			}
		}
		/// <summary>
		/// ドロップダウンモデルを取得します<see cref="DateTimeDropDown"/>.
		/// </summary>
		public new DateTimeDropDown DropDown
		{
			// Base drop-down model cast to DateTimeDropDown, which CreateDropDown produces. Its
			// DropDownType selects calendar or picker behaviour everywhere in this view.
			get
			{
				return base.DropDown as DateTimeDropDown;
			}
		}

		protected override GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control CreateInnerEditor()
		{
			return new DateEditor();
		}
		protected override GrapeCity.Win.Views.InputComboContainer.DropDownDialog CreateDropDownDialog()
		{
			return new DateDropDownHolder(this);
		}
		/// <summary>
		/// Builds the element shown inside the drop-down. In calendar mode, when the container is
		/// an EditBase, the calendar view's display-length calculation is delegated to it. In
		/// picker mode, the picker's view tree is built first so that its Border can be returned.
		/// </summary>
		protected override GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement CreateDropDownElement()
		{
			if (this.DropDown.DropDownType == DateDropDownType.Calendar)
			{
				CalendarView calendarView = this.DropDownCalendar.CreateCalendarView();
				EditBase editBase = this.Container as EditBase;
				if (editBase != null)
				{
					calendarView.CalculateDisplayLengthDelegate = new CalendarView.GetDropDownDisplayLength(editBase.GetDropDownDisplayLength);
				}
				return calendarView;
				
			}
			else
			{
				DropDownPicker.CreateRootViewAndIntializeChildViews();
				return DropDownPicker.Border;
			}
		}
		/// <summary>
		/// ドロップダウンピッカーを作成します
		/// </summary>
		protected virtual DropDownPicker CreateDropDownPicker()
		{
			// Default picker model, bound to this view.
			return new DateTimeDropDownPicker(this);
		}
		internal override DropDown CreateDropDown()
		{
			return new DateTimeDropDown();
		}
		/// <summary>
		/// Value handed to the closing logic as DropDownClosingEventArgs.Value. Calendar mode
		/// returns the nullable SelectedDate; picker mode returns the picker's DateTime.
		/// </summary>
		protected override object GetSyncDataWhenClosingDropDownWindow()
		{
			if (this.DropDown.DropDownType == DateDropDownType.Calendar)
			{
				return this.DropDownCalendar.SelectedDate;
			}
			else
			{
				return this.DropDownPicker.DateTime;
			}
		}
		/// <summary>
		/// Runs before the drop-down frame is shown. The order is: base work, per-mode theme and
		/// font, handler wiring, disabling the field drop-down assistant (OnDropDownClosing
		/// re-enables it), then either copying the editor value in or resetting the picker.
		/// </summary>
		protected override void SyncDataBeforeShowFrame(bool needSyncData)
		{
			base.SyncDataBeforeShowFrame(needSyncData);
			if (this.DropDown.DropDownType == DateDropDownType.Calendar)
			{
		
				CalendarView calendarView = this.DropDownCalendar.GetCalendarView();
				// ActiveFlat and Professional editor themes are replaced by a SystemUITheme for
				// the calendar; any other theme is shared with the editor.
				if (this.DateEditor.UITheme is ActiveFlatUITheme || this.DateEditor.UITheme is ProfessionalUITheme)
				{
					calendarView.UITheme = new SystemUITheme();
				}
				else
				{
					calendarView.UITheme = this.DateEditor.UITheme;
				}
				// The calendar view takes its font from the calendar model, not from this view.
				calendarView.Data.Font = this.DropDownCalendar.Font;
			}

			if (this.DropDown.DropDownType == DateDropDownType.Picker)
			{
				GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control rootView = this.DropDownPicker.GetRootView();
				// The picker root inherits this view's font unless the picker's own font has been
				// set, which is what ShouldSerializeFont reports.
				if (this.HasDropDownPicker && !this.DropDownPicker.ShouldSerializeFont())
				{
					rootView.Font = this.Font;
				}
				this.DropDownPicker.UpdateUIThemeBasedFlatStyle(this.DropDownPicker.FlatStyle);
			}
			// Handlers are attached on every opening because UnWireRelatedEventsForDropDownClosing
			// detaches them on every close.
			this.WireRelatedEventsForDropDownOpening();
			this.DateEditor.FieldDropDownAssistant.Enable = false;
			if (needSyncData)
			{
				this.SyncDataForDropDownOpening();
			}
			else
			{
				this.UnSyncDataForDropDownOpening();
			}
		}
		private void WireRelatedEventsForDropDownOpening()
		{
			// The holder calls this delegate to decide which element receives forwarded keyboard
			// and wheel messages.
			this.DateHolder.QueryNotifiedTargetElement = delegate(DispatchingElementMessage m)
			{
				CalendarType? flag = this._cachedCalendarType;
				CalendarType? right = this.DropDownCalendar.CalendarType;
				// This is nullable inequality spelled out: it is true when the values differ or
				// only one is null. For example, cached null and current MonthDay gives a lookup.
				if (!(flag.GetValueOrDefault() == right.GetValueOrDefault() && flag != null == (right != null)))
				{
					CalendarUnitView calendarUnitView = this.LookForNotifyView();
					this._notifyView = calendarUnitView;
				}

				// In picker mode the picker's Border receives messages, whatever _notifyView
				// holds.
				if (this.DropDown.DropDownType == DateDropDownType.Picker)
				{
					return this.DropDownPicker.Border;
				}
				else
				{
					return this._notifyView;
				}
			};
			// Picker mode needs only the delegate above. The frame, calendar-model and
			// calendar-view handlers below apply to calendar mode only.
			if (this.DropDown.DropDownType != DateDropDownType.Calendar)
			{
				return;
			}

			this.DateHolder.UpdateFrame += new EventHandler(this.Holder_UpdateFrame);
			this.DateHolder.GetFrameCursor += new DateView.DateDropDownHolder.GetFrameCursorDelegate(this.DateHolder_GetFrameCursor);
			DropDownCalendar dropDownCalendar = this.DropDownCalendar;
			dropDownCalendar.CalendarTypeChanging += new EventHandler(this.DropDownCalendar_CalendarTypeChanging);
			dropDownCalendar.CalendarTypeChanged += new EventHandler(this.DropDownCalendar_CalendarTypeChanged);
			dropDownCalendar.CalendarDimensionsChanging += new EventHandler(this.DropDownCalendar_CalendarDimensionsChanging);
			dropDownCalendar.CalendarDimensionsChanged += new EventHandler(this.DropDownCalendar_CalendarDimensionsChanged);
			this.WireCalendarViewEvents();
		}
		/// <summary>
		/// Detaches calendar handlers even after a picker session; removing a delegate that was
		/// never added leaves the event unchanged. This reads DropDownCalendar, so it creates the
		/// calendar model if none existed.
		/// </summary>
		private void UnWireRelatedEventsForDropDownClosing()
		{
			this.DateHolder.QueryNotifiedTargetElement = null;
			this.DateHolder.UpdateFrame -= new EventHandler(this.Holder_UpdateFrame);
			this.DateHolder.GetFrameCursor -= new DateView.DateDropDownHolder.GetFrameCursorDelegate(this.DateHolder_GetFrameCursor);
			DropDownCalendar dropDownCalendar = this.DropDownCalendar;
			dropDownCalendar.CalendarTypeChanging -= new EventHandler(this.DropDownCalendar_CalendarTypeChanging);
			dropDownCalendar.CalendarTypeChanged -= new EventHandler(this.DropDownCalendar_CalendarTypeChanged);
			dropDownCalendar.CalendarDimensionsChanging -= new EventHandler(this.DropDownCalendar_CalendarDimensionsChanging);
			dropDownCalendar.CalendarDimensionsChanged -= new EventHandler(this.DropDownCalendar_CalendarDimensionsChanged);
			// View-level handlers are detached only when a calendar view exists.
			if (dropDownCalendar.GetCalendarView() != null)
			{
				this.UnWireCalendarViewEvents();
			}
		}
		/// <summary>
		/// With no editor value, the calendar focuses today (adjusted by its min/max rule) and
		/// clears its selection, while the picker shows the current time. With a value, the picker
		/// gets it unchanged, and the calendar focuses and selects its date part after the same
		/// min/max adjustment.
		/// </summary>
		private void SyncDataForDropDownOpening()
		{
			DateTime? dateTime = this.DateEditor.Value;
			
			if (dateTime == null)
			{
				if (this.DropDown.DropDownType == DateDropDownType.Calendar)
				{
					dateTime = DateTime.Today;
					this.DropDownCalendar.AdustDateAccordingToMinAndMaxDate(ref dateTime);
					this.DropDownCalendar.FocusDate =new DateTime?(dateTime.Value.Date);
					// Any exception from the SelectedDate setter is discarded. The focus date set
					// just before stays in effect and the opening continues.
					try
					{
						this.DropDownCalendar.SelectedDate = default(DateTime?); ;
					}
					catch
					{
						
					}
				}
				if (this.DropDown.DropDownType == DateDropDownType.Picker)
				{
					dateTime = DateTime.Now.ToLocalTime();
					this.DropDownPicker.DateTime = dateTime.Value;
				}
			}
			else
			{
				if (this.DropDown.DropDownType == DateDropDownType.Picker)
				{
					this.DropDownPicker.DateTime = dateTime.Value;
				}
				else
				{
					// The ref value is adjusted by the calendar's min/max rule before use, and
					// only its date part reaches the calendar, so the time of day is dropped here.
					this.DropDownCalendar.AdustDateAccordingToMinAndMaxDate(ref dateTime);
					this.DropDownCalendar.FocusDate = new DateTime?(dateTime.Value.Date);
					// As above, a rejected selection is ignored so that opening is not
					// interrupted.
					try
					{
						this.DropDownCalendar.SelectedDate = new DateTime?(dateTime.Value.Date);
					}
					catch
					{
						
					}
				}
			}
		}
		/// <summary>
		/// When no sync is requested, only the picker is reset, to the current time; the calendar
		/// keeps whatever state it had.
		/// </summary>
		private void UnSyncDataForDropDownOpening()
		{
			if (this.DropDown.DropDownType == DateDropDownType.Picker)
			{
				this.DropDownPicker.DateTime= DateTime.Now.ToLocalTime();
			}
		}
		/// <summary>
		/// The calendar's child views are rewired after a dimensions change, and the holder is
		/// resized to the calendar's new preferred size. The cast assumes calendar mode, which is
		/// the only mode where this handler is attached.
		/// </summary>
		private void DropDownCalendar_CalendarDimensionsChanged(object sender, EventArgs e)
		{
			this.WireCalendarChildViewEvents();
			CalendarView calendarView = this.DroppedDownElement as CalendarView;
			this.Holder.Size = calendarView.Data.PreferredSize;
		}
		/// <summary>
		/// Detaches handlers from the current child views before the dimensions change, so that the
		/// Changed handler can attach to the resulting children.
		/// </summary>
		private void DropDownCalendar_CalendarDimensionsChanging(object sender, EventArgs e)
		{
			this.UnWireCalendarChildViewEvents();
		}
		private void DropDownCalendar_CalendarTypeChanged(object sender, EventArgs e)
		{
			// Switching between month and year views changes the children, so the handlers are
			// attached to the current ones.
			this.WireCalendarChildViewEvents();
		}
		private void DropDownCalendar_CalendarTypeChanging(object sender, EventArgs e)
		{
		}
		/// <summary>
		/// The calendar and picker branches perform identical steps. A non-null synced value is
		/// validated, then stored on success or passed to UpdateValueWhenValidatedFailed on
		/// failure, with Flag12 raised only around that work. A null synced value leaves the editor
		/// untouched. The assistant re-enable and the unwiring at the end run on every close,
		/// synced or not.
		/// </summary>
		protected override void OnDropDownClosing(DropDownClosingEventArgs e)
		{
			base.OnDropDownClosing(e);
			if (e.SyncData && !this.DateEditor.ReadOnly)
			{
				if (this.DropDown.DropDownType == DateDropDownType.Calendar)
				{
					// Editor value captured before the sync, so that it can be revalidated if the
					// drop-down value is not a DateTime.
					DateTime? value = this.DateEditor.Value;

					try
					{
						DateTime? syncValue = this.GetSyncValue(e.Value);
						if (syncValue != null)
						{
							this.DateEditor.Attributes[GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag12] = true;
							var result = this.DateEditor.ValidateValue(syncValue, false);
							if (result == OperationResult.Success)
							{
								this.DateEditor.Value = syncValue;
							}
							else 
							{
								this.DateEditor.UpdateValueWhenValidatedFailed(syncValue, false);
							}
							this.DateEditor.Attributes[GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag12] = false;
						}
					}
					catch (InvalidCastException)
					{
						var result = this.DateEditor.ValidateValue(value, false);
						if (result == OperationResult.Success)
						{
							this.DateEditor.Value = value;
						}
						else
						{
							this.DateEditor.UpdateValueWhenValidatedFailed(value, false);
						}
					}
				}
				else if(this.DropDown.DropDownType == DateDropDownType.Picker)
				{
					// Same flow as the calendar branch above.
					DateTime? value = this.DateEditor.Value;
					try
					{
						DateTime? syncValue = this.GetSyncValue(e.Value);
						if (syncValue != null)
						{
							this.DateEditor.Attributes[GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag12] = true;
							var result = this.DateEditor.ValidateValue(syncValue, false);
							if (result == OperationResult.Success)
							{
								this.DateEditor.Value = syncValue;
							}
							else
							{
								this.DateEditor.UpdateValueWhenValidatedFailed(syncValue, false);
							}
							this.DateEditor.Attributes[GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag12] = false;
						}
					}
					catch (InvalidCastException)
					{
						var result = this.DateEditor.ValidateValue(value, false);
						if (result== OperationResult.Success)
						{
							this.DateEditor.Value = value;
						}
						else
						{
							this.DateEditor.UpdateValueWhenValidatedFailed(value, false);
						}
					}
				}
			}
			this.DateEditor.FieldDropDownAssistant.Enable = true;
			this.UnWireRelatedEventsForDropDownClosing();
		}
		/// <summary>
		/// Returns null for null input, and throws InvalidCastException for any other non-DateTime
		/// input. When the editor has a value: MonthDay keeps the picked date with the editor's
		/// hour, minute and second. Other calendar types keep the picked year and month with the
		/// editor's day, clamped to the month length, plus the editor's time. The picker returns
		/// its value unchanged. All remaining paths stamp the editor's current DateTimeKind.
		/// </summary>
		private DateTime? GetSyncValue(object originalSyncValue)
		{
			DateTime? dateTime = originalSyncValue as DateTime?;
			if (originalSyncValue != null && dateTime == null)
			{
				throw new InvalidCastException();
			}
			if (dateTime != null)
			{
				if (this.DateEditor.Value != null)
				{
					if (this.DropDown.DropDownType == DateDropDownType.Calendar)
					{
						if (this.DropDownCalendar.CalendarType == CalendarType.MonthDay)
						{
							dateTime = new DateTime?(new DateTime(dateTime.Value.Year, dateTime.Value.Month, dateTime.Value.Day, this.DateEditor.Value.Value.Hour, this.DateEditor.Value.Value.Minute, this.DateEditor.Value.Value.Second));
						}
						else
						{
							// Clicking the today legend keeps the synced value's own day;
							// otherwise the day comes from the editor.
							int day = this._isTodayLegendClicked ? dateTime.Value.Day : (int)this.DateEditor.Value.Value.Day;
							int daysInMonth = DateTime.DaysInMonth(dateTime.Value.Year, dateTime.Value.Month);
							// Example: the editor's day is 31 and February of a non-leap year is
							// picked, so DaysInMonth is 28 and the day becomes 28.
							if (day > daysInMonth) day = daysInMonth;

							dateTime = new DateTime?(new DateTime(dateTime.Value.Year, dateTime.Value.Month, day, this.DateEditor.Value.Value.Hour, this.DateEditor.Value.Value.Minute, this.DateEditor.Value.Value.Second));
						}
					}
					// A picker value merged with an existing editor value skips the kind stamping
					// below.
					if (this.DropDown.DropDownType == DateDropDownType.Picker)
					{
						return dateTime;
					}
				}
				// SpecifyKind only relabels the kind; the clock values are not converted.
				return new DateTime?(DateTime.SpecifyKind(dateTime.Value, this.DateEditor.DateTimeEntitySet.CurrentValueKind));
			}
			return dateTime;
		}
		/// <summary>
		/// The holder uses this as its frame cursor source, through GetFrameCursor.
		/// </summary>
		private Cursor DateHolder_GetFrameCursor()
		{
			return this.DropDownCalendar.Cursor;
		}
		/// <summary>
		/// Finds the first MonthView child for MonthDay or the first YearView child for YearMonth,
		/// and records that type as cached. For any other type the result is null and the cache is
		/// left as it was, so the next query looks up again.
		/// </summary>
		private CalendarUnitView LookForNotifyView()
		{
			CalendarView calendarView = this.DropDownCalendar.GetCalendarView();
			CalendarUnitView result = null;
			CalendarType calendarType = this.DropDownCalendar.CalendarType;
			switch (calendarType)
			{
				case CalendarType.MonthDay:
					for (int i = 0; i < calendarView.Children.Count; i++)
					{
						if ((calendarView.Children[i] )is MonthView)
						{
							result = (calendarView.Children[i] as MonthView);
							break;
						}
					}
					this._cachedCalendarType = new CalendarType?(CalendarType.MonthDay);
					break;
				case CalendarType.YearMonth:
					for (int j = 0; j < calendarView.Children.Count; j++)
					{
						if ((calendarView.Children[j])  is YearView)
						{
							result = (calendarView.Children[j] as YearView);
							break;
						}
					}
					this._cachedCalendarType = new CalendarType?(CalendarType.YearMonth);
					break;
			}
			return result;
		}
		/// <summary>
		/// Size requested for the drop-down, taken from whichever model the current mode uses.
		/// </summary>
		protected override Size GetDropDownPreferredSize()
		{

			if (this.DropDown.DropDownType == DateDropDownType.Calendar)
			{
				return this.DropDownCalendar.PreferredSize;
			} else
			{
				return this.DropDownPicker.PreferredSize;
			}
		}
		/// <summary>
		/// The scroll bar is adjusted before the base handles the new holder size.
		/// </summary>
		protected override void ProcessHolderSizeChanged()
		{
			this.AdjustScrollBarLayoutForSizeGrgip();
			base.ProcessHolderSizeChanged();
		}
		/// <summary>
		/// AllowResize and DateDropDownType are handled here before the base sees every property
		/// change.
		/// </summary>
		protected override void DropDownDataPack_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "AllowResize")
			{
				// When resizing is allowed the grip adjustment is applied; otherwise the calendar
				// view, if present, is laid out again.
				if (this.DropDown.AllowResize && this.DropDownCalendar.GetCalendarView() != null)
				{
					this.AdjustScrollBarLayoutForSizeGrgip();
				}
				else
				{
					CalendarView calendarView = this.DropDownCalendar.GetCalendarView();
					if (calendarView != null)
					{
						calendarView.PerformLayout();
					}
				}
			}
			if (e.PropertyName == "DateDropDownType")
			{
				if (this.DropDown.DropDownType == DateDropDownType.Calendar)
				{
					// Switching the mode swaps the element shown in the drop-down for the other
					// model's root.
					this.ReplaceDropDownElement(this.DropDownCalendar.CalendarView);
				}
				else
				{
					this.ReplaceDropDownElement(this.DropDownPicker.Border);
				}
			}
			base.DropDownDataPack_PropertyChanged(sender, e);
		}
		protected override void SpinButtonDefaultBehavior_SpinDown(object sender, EventArgs e)
		{
			// The editor spins only when spinning is allowed; the base handler runs either way.
			if (this.DateEditor.Spin.AllowSpin)
			{
				this.DateEditor.DoSpinDown();
			}
			base.SpinButtonDefaultBehavior_SpinDown(sender, e);
		}
		protected override void SpinButtonDefaultBehavior_SpinUp(object sender, EventArgs e)
		{
			if (this.DateEditor.Spin.AllowSpin)
			{
				this.DateEditor.DoSpinUp();
			}
			base.SpinButtonDefaultBehavior_SpinUp(sender, e);
		}

		/// <summary>
		/// While dropped, the wheel goes to the holder as a wheel message in calendar mode, or
		/// scrolls the picker. Returning true marks the wheel as consumed in both modes.
		/// </summary>
		protected override bool ProcessMouseWheelWhenDropped(MouseEventArgs e)
		{
			if (DropDown.DropDownType == DateDropDownType.Calendar)
			{
				this.DateHolder.Notify(MouseDevice.MouseWheelMessage, e, true);
			}
			else
			{
				this.DropDownPicker.Scroll(e);
			}

			return true;
		}
		/// <summary>
		/// While dropped and unhandled, every key is forwarded to the holder first. Enter then
		/// closes with sync. Every other key except Tab is marked handled, so Tab alone keeps its
		/// normal processing.
		/// </summary>
		protected override void OnPreviewKeyDown(KeyEventArgs e, ElementMessageContext context)
		{
			base.OnPreviewKeyDown(e, context);
			if (base.IsDropped && !context.Handled)
			{
				Keys keyData = e.KeyData;
				this.DateHolder.Notify(KeyboardDevice.KeyDownMessage, e, true);
				if ((keyData & Keys.KeyCode) == Keys.Return)
				{
					base.PerformCloseUp(true);
					context.Handled = true;
				}
				else if ((keyData & Keys.KeyCode) != Keys.Tab)
				{
					context.Handled = true;
				}
			}
		}
		/// <summary>
		/// Key presses are marked handled while dropped before the base sees them.
		/// </summary>
		protected override void OnPreviewKeyPress(KeyPressEventArgs e, ElementMessageContext context)
		{
			if (base.IsDropped && !context.Handled)
			{
				context.Handled = true;
			}
			base.OnPreviewKeyPress(e, context);
		}
		/// <summary>
		/// Treats a missing frame, a base non-client hit, no element, or a border, scroll bar,
		/// gripper, arrow or symbol button as non-client. Otherwise a CalendarView parent decides
		/// through InternalIsInNonClient, and any other element counts as client.
		/// </summary>
		public override bool NonclientHitTestInDropDown(FrameElementContainer frame, Point point)
		{
			if (frame == null)
			{
				return true;
			}
			bool flag = base.NonclientHitTestInDropDown(frame, point);
			if (flag)
			{
				return true;
			}
			flag = this.IsNoneClientTypes(GrapeCity.Framework.Spread.InputMan.CellType.Views.Visual.HitTest(frame, point));
			if (flag)
			{
				return true;
			}
			CalendarView widget = null;
			IElement iElement = GrapeCity.Framework.Spread.InputMan.CellType.Views.Visual.HitTest(frame, point);
			if (iElement != null)
			{
				widget = (iElement.Parent as CalendarView);
			}
			return widget != null && widget.InternalIsInNonClient(point);
		}
		/// <summary>
		/// Element types that count as non-client when hit in the drop-down; null also counts.
		/// </summary>
		private bool IsNoneClientTypes(IElement hitElement)
		{
            return hitElement == null || hitElement is ControlBorder || hitElement is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBar || hitElement is ScrollBarGripper || hitElement is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBar.ArrowButton || hitElement is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.SymbolButton;
        }
		/// <summary>
		/// Adjustment is needed only when resizing is allowed and the navigator is neither None nor
		/// Outlook.
		/// </summary>
		private bool NeedAdjustScrollBarLayout()
		{
			bool result = true;
			if (this.DropDown.AllowResize)
			{
				CalendarNavigators showNavigator = this.DropDownCalendar.ShowNavigator;
				if (showNavigator == CalendarNavigators.None || showNavigator == CalendarNavigators.Outlook)
				{
					result = false;
				}
				else
				{
					result = true;
				}
			}
			else
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Reads the calendar scroll bar's bounds, lets the handler for the current grip corner
		/// shrink or shift them according to the navigator side, and writes them back. Border grips
		/// and None leave the bounds as read.
		/// </summary>
		private void AdjustScrollBarLayoutForSizeGrgip()
		{
			if (!this.NeedAdjustScrollBarLayout())
			{
				return;
			}
			CalendarView calendarView = this.DropDownCalendar.GetCalendarView();
			CalendarScrollBarView scrollBar = calendarView.ScrollBar;
			Point location = scrollBar.Location;
			Size size = scrollBar.Size;
			int num = location.X;
			int num2 = location.Y;
			int num3 = size.Width;
			int num4 = size.Height;
			GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode sizeGripMode = this.DateHolder.GetSizeGripMode();
			NavigatorOrientation navigatorOrientation = calendarView.Data.NavigatorOrientation;
			switch (sizeGripMode)
			{
				case GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode.BottomRightConer:
					this.ProcessBottomRightConerAdjust(navigatorOrientation, ref num3, ref num4);
					break;
				case GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode.BottomLeftConer:
					this.ProcessBottomLeftConerAdjust(navigatorOrientation, ref num, ref num3, ref num4);
					break;
				case GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode.TopLeftCorner:
					this.ProcessTopLeftConerAdjust(navigatorOrientation, ref num, ref num2, ref num3, ref num4);
					break;
				case GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode.TopRightConer:
					this.ProcessTopRightConerAdjust(navigatorOrientation, ref num2, ref num3, ref num4);
					break;
				case GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode.None:
				case GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode.LeftBorder:
				case GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode.RightBorder:
				case GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode.TopBorder:
				case GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode.BottomBorder:
					break;
			}
			location = new Point(num, num2);
			size = new Size(num3, num4);
			scrollBar.Location = location;
			scrollBar.Size = size;
		}
		/// <summary>
		/// With the navigator on the right, the bar moves down and loses one horizontal scroll-bar
		/// height at its top. With the navigator on top, it loses one vertical scroll-bar width at
		/// its right end. Negative sizes clamp to zero.
		/// </summary>
		private void ProcessTopRightConerAdjust(NavigatorOrientation navigatorOrientation, ref int y, ref int width, ref int height)
		{
			switch (navigatorOrientation)
			{
				case NavigatorOrientation.Right:
					y += this.DisplayHorizontalScrollBarHeight;
					height -= this.DisplayHorizontalScrollBarHeight;
					if (height < 0)
					{
						height = 0;
					}
					break;
				case NavigatorOrientation.Top:
					width -= this.DisplayVerticalScrollBarWidth;
					if (width < 0)
					{
						width = 0;
						return;
					}
					break;
				case NavigatorOrientation.Left:
				case NavigatorOrientation.Bottom:
					break;
				default:
					return;
			}
		}
		/// <summary>
		/// With the navigator on top, the bar shifts right and narrows by one vertical scroll-bar
		/// width. With the navigator on the left, it shifts down and shortens by one horizontal
		/// scroll-bar height. Either size clamps at zero.
		/// </summary>
		private void ProcessTopLeftConerAdjust(NavigatorOrientation navigatorOrientation, ref int x, ref int y, ref int width, ref int height)
		{
			switch (navigatorOrientation)
			{
				case NavigatorOrientation.Top:
					x += this.DisplayVerticalScrollBarWidth;
					width -= this.DisplayVerticalScrollBarWidth;
					if (width < 0)
					{
						width = 0;
						return;
					}
					break;
				case NavigatorOrientation.Left:
					y += this.DisplayHorizontalScrollBarHeight;
					height -= this.DisplayHorizontalScrollBarHeight;
					if (height < 0)
					{
						height = 0;
					}
					break;
				case NavigatorOrientation.Right:
				case NavigatorOrientation.Bottom:
					break;
				default:
					return;
			}
		}
		/// <summary>
		/// With the navigator on the left, the bar shortens at its bottom. With the navigator at
		/// the bottom, it shifts right and narrows, leaving the bottom-left corner free.
		/// </summary>
		private void ProcessBottomLeftConerAdjust(NavigatorOrientation navigatorOrientation, ref int x, ref int width, ref int height)
		{
			switch (navigatorOrientation)
			{
				case NavigatorOrientation.Left:
					height -= this.DisplayHorizontalScrollBarHeight;
					if (height < 0)
					{
						height = 0;
					}
					break;
				case NavigatorOrientation.Top:
				case NavigatorOrientation.Right:
					break;
				case NavigatorOrientation.Bottom:
					x += this.DisplayVerticalScrollBarWidth;
					width -= this.DisplayVerticalScrollBarWidth;
					if (width < 0)
					{
						width = 0;
						return;
					}
					break;
				default:
					return;
			}
		}
		/// <summary>
		/// Example: the navigator is on the right, the bar is 120 high and the horizontal
		/// scroll-bar height is 17, so the height becomes 103 and the bottom-right corner is left
		/// free. A bottom navigator narrows the bar instead.
		/// </summary>
		private void ProcessBottomRightConerAdjust(NavigatorOrientation navigatorOrientation, ref int width, ref int height)
		{
			switch (navigatorOrientation)
			{
				case NavigatorOrientation.Left:
				case NavigatorOrientation.Top:
					break;
				case NavigatorOrientation.Right:
					height -= this.DisplayHorizontalScrollBarHeight;
					if (height < 0)
					{
						height = 0;
					}
					break;
				case NavigatorOrientation.Bottom:
					width -= this.DisplayVerticalScrollBarWidth;
					if (width < 0)
					{
						width = 0;
						return;
					}
					break;
				default:
					return;
			}
		}
		/// <summary>
		/// Attaches view-level handlers, then handlers on each month or year child.
		/// </summary>
		private void WireCalendarViewEvents()
		{
			CalendarView calendarView = this.DropDownCalendar.GetCalendarView();
			calendarView.ScrollBarLayoutComplete += new EventHandler(this.CalendarView_ScrollBarLayoutComplete);
			calendarView.ClickTodayLegend += new EventHandler(this.CalendarView_ClickTodayLegend);
			calendarView.NavTipSettingCapture += new EventHandler<CalendarUnitView.NavigateTip.SettingCaptureEventArgs>(this.CalendarView_NavTipSettingCapture);
			this.WireCalendarChildViewEvents();
		}
		private void UnWireCalendarViewEvents()
		{
			CalendarView calendarView = this.DropDownCalendar.GetCalendarView();
			calendarView.ScrollBarLayoutComplete -= new EventHandler(this.CalendarView_ScrollBarLayoutComplete);
			calendarView.ClickTodayLegend -= new EventHandler(this.CalendarView_ClickTodayLegend);
			calendarView.NavTipSettingCapture -= new EventHandler<CalendarUnitView.NavigateTip.SettingCaptureEventArgs>(this.CalendarView_NavTipSettingCapture);
			this.UnWireCalendarChildViewEvents();
		}
		/// <summary>
		/// The child count is read once, so children added while the loop runs are not covered.
		/// Only MonthView and YearView children get handlers.
		/// </summary>
		private void WireCalendarChildViewEvents()
		{
			CalendarView calendarView = this.DropDownCalendar.GetCalendarView();
			IElementCollection children = calendarView.Children;
			int count = children.Count;
			IElement element = null;
			for (int i = 0; i < count; i++)
			{
				element = children[i];
				if (element is MonthView)
				{
					MonthView monthView = element as MonthView;
					monthView.MouseUp += new MouseEventHandler(this.MonthView_MouseUp);
					monthView.MouseDown += new MouseEventHandler(this.MonthView_MouseDown);
					monthView.ClickDate += new ClickDateEventHandler(this.MonthView_ClickDate);
				}
				else if (element is YearView)
				{
					YearView yearView = element as YearView;
					yearView.MouseUp += new MouseEventHandler(this.YearView_MouseUp);
					yearView.MouseDown += new MouseEventHandler(this.YearView_MouseDown);
					yearView.ClickDate += new ClickDateEventHandler(this.YearView_ClickDate);
				}
			}
		}
		private void UnWireCalendarChildViewEvents()
		{
			CalendarView calendarView = this.DropDownCalendar.GetCalendarView();
			IElementCollection children = calendarView.Children;
			int count = children.Count;
			IElement element = null;
			for (int i = 0; i < count; i++)
			{
				element = children[i];
				if (element is MonthView)
				{
					MonthView monthView = element as MonthView;
					monthView.MouseUp -= new MouseEventHandler(this.MonthView_MouseUp);
					monthView.MouseDown -= new MouseEventHandler(this.MonthView_MouseDown);
					monthView.ClickDate -= new ClickDateEventHandler(this.MonthView_ClickDate);
				}
				else if (element is YearView)
				{
					YearView yearView = element as YearView;
					yearView.MouseUp -= new MouseEventHandler(this.YearView_MouseUp);
					yearView.MouseDown -= new MouseEventHandler(this.YearView_MouseDown);
					yearView.ClickDate -= new ClickDateEventHandler(this.YearView_ClickDate);
				}
			}
		}
		private void YearView_ClickDate(object sender, ClickDateEventArgs e)
		{
			// Consumed by YearView_MouseUp, where it keeps a release valid even when the pointer
			// ends outside a selectable item.
			this._isDateClickedOnDropDown = true;
		}

		private void MonthView_ClickDate(object sender, ClickDateEventArgs e)
		{
			this._isDateClickedOnDropDown = true;
		}

		/// <summary>
		/// Records whether a left press started on a valid year-view item.
		/// </summary>
		private void YearView_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			YearView calendarUnitView = sender as YearView;
			if (calendarUnitView != null)
			{
				var itemType = calendarUnitView.Data.GetItemType(calendarUnitView.GetDateItemIndex(new Point(e.X, e.Y)));
				this._isValidClickOnDropDown = (itemType == DateItemType.ValidDateItem);
			}
		}

		/// <summary>
		/// A press on a valid day or on a previous- or next-month trailing day counts as valid;
		/// only a trailing press records its date.
		/// </summary>
		private void MonthView_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			MonthView monthView = sender as MonthView;
			if (monthView != null)
			{
				DateTime? trailingDate;
				MonthDayType dayType;
				monthView.PointInView(new Point(e.X, e.Y), out trailingDate, out dayType);
				this._isValidClickOnDropDown = (dayType == MonthDayType.ValidDay || dayType == MonthDayType.PreTrail || dayType == MonthDayType.PostTrail);
				this._downAtTrailingDate = null;
				if (dayType == MonthDayType.PostTrail || dayType == MonthDayType.PreTrail)
				{
					this._downAtTrailingDate = trailingDate;
				}
			}
		}

		/// <summary>
		/// While the navigate tip holds capture, the holder stops applying its default capture
		/// handling. Turning it back on re-grabs frame capture.
		/// </summary>
		private void CalendarView_NavTipSettingCapture(object sender, CalendarUnitView.NavigateTip.SettingCaptureEventArgs e)
		{
			this.DateHolder.UseDefaultCapturePolicy = !e.Capture;
		}
		/// <summary>
		/// In a multi-unit calendar, where dimensions are not 1x1, the release point is hit-tested
		/// in container coordinates, because the release can land on a different unit than the one
		/// raising the event. An invalid item keeps the press valid only if ClickDate fired. A
		/// valid result closes with sync; in every path that does not return early, both flags are
		/// then cleared.
		/// </summary>
		private void YearView_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			YearView calendarUnitView = sender as YearView;
			if (calendarUnitView != null)
			{
				CalendarView calendarView = calendarUnitView.Parent;
				bool flag = calendarView != null && calendarView.Data != null && calendarView.Data.CalendarDimensions != new Size(1, 1);
				Point point = Point.Empty;
				if (flag)
				{
					point = calendarUnitView.PointVisualToContainer(e.Location);
					calendarUnitView = ((this.Holder as DateDropDownHolder).HitTest(point) as YearView);
				}
				if (calendarUnitView != null)
				{
					DateItemType dateItemType;
					if (flag)
					{
						dateItemType = calendarUnitView.Data.GetItemType(calendarUnitView.GetDateItemIndex(calendarUnitView.PointContainerToVisual(point)));
					}
					else
					{
						dateItemType = calendarUnitView.Data.GetItemType(calendarUnitView.GetDateItemIndex(new Point(e.X, e.Y)));
					}
					if (dateItemType != DateItemType.ValidDateItem)
					{
						// Example: a press on a valid item followed by a release on a header gives
						// true only if ClickDate fired in between.
						this._isValidClickOnDropDown &= this._isDateClickedOnDropDown;
					}
					if (!this._isValidClickOnDropDown)
					{
						this._isDateClickedOnDropDown = false;//label the upevent isn't drop down click
						return;
					}
					base.PerformCloseUp(true);
				}
			}
			this._isValidClickOnDropDown = false;//clear mouse down & up condition
			this._isDateClickedOnDropDown = false;//clear mouse down & up condition
		}
		/// <summary>
		/// Same flow as YearView_MouseUp. In addition, a release outside every day still closes
		/// when the press was on a trailing date.
		/// </summary>
		private void MonthView_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			DateTime? trailingDate;
			MonthView monthView = sender as MonthView;
            if (monthView != null)
			{
				CalendarView calendarView = monthView.Parent;
				bool flag = calendarView != null && calendarView.Data != null && calendarView.Data.CalendarDimensions != new Size(1, 1);
				Point point = Point.Empty;
				if (flag)
				{
					point = monthView.PointVisualToContainer(e.Location);
					monthView = ((this.Holder as DateDropDownHolder).HitTest(point) as MonthView);
				}
				if (monthView != null)
				{
					MonthDayType dayType;
					if (flag)
					{
						monthView.PointInView(monthView.PointContainerToVisual(point), out trailingDate, out dayType);
					}
					else
					{
						monthView.PointInView(new Point(e.X, e.Y), out trailingDate, out dayType);
					}
					if (dayType != MonthDayType.ValidDay && dayType != MonthDayType.PreTrail && dayType != MonthDayType.PostTrail)
					{
						this._isValidClickOnDropDown &= this._isDateClickedOnDropDown;
					}
					// A press on a trailing date followed by a release outside the month view
					// makes the click valid.
					this._isValidClickOnDropDown |= (dayType == MonthDayType.OutSide && this._downAtTrailingDate!=null);
					if (!this._isValidClickOnDropDown)
					{
						this._isDateClickedOnDropDown = false;//label the upevent isn't drop down click
						return;
					}
					base.PerformCloseUp(true);
				}
			}
			this._isValidClickOnDropDown = false;//clear mouse down & up condition
			this._isDateClickedOnDropDown = false;//clear mouse down & up condition
		}

		/// <summary>
		/// The flag is true only during the close-up, so GetSyncValue sees it while the selected
		/// date is synced.
		/// </summary>
		private void CalendarView_ClickTodayLegend(object sender, EventArgs e)
		{
			this._isTodayLegendClicked = true;
			this.PerformCloseUp(true);
			this._isTodayLegendClicked = false;
		}
		/// <summary>
		/// The grip adjustment is re-applied when the holder updates its frame on opening.
		/// </summary>
		private void Holder_UpdateFrame(object sender, EventArgs e)
		{
			this.AdjustScrollBarLayoutForSizeGrgip();
		}
		/// <summary>
		/// The grip adjustment is also re-applied after the calendar finishes laying out its scroll
		/// bar.
		/// </summary>
		private void CalendarView_ScrollBarLayoutComplete(object sender, EventArgs e)
		{
			this.AdjustScrollBarLayoutForSizeGrgip();
		}
		/// <summary>
		/// A pan start goes to the picker's inner picker or to the calendar, depending on the mode.
		/// </summary>
		protected override void OnPreviewPanBegin(GestureEventArgs e, ElementMessageContext context)
		{
			base.OnPreviewPanBegin(e, context);

			if (this.DroppedDown)
			{
				DateDropDownType dateDropDownType = this.DropDown.DropDownType;
				if(dateDropDownType == DateDropDownType.Picker)
				{
					this.DropDownPicker.Picker.PanBegain(e.Location);
				}else if(dateDropDownType == DateDropDownType.Calendar)
				{
					this.DropDownCalendar.PanBegain(e.Location);
				}
			}
		}
		/// <summary>
		/// Only the picker follows pan movement.
		/// </summary>
		protected override void OnPreviewPan(GestureEventArgs e, ElementMessageContext context)
		{
			base.OnPreviewPan(e, context);

			if (this.DroppedDown && this.DropDown.DropDownType == DateDropDownType.Picker)
			{
				this.DropDownPicker.Picker.Pan(e.Location);
			}
		}
		/// <summary>
		/// The pan end is delivered to the active model, and any over-pan offset is then cleared.
		/// </summary>
		protected override void OnPreviewPanEnd(GestureEventArgs e, ElementMessageContext context)
		{
			base.OnPreviewGestureEnd(e, context);
			if (this.DroppedDown)
			{
				DateDropDownType dateDropDownType = this.DropDown.DropDownType;
				if (dateDropDownType == DateDropDownType.Picker)
				{
					this.DropDownPicker.Picker.PanEnd();
				}else if(dateDropDownType == DateDropDownType.Calendar)
				{
					this.DropDownCalendar.PanEnd(e.Location);
				}
			}
			e.OverPan = Size.Empty;
		}

		/// <summary>
		/// Does nothing without a container or when its gesture device is not a
		/// WindowsGestureDevice.
		/// </summary>
		private void UpdateGestureSupportSettings(bool enable)
		{
			if (this.Container == null)
			{
				return;
			}

			WindowsGestureDevice g = Container.Gesture as WindowsGestureDevice;
			if (g != null)
			{
				if (enable)
				{
					// The pan-only gesture list and its flags are applied only when no gestures
					// are configured yet, so later enables keep the existing setup.
					if (g.SupportedGestures == null || g.SupportedGestures.Length == 0)
					{
						//for skip applying supported gesture for every time user open form base on the gesture support modle spec design
						g.SupportedGestures = new GestureType[] { GestureType.PAN };
						g.FlagPanWant = 27u;
						g.FlagPanBlock = 0;//not block
					}
					// Enabling happens whether or not the configuration step ran.
					g.Enabled = true;
				}
				else
				{
					g.Enabled = false;
				}
			}

		}
		#region  override for touch scrolling

		/// <summary>
		/// Only gesture notifications that originate on the container itself change gesture
		/// support, enabling it when the touch point falls inside this view.
		/// </summary>
		protected override void OnPreviewGestureNotify(GestureEventArgs e, ElementMessageContext context)
		{
			base.OnPreviewGestureNotify(e, context);
			if (context.OriginalSource == this.Container)
			{
				this.UpdateGestureSupportSettings(ShouldProcessGesture(e.Location));
			}
		}

		/// <summary>
		/// 当前坐标点是否处理触摸操作
		/// </summary>
		/// <param name="position">坐标点</param>
		protected virtual bool ShouldProcessGesture(Point position)
		{
			// The container point is converted to visual coordinates and tested against the
			// rectangle built from this view's Location and Size.
			bool result = false;
			Rectangle bounds = new Rectangle(Location, Size);
			if (bounds.Contains(PointContainerToVisual(position)))
			{
				result = true;
			}
			return result;
		}

		#endregion
		/// <summary>
		/// Uses the calendar view's displayed horizontal scroll-bar height, or the system value
		/// when there is no view. Reading DropDownCalendar creates the model if it is missing.
		/// </summary>
		private int DisplayHorizontalScrollBarHeight
		{
			get
			{
				CalendarView cView = this.DropDownCalendar.GetCalendarView();
				if (cView != null)
				{
					return cView.DisplayHorizontalScrollBarHeight;
				}
				return SystemInformation.HorizontalScrollBarHeight;
			}
		}

		/// <summary>
		/// Uses the calendar view's displayed vertical scroll-bar width, with the same system
		/// fallback.
		/// </summary>
		private int DisplayVerticalScrollBarWidth
		{
			get
			{
				CalendarView cView = this.DropDownCalendar.GetCalendarView();
				if (cView != null)
				{
					return cView.DisplayVerticalScrollBarWidth;
				}
				return SystemInformation.VerticalScrollBarWidth;
			}
		}
		/// <summary>
		/// Drop-down dialog for DateView. It creates the frame below, records the preferred
		/// size-grip mode, raises UpdateFrame and asks GetFrameCursor for the cursor, and lets
		/// DateView switch the frame's capture handling.
		/// </summary>
		internal class DateDropDownHolder : InputComboContainer.DropDownDialog
		{
			/// <summary>
			/// Frame control that adds a calendar accessibility tree and pinch zoom.
			/// </summary>
			private class DateFrameElmentContainer : FrameElementContainer
			{
				/// <summary> 
				/// 触摸缩放开始时的双指距离
				/// </summary>
				private uint _beginDistanceBetweenFingers = 0;
				#region WindowsFormAccessibleObject
				// WindowsFormAccessibleObject类拆分重写，以源代码为基础进行了调整。         
				protected override System.Windows.Forms.AccessibleObject CreateAccessibilityInstance()
				{					
					// The DateView may be null when the owner is another type.
					return new DropDownCalendarAccessibleObject(this, this.Owner as DateView);
				}
				/// <summary>
				/// Accessible pane whose children are the calendar's parts, as listed by
				/// CalendarViewAccessibleObjectHelper.
				/// </summary>
				private class DropDownCalendarAccessibleObject : GrapeCity.Framework.Spread.InputMan.CellType.Accessibility.GcControlAccessibleObject
				{
					private DateView _dateView = null;

					public DropDownCalendarAccessibleObject(FrameElementContainer control, DateView dateView)
						: base(control)
					{
						this._dateView = dateView;
					}
					private CalendarView CalendarView
					{
						get
						{
							return _dateView.DropDownCalendar.GetCalendarView();
						}
					}
					public override string Name //compatible with the behavor of .net
					{
						get
						{
							// Example: a container control named dateEdit1 yields
							// dateEdit1_DropDownCalendar. Without a Control container, the base
							// name is used, including any value set through the setter.
							System.Windows.Forms.Control dateEditor = _dateView.Container as System.Windows.Forms.Control;
							string name = dateEditor == null ? base.Name : dateEditor.Name + "_DropDownCalendar";

							return name;
						}
						set
						{
							base.Name = value;
						}
					}
					protected override AccessibleRole GetAccessibleRoleImpl()
					{
						return AccessibleRole.Pane;
					}
					protected override AccessibleObject GetChildCore(int index)
					{
						// Logic-view children are reparented to this object, so that walking up
						// from them returns to this pane.
						AccessibleObject child = CalendarViewAccessibleObjectHelper.GetChild(this.CalendarView, index);//get accessible object
						//assign parent 
						if (child is CalendarView.LogicViewAccessibleObject)
						{
							((CalendarView.LogicViewAccessibleObject)child).AssignParent(this);
						}
						return child;
					}

					public override int GetChildCount()
					{
						return CalendarViewAccessibleObjectHelper.GetChildCount(this.CalendarView);
					}
				}
				
				

				/// <summary>
				/// Child order: the month/year view (ScrollBar or Buttons navigator), then the
				/// scroll bar, or for Outlook the Previous, optional ZoomOut and ZoomIn, and Next
				/// buttons, then the today legend.
				/// </summary>
				private static class CalendarViewAccessibleObjectHelper//simulate from calendar view about accessibility code base
				{
					public static int GetChildCount(CalendarView calendarView)
					{
						// Example: an Outlook navigator with a zoom button and today shown gives 2
						// + 2 + 1 = 5 children.
						int num = 0;
						if (calendarView.Data.ShowNavigator == CalendarNavigators.ScrollBar || calendarView.Data.ShowNavigator == CalendarNavigators.Buttons)
						{
							num++;
						}
						if (calendarView.Data.ShowZoomButton && calendarView.Data.ShowNavigator == CalendarNavigators.Outlook)
						{
							num += 2;
						}
						switch (calendarView.Data.ShowNavigator)
						{
							case CalendarNavigators.Buttons:
								if (calendarView.ScrollBar.Visible)
								{
									num++;
								}
								break;
							case CalendarNavigators.ScrollBar:
								if (calendarView.ScrollBar.Visible)
								{
									num++;
								}
								break;
							case CalendarNavigators.Outlook:
								num += 2;
								break;
							case CalendarNavigators.None:
								break;
							default:
								break;
						}
						if (calendarView.Data.ShowToday)
						{
							num++;
						}
						return num;
					}
					public static AccessibleObject GetChild(CalendarView calendarView,int index)
					{
						// Each group consumes its slots by decrementing index, and a value past
						// the last slot returns null.
						if (calendarView.Data.ShowNavigator == CalendarNavigators.ScrollBar || calendarView.Data.ShowNavigator == CalendarNavigators.Buttons)
						{
							if (index == 0)
							{
								var accessObject = calendarView.CalendarMonthYearViewAccessibilityObject;
								accessObject.Name = "Calendar";
								return accessObject;
							}
							index--;
						}
						switch (calendarView.Data.ShowNavigator)
						{
							case CalendarNavigators.Buttons:
							case CalendarNavigators.ScrollBar:
								if (index == 0)
								{
									return calendarView.ScrollBar.AccessibilityObject;
								}
								index--;
								break;
							case CalendarNavigators.Outlook:
								if (index == 0)
								{
									var accessObject = GetOutLookStyleUnitButtonAccessibleObject(calendarView, CalendarUnitView.UnitHeader.ButtonType.LeftArrow);
									accessObject.Name = "Previous";
									return accessObject;
								}
								if (calendarView.Data.ShowZoomButton)
								{
									if (index == 1)
									{
										var accessObject = GetOutLookStyleUnitButtonAccessibleObject(calendarView, CalendarUnitView.UnitHeader.ButtonType.ZoomOut);
										accessObject.Name = "ZoomOut";
										return accessObject;
									}
									else if (index == 2)
									{
										var accessObject = GetOutLookStyleUnitButtonAccessibleObject(calendarView, CalendarUnitView.UnitHeader.ButtonType.ZoomIn);
										accessObject.Name = "ZoomIn";
										return accessObject;
									}
									// Example: with zoom shown, index 3 becomes 1 (Next) and index
									// 4 becomes 2, then 0 after the next subtraction
									// (TodayLegend).
									index -= 2;
								}
								if (index == 1)
								{
									var accessObject = GetOutLookStyleUnitButtonAccessibleObject(calendarView, CalendarUnitView.UnitHeader.ButtonType.RightArrow);
									accessObject.Name = "Next";
									return accessObject;
								}
								index -= 2;
								break;
							case CalendarNavigators.None:
								break;
							default:
								break;
						}
						if (calendarView.Data.ShowToday && index == 0)
						{
							var accessObject = calendarView.TodayButtonAccessibleObject;
							accessObject.Name = "TodayLegend";
							return accessObject;
						}
						return null;
					}
					/// <summary>
					/// Scans the visible unit views. The month view at position 0 supplies Left and
					/// ZoomOut, and the one at position Width-1 supplies Right and ZoomIn; with
					/// width 3, these are positions 0 and 2. Year views supply whichever requested
					/// header button is visible. The calendar's shared accessible object is
					/// re-owned before it is returned.
					/// </summary>
					private static AccessibleObject GetOutLookStyleUnitButtonAccessibleObject(CalendarView calendarView, CalendarUnitView.UnitHeader.ButtonType buttonType)
					{
						for (int i = 0; i < calendarView.Children.Count; i++)
						{
							CalendarUnitView calendarUnitView = calendarView.Children[i] as CalendarUnitView;
							if (calendarUnitView.Visible)
							{


								MonthView monthView = calendarUnitView as MonthView;
								if (monthView != null)
								{
									if (monthView.Data.Owner.IndexOf(monthView.Data) == 0)
									{
										if (buttonType == CalendarUnitView.UnitHeader.ButtonType.LeftArrow)
										{
											calendarView.OutlookNavigateLeftButtonAccessibleObject.AssignOwner(monthView, CalendarUnitView.UnitHeader.ButtonType.LeftArrow);
											return calendarView.OutlookNavigateLeftButtonAccessibleObject;
										}
										if (buttonType == CalendarUnitView.UnitHeader.ButtonType.ZoomOut)
										{
											calendarView.ZoomOutButtonAccessibleObject.AssignOwner(calendarUnitView, calendarUnitView.Header.ZoomOutButton);
											return calendarView.ZoomOutButtonAccessibleObject;
										}
									}
									if (monthView.Data.Owner.IndexOf(monthView.Data) == calendarView.Data.CalendarDimensions.Width - 1)
									{
										if (buttonType == CalendarUnitView.UnitHeader.ButtonType.RightArrow)
										{
											calendarView.OutlookNavigateRightButtonAccessibleObject.AssignOwner(monthView, CalendarUnitView.UnitHeader.ButtonType.RightArrow);
											return calendarView.OutlookNavigateRightButtonAccessibleObject;
										}
										if (buttonType == CalendarUnitView.UnitHeader.ButtonType.ZoomIn)
										{
											calendarView.ZoomInButtonAccessibleObject.AssignOwner(calendarUnitView, calendarUnitView.Header.ZoomInButton);
											return calendarView.ZoomInButtonAccessibleObject;
										}
									}
								}
								else if (calendarUnitView is YearView)
								{
									if (calendarUnitView.Header.LeftArrowButton.Visible && buttonType == CalendarUnitView.UnitHeader.ButtonType.LeftArrow)
									{
										calendarView.NavigateLeftButtonAccessibleObject.AssignOwner(calendarUnitView, calendarUnitView.Header.LeftArrowButton);
										return calendarView.NavigateLeftButtonAccessibleObject;
									}
									if (calendarUnitView.Header.RightArrowButton.Visible && buttonType == CalendarUnitView.UnitHeader.ButtonType.RightArrow)
									{
										calendarView.NavigateRightButtonAccessibleObject.AssignOwner(calendarUnitView, calendarUnitView.Header.RightArrowButton);
										return calendarView.NavigateRightButtonAccessibleObject;
									}
									if (calendarUnitView.Header.ZoomInButton.Visible && buttonType == CalendarUnitView.UnitHeader.ButtonType.ZoomIn)
									{
										calendarView.ZoomInButtonAccessibleObject.AssignOwner(calendarUnitView, calendarUnitView.Header.ZoomInButton);
										return calendarView.ZoomInButtonAccessibleObject;
									}
									if (calendarUnitView.Header.ZoomOutButton.Visible && buttonType == CalendarUnitView.UnitHeader.ButtonType.ZoomOut)
									{
										calendarView.ZoomOutButtonAccessibleObject.AssignOwner(calendarUnitView, calendarUnitView.Header.ZoomOutButton);
										return calendarView.ZoomOutButtonAccessibleObject;
									}
								}
							}
						}
						return null;
					}
				}
				#endregion


				public DateFrameElmentContainer(IElement owner) : base(owner)
				{
					// Turns off text-based accessible naming and selectability for the frame.
					this.SetStyle(System.Windows.Forms.ControlStyles.UseTextForAccessibility | System.Windows.Forms.ControlStyles.Selectable, false);
				}


				/// <summary>
				/// Ignored unless the owner is a DateView with touch zoom enabled. Records the
				/// starting finger distance and suspends wheel handling during the pinch.
				/// </summary>
				internal override void OnZoomBegin(GestureEventArgs e)
				{
					DateView dateView = this.Owner as DateView;
					if (dateView == null || dateView.DropDownCalendar.EnableTouchZoom == false)
					{
						return;
					}
					base.OnZoomBegin(e);
					this._beginDistanceBetweenFingers = e.DistanceBetweenFingers;
					this.SuspendMouseWheelWhenTouchZoom(true);
				}

				internal override void OnZoom(GestureEventArgs e)
				{
					DateView dateView = this.Owner as DateView;
					if (dateView == null || dateView.DropDownCalendar.EnableTouchZoom == false)
					{
						return;
					}
					base.OnZoom(e);
				}

				/// <summary>
				/// A distance change of more than 5 chooses the view. Example: starting at 100,
				/// ending at 110 zooms to MonthDay, ending at 90 zooms to YearMonth, and ending at
				/// 102 changes nothing. The start distance is then reset and the wheel is resumed.
				/// </summary>
				internal override void OnZoomEnd(GestureEventArgs e)
				{
					DateView dateView = this.Owner as DateView;
					if (dateView == null || dateView.DropDownCalendar.EnableTouchZoom == false)
					{
						return;
					}
					base.OnZoomEnd(e);

					if (e.DistanceBetweenFingers > (_beginDistanceBetweenFingers + 5))
					{
						dateView._dropDownCanlendar.Zoom(CalendarType.MonthDay);
					}
					else if (e.DistanceBetweenFingers < (_beginDistanceBetweenFingers - 5))
					{
						dateView._dropDownCanlendar.Zoom(CalendarType.YearMonth);
					}
					this._beginDistanceBetweenFingers = 0;
					this.SuspendMouseWheelWhenTouchZoom(false);
				}

				/// <summary>
				/// No-op without a DateView owner or calendar view.
				/// </summary>
				private void SuspendMouseWheelWhenTouchZoom(bool shouldSuspend)
				{
					DateView dateView = this.Owner as DateView;
					if (dateView == null)
					{
						return;
					}
					CalendarView dropDownCalendarView = dateView._dropDownCanlendar.GetCalendarView();
					if (dropDownCalendarView == null)
					{
						return;
					}
					dropDownCalendarView.MouseWheelSuspendedWhenTouchZoom = shouldSuspend;
				}
			}
			internal delegate Cursor GetFrameCursorDelegate();
			/// <summary>
			/// Last mode returned by GetPreferredFrameSizeGripMode, exposed through SizeGripMode.
			/// </summary>
			GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode _SizeGripMode;
			protected override FrameElementContainer OnCreateFrame()
			{
				return new DateFrameElmentContainer(this.Owner);
			}
			/// <summary>
			/// False means OnFrameMouseCaptureChanged skips the base handling. Setting true while a
			/// frame exists re-acquires capture if the frame lacks it. OnOpening resets it to true.
			/// </summary>
			public bool UseDefaultCapturePolicy
			{
				get
				{
					return this._useDefaultCapturePolicy;
				}
				set
				{
					this._useDefaultCapturePolicy = value;
					if (this.HasFrame)
					{
						if (value && !this.Frame.Capture)
						{
							this.Frame.Capture = true;
						}
					}
				}
			}
			internal GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode SizeGripMode
			{
				get
				{
					return this._SizeGripMode;
				}
			}
			public event EventHandler UpdateFrame;
			private void OnUpdateFrame(object sender, EventArgs e)
			{
				if (this.UpdateFrame != null)
				{
					this.UpdateFrame.Invoke(sender, e);
				}
			}
			public event DateView.DateDropDownHolder.GetFrameCursorDelegate GetFrameCursor;
			private bool _useDefaultCapturePolicy = true;
			public DateDropDownHolder(IElement owner) : base(owner)
			{
			}
			protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
			{
				base.OnClosing(e);
			}
			/// <summary>
			/// UpdateFrame is raised before the base update, so DateView adjusts the scroll bar
			/// first.
			/// </summary>
			protected override void UpdateFrameOnOpened()
			{
				this.OnUpdateFrame(this, EventArgs.Empty);
				base.UpdateFrameOnOpened();
			}
			protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
			{
				this._useDefaultCapturePolicy = true;
				base.OnOpening(e);
			}
			/// <summary>
			/// Returns null when no frame exists; p is in frame coordinates.
			/// </summary>
			internal IElement HitTest(System.Drawing.Point p)
			{
				if (this.HasFrame)
				{
					return GrapeCity.Framework.Spread.InputMan.CellType.Views.Visual.HitTest(this.Frame, p);
				}
				return null;
			}
			protected override void OnOpened(System.EventArgs e)
			{
				base.OnOpened(e);
				this.UpdateCursor();
			}
			/// <summary>
			/// Uses the GetFrameCursor handler's cursor when one is attached, and the default
			/// cursor otherwise.
			/// </summary>
			private void UpdateCursor()
			{
				if (this.HasFrame)
				{
					if (this.GetFrameCursor != null)
					{
						this.Frame.Cursor = this.GetFrameCursor();
					}
					else
					{
						this.Frame.Cursor = Cursors.Default;
					}
				}
			}
			internal override bool Capture
			{
				get
				{
					return base.Capture;
				}
				// Acts only on an actual change, and refreshes the cursor when capture is gained.
				set
				{
					if (value != base.Capture)
					{
						base.Capture = value;
						if (value)
						{
							this.UpdateCursor();
						}
					}
				}
			}
			protected override void OnFrameMouseCaptureChanged()
			{
				if (!this._useDefaultCapturePolicy)
				{
					return;
				}
				base.OnFrameMouseCaptureChanged();
			}
			/// <summary>
			/// The base result is cached before it is returned, so SizeGripMode reflects the latest
			/// layout.
			/// </summary>
			protected override GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode GetPreferredFrameSizeGripMode(Point frameLocation, GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode frameSizeGripMode)
			{
				this._SizeGripMode = base.GetPreferredFrameSizeGripMode(frameLocation, frameSizeGripMode);
				return this._SizeGripMode;
			}
		}
	}
}
