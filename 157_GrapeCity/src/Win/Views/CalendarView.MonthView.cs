/*
 * The month view that sits inside a CalendarView. Most overrides first check Data.Owner. When it
 * is null, the view acts alone through the base class. Otherwise the call goes to the parent
 * CalendarView, which handles focus, scrolling, selection, mouse tracking and restore for all of
 * its months at once. GenerateInformationAndShowNavTip builds a navigation tip of at most seven
 * stacked entries around the current year or month. It clamps the entries to MinDate/MaxDate,
 * sizes each block from the header font, refits the count when the screen moves the tip, and then
 * calls ShowNavTip. For keys, IsInputKey and IsInputChar decide what the view consumes, and
 * ProcessCmdKey catches shortcut keys and sends them to OnShortcuts.
 */
using System;
using System.ComponentModel;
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
		#region MonthView
		/// <summary>
		/// 
		/// </summary>
		internal partial class MonthView : Views.MonthView
		{
			/// <summary>
			/// 
			/// </summary>
			protected override void ZoomOut()
			{
				// Zooming out switches the parent to the YearMonth calendar type. Outside a
				// CalendarView this does nothing.
				if (Parent != null && Parent is CalendarView)
				{
					(Parent as CalendarView).Zoom(CalendarType.YearMonth);
				}
			}

			/// <summary>
			/// 
			/// </summary>
			protected override void SetCaptureToFalse()
			{
				// The base release runs only when the view is not hosted by a CalendarView. When
				// it is hosted, capture is cleared on every sibling MonthView, because any month
				// in the grid may hold it.
				if (Parent == null || !(Parent is CalendarView))
					base.SetCaptureToFalse();
				if (Parent == null) return;
				for (int i = 0; i < Parent.Childs.Count; i++)
				{
					if (Parent.Childs[i] is MonthView && Parent.Childs[i].Capture)
						Parent.Childs[i].Capture = false;
				}
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="focusDate"></param>
			/// <param name="autoScroll"></param>
			protected override void UpdateFocusDate(DateTime focusDate, bool autoScroll)
			{
				// A non-null Owner means this month belongs to the parent's collection, so the
				// parent moves the focus date across all of its months.
				if (Data.Owner == null)
				{
					base.UpdateFocusDate(focusDate, autoScroll);
					return;
				}
				(Parent as CalendarView).UpdateFocusDate(focusDate, autoScroll);
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="scrollCount"></param>
			/// <param name="autoUpdateFocusDate"></param>
			protected override void Scroll(int scrollCount, bool autoUpdateFocusDate)
			{
				// The parent scrolls the whole collection at Month level, so every displayed month
				// shifts together.
				if (Data.Owner == null)
				{
					base.Scroll(scrollCount, autoUpdateFocusDate);
					return;
				}
				(Parent as CalendarView).Scroll(
					scrollCount,
					ScrollLevel.Month,
					autoUpdateFocusDate,
					false
				);
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="selectDates"></param>
			/// <param name="act"></param>
			protected override void UpdateSelectedDate(DateTime[] selectDates, CollectionChangeAction act)
			{
				if (Data.Owner == null)
				{
					base.UpdateSelectedDate(selectDates, act);
					return;
				}
				(Parent as CalendarView).UpdateSelectedDate(selectDates, act);
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="point"></param>
			protected internal override void OnMouseMoveDownInValidDay(Point point)
			{
				if (Data.Owner == null)
				{
					base.OnMouseMoveDownInValidDay(point);
					return;
				}
				(Parent as CalendarView).OnMouseMoveDownInValidDay(point);
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="point"></param>
			protected internal override void OnMouseUpDownInValidDay(Point point)
			{
				if (Data.Owner == null)
				{
					base.OnMouseUpDownInValidDay(point);
					return;
				}
				(Parent as CalendarView).OnMouseUpDownInValidDay(point);
			}

			/// <summary>
			/// 
			/// </summary>
			protected internal override void RestoreOriginalStatus()
			{
				if (Data.Owner == null)
					base.RestoreOriginalStatus();
				else
					(Parent as CalendarView).RestoreOriginalStatus();
			}

			/// <summary>
			/// 
			/// </summary>
			protected internal override void GenerateInformationAndShowNavTip()
			{
				// No tip is built while the parent has Redraw turned off. None is built either
				// when a header format is in use but empty, because the blocks would have no text.
				if (!Parent.Redraw) return;
				if (Data.UseHeaderFormat && Data.HeaderFormat == string.Empty)
					return;

				int tipDispCount;
				int dataYear = Data.Year;
				int dataMonth = Data.Month;

				int tipMinDataYear;
				int tipMinDataMonth;
				int tipMaxDataYear;
				int tipMaxDataMonth;

				int minDataYear;
				int minDataMonth;
				int maxDataYear;
				int maxDataMonth;

				int previousCount;
				int nextCount;

				bool isYear;

				if (Data.Owner == null) return;
				// This is the position of this month in the owner's collection. Only positions 0
				// to 11 produce a tip.
				int minIndex = Data.Owner.IndexOf(Data);
				if (minIndex < 0 || minIndex > 11) return;
				// In year mode, each tip entry shows the same month in a different year. Year mode
				// needs FirstMonthInView to be set and exactly 12 months shown.
				if (Data.Owner.FirstMonthInView != Months.Default && Data.Owner.Count == 12)
				{
					isYear = true;
					// This counts the selectable years. For example, with MinDate 2020-03, MaxDate
					// 2023-05 and FirstMonthInView cast to 4, the count is 3, plus 1 because 3 <
					// 4, plus 1 because 5 >= 4, giving 5.
					tipDispCount = Data.MaxDate.Year - Data.MinDate.Year;
					if (Data.MinDate.Month < (int)Data.Owner.FirstMonthInView)
						tipDispCount++;
					if (Data.MaxDate.Month >= (int)Data.Owner.FirstMonthInView)
						tipDispCount++;

					if (tipDispCount <= 1)
						// 如果所有年都可以显示在提示内
						// 就不需要显示提示，因此return
						return;
					tipMinDataMonth =
						tipMaxDataMonth =
						minDataMonth =
						maxDataMonth =
						dataMonth;
					// The window starts at six years either side of the current year and is then
					// clamped to minDataYear..maxDataYear.
					tipMinDataYear = dataYear - 6;
					tipMaxDataYear = dataYear + 6;
					// For a fiscal calendar the first year is MinDate.Year. Otherwise it is one
					// year earlier when the current month is at or after FirstMonthInView.
					if (Data.CalendarYear == CalendarYear.Fiscal)
						minDataYear = Data.MinDate.Year;
					else
						if (dataMonth < (int)Data.Owner.FirstMonthInView)
						minDataYear = Data.MinDate.Year;
					else
						minDataYear = Data.MinDate.Year - 1;
					maxDataYear = minDataYear + tipDispCount - 1;
					if (tipMinDataYear < minDataYear)
						tipMinDataYear = minDataYear;
					if (tipMaxDataYear > maxDataYear)
						tipMaxDataYear = maxDataYear;
					// These are the numbers of entries before and after the current entry, after
					// clamping.
					previousCount = dataYear - tipMinDataYear;
					nextCount = tipMaxDataYear - dataYear;
				}
				else
				{
					isYear = false;
					// This gives the months in the range minus (Count - 1), which is how many
					// first-month positions are possible. For example, Jan 2020 to Dec 2021 is 24
					// months; with Count 3 that gives 22.
					tipDispCount =
						(Data.MaxDate.Year - Data.MinDate.Year) * 12 +
						Data.MaxDate.Month - Data.MinDate.Month + 1 -
						(Data.Owner.Count - 1);
					// 计算提示显示数量                                       
					if (tipDispCount <= 1)
						// 如果最上最下的月份都在集合内
						// 则不需要提示
						return;
					// 计算开始月和结束月的年月
					if (dataMonth - 6 < 1)
					{
						// The window wraps back into the previous year. For example, month 3 gives
						// 3 - 6 + 12 = 9 in dataYear - 1.
						tipMinDataYear = dataYear - 1;
						tipMinDataMonth = dataMonth - 6 + 12;
					}
					else
					{
						tipMinDataYear = dataYear;
						tipMinDataMonth = dataMonth - 6;
					}
					if (dataMonth + 6 > 12)
					{
						// The window wraps forward. For example, month 10 gives 10 + 6 - 12 = 4 in
						// dataYear + 1.
						tipMaxDataYear = dataYear + 1;
						tipMaxDataMonth = dataMonth + 6 - 12;
					}
					else
					{
						tipMaxDataYear = dataYear;
						tipMaxDataMonth = dataMonth + 6;
					}
					DateTime dateMin = new DateTime(
						Data.MinDate.Year,
						Data.MinDate.Month,
						1);
					// The range this position can show starts at MinDate's month shifted by
					// minIndex. For example, MinDate 2020-01 at index 2 starts at 2020-03, and the
					// range runs tipDispCount months from there.
					DateTime tipDateMin = dateMin.AddMonths(minIndex);
					DateTime tipDateMax = tipDateMin.AddMonths(tipDispCount - 1);

					minDataYear = tipDateMin.Year;
					minDataMonth = tipDateMin.Month;
					maxDataYear = tipDateMax.Year;
					maxDataMonth = tipDateMax.Month;

					// The year and month are compared as a pair, so the window never runs outside
					// this position's range.
					if (tipMinDataYear < minDataYear ||
						(tipMinDataYear == minDataYear && tipMinDataMonth < minDataMonth))
					{
						tipMinDataYear = minDataYear;
						tipMinDataMonth = minDataMonth;
					}
					if (tipMaxDataYear > maxDataYear ||
						(tipMaxDataYear == maxDataYear && tipMaxDataMonth > maxDataMonth))
					{
						tipMaxDataYear = maxDataYear;
						tipMaxDataMonth = maxDataMonth;
					}
					// 计算预计有前几个后几个                                 
					previousCount = (dataYear - tipMinDataYear) * 12 +
						(dataMonth - tipMinDataMonth);
					nextCount = (tipMaxDataYear - dataYear) * 12 +
						(tipMaxDataMonth - dataMonth);
				}
				// 如果总数不超过7个，则全部显示                           
				int tipCountLeft;
				int tipCountRight;
				// With seven or fewer entries in total, all of them are shown. Otherwise three are
				// kept on each side, and if one side has fewer than three, the spare slots go to
				// the other side. For example, previous 1 and next 9 gives left 1 and right 5.
				if (previousCount + nextCount + 1 <= 7)
				{
					tipCountLeft = previousCount;
					tipCountRight = nextCount;
				}
				else
				{
					if (previousCount < 3)
					{
						tipCountLeft = previousCount;
						tipCountRight = 7 - (1 + tipCountLeft);
					}
					else if (nextCount < 3)
					{
						tipCountRight = nextCount;
						tipCountLeft = 7 - (1 + tipCountRight);
					}
					else
					{
						tipCountLeft = 3;
						tipCountRight = 3;
					}
				}

				// 在量测时依然需要考虑包边                               
				// 这里初始化量测用的font                                 
				Style headerStyle = Data.GetHeaderStyle(false, out var headerFont);
				// A GDI font is built from the header style's family and size. It is passed on to
				// ShowNavTip, while the Font32 wrapper exists only for measuring and is disposed
				// after use.
				Font headerGdiFont = new Font(
					headerStyle.Font.FontFamily,
					headerStyle.Font.Size);
				headerFont = new Font32(headerGdiFont);

				Size headerStringSize =
					Views.MonthView.MonthData.GetPreferHeaderStringSize(
					Data.UseHeaderFormat,
					Data.HeaderFormat,
					headerFont);
				// Each block is the measured header text plus fixed padding on both axes.
				Size blockSize = new Size(
					headerStringSize.Width + 20 + 6 + 2,
					headerStringSize.Height + 6 + 2);
				headerFont.Dispose();

				// 计算量测完，重新设定提示                               
				Rectangle title = Data.RectanglesInView(ClientRectangle,
					RectangleFlags.Title)[0];
				// The tip holds every block stacked vertically, plus a 2-pixel border.
				Size tipSize =
					new Size(blockSize.Width + 2, blockSize.Height * (tipCountLeft + 1 + tipCountRight) + 2);
				// X centres the tip on the title rectangle, in screen coordinates. Y places the
				// current entry's block so that it is centred on the mouse.
				Point tipLocation =
					new Point(PointViewToScreen(
						new Point(
						title.X + title.Width / 2 - tipSize.Width / 2, 0)).X,
						Control.MousePosition.Y -
						((blockSize.Height / 2) + tipCountLeft * blockSize.Height) - 1);

				int originalTipLocationY = tipLocation.Y;
				// If AdjustTipLocation moved the tip vertically, the tip would no longer line up
				// with the mouse. The blocks are therefore recounted to fit between the mouse and
				// the screen edge that blocked it.
				tipLocation = Views.MonthView.AdjustTipLocation(tipLocation, tipSize);
				if (originalTipLocationY != tipLocation.Y)
				{
					Rectangle tipSide = Visible ?
						Screen.FromRectangle(
						new Rectangle(PointViewToScreen(Point.Empty), Size)).Bounds :
						Screen.PrimaryScreen.Bounds;
					if (originalTipLocationY < tipLocation.Y)
					{
						int j;
						// This counts how many block heights fit above the mouse before the screen
						// top. Left is one less than that, capped by previousCount. Right fills
						// the rest of the seven entries, capped by nextCount.
						for (j = 0; ; j++)
						{
							if (Control.MousePosition.Y - blockSize.Height / 2 - j * blockSize.Height - 1 < tipSide.Top) break;
						}
						tipCountLeft = j == 0 ? 0 : j - 1;
						if (tipCountLeft > previousCount) tipCountLeft = previousCount;
						tipCountRight = 6 - tipCountLeft;
						if (tipCountRight > nextCount) tipCountRight = nextCount;
					}
					else
					{
						int j;
						for (j = 0; ; j++)
						{
							// This is the same count toward the screen bottom, used when the tip
							// was pushed upward.
							if (Control.MousePosition.Y + blockSize.Height / 2 + j * blockSize.Height + 1 > tipSide.Bottom) break;
						}
						tipCountRight = j == 0 ? 0 : j - 1;
						if (tipCountRight > nextCount) tipCountRight = nextCount;
						tipCountLeft = 6 - tipCountRight;
						if (tipCountLeft > previousCount) tipCountLeft = previousCount;
					}

					// The size and Y are rebuilt from the new counts, keeping the adjusted X.
					tipSize = new Size(blockSize.Width + 2, blockSize.Height * (tipCountLeft + 1 + tipCountRight) + 2);
					tipLocation = new Point(tipLocation.X, Control.MousePosition.Y - ((blockSize.Height / 2) + tipCountLeft * blockSize.Height) - 1);
				}

				// 生成格子坐标                                           
				// 初始化格子坐标                                         
				Rectangle[] tipBlocks =
					new Rectangle[tipCountLeft + 1 + tipCountRight];
				// The block rectangles are relative to the tip, stacked from the top with a
				// 1-pixel inset.
				for (int i = 0; i < tipBlocks.Length; i++)
					tipBlocks[i] = new Rectangle(
						1, 1 + i * blockSize.Height,
						blockSize.Width, blockSize.Height);
				// 初始化开始年、开始月                                   
				int tipStartDataYear, tipStartDataMonth;
				// The first entry is found by going back tipCountLeft entries. Year mode subtracts
				// years. Month mode subtracts months with wrap-around: for example, month 2 with
				// left 3 gives month 11 of the previous year.
				if (Data.Owner.FirstMonthInView != Months.Default &&
					Data.Owner.Count == 12)
				{
					tipStartDataYear = dataYear - tipCountLeft;
					tipStartDataMonth = dataMonth;
				}
				else
				{
					if (dataMonth - tipCountLeft < 1)
					{
						tipStartDataYear = Data.Year - 1;
						tipStartDataMonth = Data.Month - tipCountLeft + 12;
					}
					else
					{
						tipStartDataYear = Data.Year;
						tipStartDataMonth = Data.Month - tipCountLeft;
					}
				}
				// 显示提示                                               
				ShowNavTip(tipLocation, tipSize, headerGdiFont,
					maxDataYear, maxDataMonth,
					minDataYear, minDataMonth,
					tipStartDataYear, tipStartDataMonth, isYear, tipBlocks);
				// 显示完毕                                               
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="keyData"></param>
			/// <returns></returns>
			public override bool IsInputKey(Keys keyData)
			{
				// Configured shortcuts are always input keys. Escape and Enter are consumed only
				// when the hosting form has no CancelButton or AcceptButton, so those buttons
				// still work. Tab is never consumed, and every other key is.
				if (Data.Shortcuts != null && Data.Shortcuts.ContainsKey(keyData))
					return true;
				if ((keyData & Keys.KeyCode) == Keys.Escape)
				{
					if (Container != null && Container is ViewControlHost)
					{
						Form form = ((ViewControlHost)Container).Form;
						if (form != null)
							return form.CancelButton == null;
					}
				}
				if ((keyData & Keys.KeyCode) == Keys.Enter)
				{
					if (Container != null && Container is ViewControlHost)
					{
						Form form = ((ViewControlHost)Container).Form;
						if (form != null)
							return form.AcceptButton == null;
					}
				}
				if ((keyData & Keys.KeyCode) == Keys.Tab)
					return false;
				return true;
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="charCode"></param>
			/// <returns></returns>
			public override bool IsInputChar(char charCode)
			{
				if (charCode == '\u001b')
				{
					if (Container != null && Container is ViewControlHost)
					{
						Form form = ((ViewControlHost)Container).Form;
						if (form != null)
							return form.CancelButton == null;
					}
				}
				if (charCode == '\r' || charCode == '\n')
				{
					if (Container != null && Container is ViewControlHost)
					{
						Form form = ((ViewControlHost)Container).Form;
						if (form != null)
							return form.AcceptButton == null;
					}
				}
				if (charCode == '\t')
					return false;
				return true;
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
						// PeekMessage with PM_REMOVE takes the pending keyboard message
						// (WM_KEYFIRST..WM_CHAR) for this window out of the queue, so the shortcut
						// does not also arrive as a character. Returning true marks the key as
						// handled.
						if (IsShortcutKey(keyData))
						{
							MSG msg = default(MSG);
							User32.PeekMessage(ref msg, Handle,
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

			/// <summary>
			/// 
			/// </summary>
			/// <param name="keyData"></param>
			/// <returns></returns>
			protected virtual bool IsShortcutKey(Keys keyData)
			{
				// A linear scan of the shortcut keys that needs an exact match, modifiers
				// included.
				if (Data.Shortcuts != null && Data.Shortcuts.Count > 0)
				{
					foreach (Keys key in Data.Shortcuts.Keys)
					{
						if (key == keyData)
							return true;
					}
				}
				return false;
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="keydata"></param>
			protected virtual void OnShortcuts(Keys keydata)
			{
				// This is reached only after IsShortcutKey matched, so the indexer lookup finds
				// the key.
				switch (Data.Shortcuts[keydata])
				{
					case KeyActions.NextControl:
						MoveFocus(true);
						break;
					case KeyActions.PreviousControl:
						MoveFocus(false);
						break;
					case KeyActions.Now:
						if (Parent != null && Parent is CalendarView)
						{
							(Parent as CalendarView).OnToday();
						}
						break;
					case KeyActions.Clear:
						// Single selection clears SelectedDate. Other modes clear the Selections
						// collection when it exists.
						if (Data.SelectionMode == SelectionMode.One)
						{
							Data.SelectedDate = null;
						}
						else if (Data.Selections != null)
						{
							Data.Selections.Clear();
						}
						break;
				}
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="forward"></param>
			protected virtual void MoveFocus(bool forward)
			{
				// Focus moves to the next or previous control through the container. Without a
				// container this does nothing.
				if (Container != null)
				{
					Container.MoveFocus(forward);
				}
			}
		}
		#endregion
	}
}
