/*
 * The year view that sits inside a CalendarView. When its parent is a CalendarView, it hands mouse
 * selection, scrolling, zooming, the mouse-button state and OperateRS to that parent. It also
 * treats mouse capture as shared by all sibling YearViews. When Data.Owner is set, the navigation
 * tip counts and the scroll rate come from the owner's collection. Keyboard shortcuts are caught
 * in ProcessCmdKey, removed from the message queue and sent to OnShortcuts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Calendar;
using GrapeCity.Win.Calendar.Win.Native;
using GrapeCity.Win.Drawing;

namespace GrapeCity.Win.Views
{
	using KeyActions = GrapeCity.Win.Calendar.KeyActions;
	using SelectionMode = GrapeCity.Win.Calendar.SelectionMode;

	partial class CalendarView
	{
		#region YearView
		/// <summary>
		/// 
		/// </summary>
		public class YearView : Views.YearView
		{
			/// <summary>
			/// 
			/// </summary>
			public YearView()
			{
				// Clicks outside the client area still raise click events, and the view is marked
				// transparent, although IsTransparent reports false for every point.
				SetStyle(ViewStyles.SupportClickEventOutOfClient, true);
				SetStyle(ViewStyles.Transparent, true);
			}

			/// <summary>
			/// 
			/// </summary>
			/// <returns></returns>
			public override bool Focus()
			{
				if (Parent == null || !(Parent is CalendarView))
				{
					return base.Focus();
				}
				else
				{
					CalendarView c = Parent as CalendarView;
					// The flag is set only while base.Focus runs, so focusing a year view does not
					// change the parent's calendar type.
					c._preventCalendarTypeChanged = true;
					bool ret = base.Focus();
					c._preventCalendarTypeChanged = false;
					return ret;
				}
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="m"></param>
			public override void WndProc(ref Message m)
			{
				base.WndProc(ref m);
				// After the base handles a left-button press, the parent is asked to delay its
				// calendar-type change.
				if (m.Msg == (int)WndMessages.WM_LBUTTONDOWN)
				{
					CalendarView cv = Parent as CalendarView;
					if (cv != null)
					{
						cv.Data.DelayChangeCalendarType();
					}
				}
			}

			#region 属性
			/// <summary>
			/// 
			/// </summary>
			public new CalendarData.YearDataCollection.YearData Data
			{
				get
				{
					// "as" returns null when the data is not a YearData.
					return base.Data as CalendarData.YearDataCollection.YearData;
				}
				set
				{
					base.Data = value;
				}
			}
			#endregion

			#region 继承
			/// <summary>
			/// 
			/// </summary>
			protected override Type DataType
			{
				get
				{
					return typeof(CalendarData.YearDataCollection.YearData);
				}
			}

			/// <summary>
			/// 
			/// </summary>
			protected override BaseData CreateDefaultData
			{
				get
				{
					return new CalendarData.YearDataCollection.YearData();
				}
			}

			/// <summary>
			/// 
			/// </summary>
			protected internal override bool CanShowNavigateTip
			{
				get
				{
					if (Data.Owner == null)
					{
						return base.CanShowNavigateTip;
					}
					else
					{
						// An owned view shows the tip only when its header is visible, the owner's
						// navigator is Outlook, and the popup list is on.
						return Data.ShowHeader &&
							Data.Owner.ShowNavigator == CalendarNavigators.Outlook &&
							Data.Owner.ShowNavigationPopupList;
					}
				}
			}

			/// <summary>
			/// 
			/// </summary>
			protected override bool HasCapture
			{
				get
				{
					if (Parent == null || !(Parent is CalendarView))
					{
						return base.HasCapture;
					}
					else
					{
						int i;
						// When hosted, this reports true if any sibling YearView holds capture,
						// not just this one.
						for (i = 0; i < Parent.Childs.Count; i++)
						{
							if (Parent.Childs[i] is YearView && Parent.Childs[i].Capture)
								break;
						}
						// This evaluates to i != Count, meaning a capturing sibling was found
						// before the loop ended.
						return (i == Parent.Childs.Count ? 0 : 1) == 1;
					}
				}
			}
			#endregion

			#region 映射到外部Calendar
			/// <summary>
			/// 
			/// </summary>
			protected internal override MouseButtons MouseButton
			{
				get
				{
					// The mouse button is stored on the parent, so every year view sees one shared
					// value.
					return Parent != null && Parent is CalendarView ?
						(Parent as CalendarView).MouseButton :
						base.MouseButton;
				}
				set
				{
					if (Parent != null && Parent is CalendarView)
					{
						(Parent as CalendarView).MouseButton = value;
					}
					else
					{
						base.MouseButton = value;
					}
				}
			}

			/// <summary>
			/// 
			/// </summary>
			internal override bool OperateRS
			{
				get
				{
					if (Parent != null && Parent is CalendarView)
					{
						return (Parent as CalendarView).OperateRS;
					}
					else
					{
						return base.OperateRS;
					}
				}
				set
				{
					if (Parent != null && Parent is CalendarView)
					{
						(Parent as CalendarView).OperateRS = value;
					}
					else
					{
						base.OperateRS = value;
					}
				}
			}
			#endregion

			#region 继承2
			/// <summary>
			/// 
			/// </summary>
			/// <param name="point"></param>
			/// <returns></returns>
			public override bool IsTransparent(Point point)
			{
				return false;
			}

			/// <summary>
			/// 
			/// </summary>
			/// <returns></returns>
			public override int GetActualScrollRate()
			{
				// A ScrollRate of 0 means scrolling by the number of views in the owner. For
				// example, with 4 views one scroll moves 4 years.
				if (Data.ScrollRate == 0 && Data.Owner != null)
				{
					return Data.Owner.Count;
				}
				else return base.GetActualScrollRate();
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="e"></param>
			/// <returns></returns>
			#region 按键处理
			protected override DateTime GetKeyMoveTarget(KeyEventArgs e)
			{
				// PageUp, PageDown, Up and Down use the base move. Home and End ask the parent
				// when hosted. Any other key returns the focused item unchanged.
				DateTime resultDate = Data.FocusedItem;
				switch (e.KeyCode)
				{
					case Keys.PageUp:
					case Keys.PageDown:
					case Keys.Up:
					case Keys.Down:
						return base.GetKeyMoveTarget(e);
					case Keys.Home:
					case Keys.End:
						if (Parent is CalendarView)
						{
							resultDate = (Parent as CalendarView).
								GetHomeEndKeyMoveTarget(e);
						}
						else
						{
							resultDate = base.GetKeyMoveTarget(e);
						}
						break;
				}
				return resultDate;
			}

			protected override int GetCtrlPageUpDownKeyOffset()
			{
				if (Parent != null && Parent is CalendarView)
				{
					CalendarView c = (CalendarView)Parent;
					// Ctrl+PageUp/PageDown jumps by the whole grid. For example, dimensions 3 x 2
					// move by 6.
					return c.Data.CalendarDimensions.Width * c.Data.CalendarDimensions.Height;
				}
				else
				{
					return 1;
				}
			}
			#endregion

			/// <summary>
			/// 
			/// </summary>
			/// <returns></returns>
			#region 导航提示相关
			protected override int AdjustTipMinDate()
			{
				if (Data.Owner == null)
				{
					return base.AdjustTipMinDate();
				}
				else
				{
					// The result is this view's index in the owner, or 0 if it is not there.
					int fiscalOffset = 1;
					if (Data.CalendarYear == CalendarYear.Fiscal)
					{
						fiscalOffset = (int)(Data.FirstFiscalMonth == Months.Default ?
							Months.April : Data.FirstFiscalMonth);
					}
					for (int i = 0; i < Data.Owner.Count; i++)
					{
						if (Data.Owner[i] == Data)
						{
							return i;
						}
					}
					return 0;
				}
			}

			/// <summary>
			/// 
			/// </summary>
			/// <returns></returns>
			protected override int GetNaviTipDisplayCount()
			{
				if (Data.Owner != null)
				{
					// When the fiscal start month is F, a date whose month is before F belongs to
					// the previous fiscal year. For example, with F = 4, MinDate 2020-05, MaxDate
					// 2025-02 and Count 3: max becomes 2024, giving 2024 - 2020 + 2 - 3 = 3.
					int maxDataYear = Data.MaxDate.Year;
					int maxDataMonth = Data.MaxDate.Month;
					int minDataYear = Data.MinDate.Year;
					int minDataMonth = Data.MinDate.Month;
					int fiscalOffset = 1;
					if (Data.CalendarYear == CalendarYear.Fiscal)
					{
						fiscalOffset = (int)(Data.FirstFiscalMonth == Months.Default ?
							Months.April : Data.FirstFiscalMonth);
					}
					if (maxDataMonth < fiscalOffset)
					{
						maxDataYear--;
					}
					if (minDataMonth < fiscalOffset)
					{
						minDataYear--;
					}
					return maxDataYear - minDataYear + 2 - Data.Owner.Count;
				}
				else
				{
					return base.GetNaviTipDisplayCount();
				}
			}

			/// <summary>
			/// 
			/// </summary>
			/// <returns></returns>
			protected override NavigateTipInfo GenerateNavTipInfo()
			{
				// With the year out of range, or redraw off, the tip info is empty and disabled
				// instead of built.
				if (Data.YearOutOfRange || !Parent.Redraw)
					return new NavigateTipInfo(Rectangle.Empty,
					new Rectangle[0], Data.Font, Data.MinDate, false);
				else
					return base.GenerateNavTipInfo();
			}
			#endregion

			/// <summary>
			/// 鼠标选择处理
			/// </summary>
			#region 鼠标选择处理
			protected override void OnMouseUpSelection(MouseEventArgs e)
			{
				// Releasing the mouse outside the parent's client area cancels the selection in
				// progress instead of committing it.
				if (Parent != null && Parent is CalendarView)
				{
					Point parentClientLocation =
						Parent.PointScreenToView(Control.MousePosition);
					if (!Parent.ClientRectangle.Contains(parentClientLocation))
					{
						Data.Selector.CancelSelecting();
					}
					else
						base.OnMouseUpSelection(e);
				}
				else
					base.OnMouseUpSelection(e);
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="calendarType"></param>
			protected override void OnZoom(CalendarType calendarType)
			{
				if (Parent != null && Parent is CalendarView)
				{
					(Parent as CalendarView).Zoom(calendarType);
				}
			}

			protected override void OnMouseDownSelection(MouseEventArgs e)
			{
				if (Parent != null && Parent is CalendarView)
				{
					(Parent as CalendarView).OnMouseDownSelection(e);
				}
				else
					base.OnMouseDownSelection(e);
			}

			protected override void OnMouseMoveSelection(MouseEventArgs e)
			{
				if (Parent != null && Parent is CalendarView)
				{
					(Parent as CalendarView).OnMouseMoveSelection(e);
				}
				else
					base.OnMouseMoveSelection(e);
			}
			#endregion 鼠标选择处理

			/// <summary>
			/// 
			/// </summary>
			/// <param name="keyData"></param>
			/// <returns></returns>
			#region hotkeys
			public override bool IsInputKey(Keys keyData)
			{
				// Shortcut keys are always input keys; every other key falls back to the base
				// rules.
				if (Data.Shortcuts != null && Data.Shortcuts.ContainsKey(keyData))
				{
					return true;
				}
				return base.IsInputKey(keyData);
			}

			protected virtual bool IsShortcutKey(Keys keyData)
			{
				if (Data.Shortcuts != null)
				{
					return Data.Shortcuts.ContainsKey(keyData);
				}
				return false;
			}
			#endregion hotkeys

			#region 滚动
			/// <summary>
			/// 
			/// </summary>
			/// <param name="scrollCount"></param>
			/// <param name="scrollLevel"></param>
			/// <param name="autoUpdateFocusedItem"></param>
			protected override void Scroll(int scrollCount,
				ScrollLevel scrollLevel, bool autoUpdateFocusedItem)
			{
				// The parent scrolls every year view together.
				if (Parent != null && Parent is CalendarView)
				{
					(Parent as CalendarView).Scroll(
						scrollCount,
						scrollLevel,
						autoUpdateFocusedItem,
						false
					);
				}
				else
					base.Scroll(scrollCount, scrollLevel, autoUpdateFocusedItem);
			}
			#endregion 滚动

			/// <summary>
			/// 
			/// </summary>
			protected override void SetCaptureToFalse()
			{
				// This follows the same rule as MonthView: the base release applies only when not
				// hosted, and otherwise capture is cleared on every sibling YearView.
				if (Parent == null || !(Parent is CalendarView))
				{
					base.SetCaptureToFalse();
				}
				if (Parent == null) return;
				for (int i = 0; i < Parent.Childs.Count; i++)
				{
					if (Parent.Childs[i] is YearView && Parent.Childs[i].Capture)
					{
						Parent.Childs[i].Capture = false;
					}
				}
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="forward"></param>
			protected virtual void MoveFocus(bool forward)
			{
				if (Container != null)
				{
					Container.MoveFocus(forward);
				}
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="keyData"></param>
			protected virtual void OnShortcuts(Keys keyData)
			{
				// This is reached only for keys that IsShortcutKey found. Clear goes through
				// Selector: single mode nulls SelectedDate, and other modes clear Selections.
				switch (Data.Shortcuts[keyData])
				{
					case KeyActions.NextControl:
						MoveFocus(true);
						break;
					case KeyActions.PreviousControl:
						MoveFocus(false);
						break;
					case KeyActions.Clear:
						if (Data.SelectionMode == SelectionMode.One)
						{
							Data.Selector.SelectedDate = null;
						}
						else
						{
							Data.Selector.Selections.Clear();
						}
						break;
					case KeyActions.Now:
						if (Parent != null && Parent is CalendarView)
						{
							(Parent as CalendarView).OnToday();
						}
						break;
				}
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="m"></param>
			/// <param name="keyData"></param>
			/// <returns></returns>
			protected override bool ProcessCmdKey(ref Message m, Keys keyData)
			{
				switch (m.Msg)
				{
					case (int)WndMessages.WM_KEYDOWN:
					case (int)WndMessages.WM_SYSKEYDOWN:
						// The pending keyboard message is removed from the queue, so the shortcut
						// does not also produce character input; true marks the key as handled.
						if (IsShortcutKey(keyData))
						{
							GrapeCity.Win.Calendar.Win.Native.MSG dummy = default(GrapeCity.Win.Calendar.Win.Native.MSG);
							User32.PeekMessage(ref dummy, Handle,
								WindowsMessageDefine.WM_KEYFIRST,
								WindowsMessageDefine.WM_CHAR,
								WindowsConstDefine.PM_REMOVE);
							OnShortcuts(keyData);
							return true;
						}
						break;
				}
				return base.ProcessCmdKey(ref m, keyData);
			}
			#endregion hotkeys
		}
		#endregion
	}
}
