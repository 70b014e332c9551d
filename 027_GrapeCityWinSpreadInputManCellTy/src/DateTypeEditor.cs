/*
 * Provides a drop-down editor for choosing a nullable DateTime from a calendar, with DateTimeExUI
 * as the UI type it reports. Start loads the incoming value into the inner calendar between
 * BeginInit and EndInit, so the selection change this causes raises no Changed event. After that,
 * clicking a date or pressing Enter, Escape or F4 raises Changed. OnDataChanged then copies the
 * calendar's selected date into Value and calls TearDown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	public class DateTypeEditor : BaseUIDropEditor
	{
		public DateTypeEditor()
		{
		}

		public override Type Editor
		{
			get
			{
				return typeof(DateTimeExUI);
			}
		}

		/// <summary>
		/// Editor context window that is displayed to the user for editing in a drop-down editor
		///  window.
		/// </summary>
		private class DateTimeExUI : ControlUI
		{
			private myCalendar _calendar;
			public DateTimeExUI(DateTypeEditor editor)
			{
				InitializeComponents();
				this.ResizeRedraw = true;
			}

			protected override void OnGotFocus(EventArgs e)
			{
				base.OnGotFocus(e);
				// Focus is passed on to the calendar so that keyboard input reaches it instead of
				// this container.
				_calendar.Focus();
			}

			public override void Start(IWindowsFormsEditorService editorService, object value)
			{
				base.Start(editorService, value);
				((ISupportInitialize)_calendar).BeginInit();
				// The value must be null or a boxed DateTime, because any other type makes this
				// cast throw InvalidCastException.
				_calendar.Value = (DateTime?)value;
				((ISupportInitialize)_calendar).EndInit();
			}

			/// <summary>
			/// This method creates all the necessary components of the sub controls.
			/// </summary>
			private void InitializeComponents()
			{
				_calendar = new myCalendar();
				_calendar.Dock = DockStyle.Fill;
				_calendar.TabIndex = 0;
				_calendar.Changed += new EventHandler(OnDataChanged);
				this.BackColor = SystemColors.Window;

				// The popup takes the calendar's starting size, which the calendar's
				// InitializeComponent set to the view's preferred size.
				SetBounds(0, 0, _calendar.Width, _calendar.Height);
				this.Controls.AddRange(new System.Windows.Forms.Control[] { _calendar });
			}

			private void OnDataChanged(object sender, EventArgs e)
			{
				Value = ((myCalendar)sender).Value;
				this.TearDown();
			}

			private class myCalendar : Framework.Spread.InputMan.CellType.Forms.ControlBase, System.ComponentModel.ISupportInitialize
			{
				public GrapeCity.Win.Views.CalendarView _calendarView;

				private bool _ignoreNotify;
				private int _initializedCount;
				public myCalendar()
				{
					this.InitializeComponent();
					((global::GrapeCity.Framework.Spread.InputMan.CellType.Views.IElementContainer)this).Keyboard.FocusedElement = _calendarView.Children[0];
				}

				internal Size GetRealSize()
				{
					return _calendarView.Data.PreferredSize;
				}
				public override bool AutoSize
				{
					get { return ((Framework.Spread.InputMan.CellType.Views.Controls.Control)_calendarView).AutoSize; }
					set { ((Framework.Spread.InputMan.CellType.Views.Controls.Control)_calendarView).AutoSize = value; }
				}

				public DateTime? Value
				{
					get { return _calendarView.Data.SelectedDate; }
					set
					{
						// A null value clears the selection but moves the focus date to today, so
						// the calendar still has a focused day.
						if (value == null)
						{
							_calendarView.Data.SelectedDate = null;
							_calendarView.Data.FocusDate = DateTime.Today;
						}
						else
						{
							_calendarView.Data.FocusDate = (DateTime)value;
							_calendarView.Data.SelectedDate = value;
						}
					}
				}
				protected override bool IsInputKey(Keys keyData)
				{
					// Returning true for these keys lets them reach OnKeyDown instead of being
					// used for dialog navigation.
					if (keyData == Keys.Enter || keyData == Keys.PageUp || keyData == Keys.PageDown || keyData == Keys.Left || keyData == Keys.Up || keyData == Keys.Right || keyData == Keys.Down)
					{
						return true;
					}
					return base.IsInputKey(keyData);
				}
				protected override void OnGotFocus(EventArgs e)
				{
					_calendarView.Refresh(true);
					base.OnGotFocus(e);
				}

				protected override void OnKeyDown(KeyEventArgs e)
				{
					if (e.KeyCode == Keys.Space)
					{
						// The next ProcessChanged call raises no Changed event, and that call also
						// clears the flag.
						_ignoreNotify = true;
					}
					else if (e.KeyCode == Keys.Enter)
					{
						// Enter commits the focused date as the selection and then reports it.
						_calendarView.Data.SelectedDate = _calendarView.Data.FocusDate;
						ProcessChanged(this, EventArgs.Empty);
					}
					else if (e.KeyData == Keys.Escape || e.KeyData == Keys.F4)
					{
						// Escape and F4 leave the selection as it is but still raise Changed, so
						// the current value is reported back.
						e.Handled = true;
						ProcessChanged(this, EventArgs.Empty);
					}
					base.OnKeyDown(e);
				}
				private void InitializeComponent()
				{
					_calendarView = new Win.Views.CalendarView(true);
					this.Children.Add(_calendarView);
					_calendarView.Data.BorderStyle = BorderStyle.None;
					_calendarView.Data.SelectedDateChanged += new EventHandler(ProcessChanged);
					_calendarView.ClickDate += new ClickDateEventHandler(DateClicked);
					this.AutoSize = false;
					this.Size = _calendarView.Data.PreferredSize;
				}

				protected override void OnSizeChanged(EventArgs e)
				{
					_calendarView.Size = this.Size;
					base.OnSizeChanged(e);
				}
				private void ProcessChanged(object sender, EventArgs e)
				{
					// Changed is raised only when no Space suppression is pending, something is
					// subscribed, and no BeginInit is open.
					if (_ignoreNotify == false && Changed != null && CanRaiseEvents)
					{
						Changed(this, e);
					}
					_ignoreNotify = false;
				}

				private void DateClicked(object sender, ClickDateEventArgs e)
				{
					_calendarView.Data.SelectedDate = e.Date;
					ProcessChanged(sender, EventArgs.Empty);
				}
				public event EventHandler Changed;

				void ISupportInitialize.BeginInit()
				{
					_initializedCount++;
				}

				void ISupportInitialize.EndInit()
				{
					_initializedCount--;

					// Clamping at zero keeps an unmatched EndInit from leaving a negative count,
					// which would keep CanRaiseEvents false after that.
					if (_initializedCount < 0)
					{
						_initializedCount = 0;
					}
				}

				protected override bool CanRaiseEvents
				{
					get
					{
						return base.CanRaiseEvents && (_initializedCount == 0);
					}
				}
			}
		}
	}
}
