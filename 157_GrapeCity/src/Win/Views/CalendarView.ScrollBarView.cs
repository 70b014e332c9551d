/*
 * A vertical scroll bar for the CalendarView. It adds start-page, end-page and "current" buttons
 * to the base arrows. Each button is created lazily by its property through an overridable Create
 * method, and the constructor adds it as a child with click, enter, leave and wheel handlers.
 * Dispose removes the same handlers, disposes those buttons and the tip timer, and then calls the
 * base. OnDataAttach copies the back colour and flat style to the page buttons, and Enabled sets
 * the same state on all three buttons.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Win.Drawing;

namespace GrapeCity.Win.Views
{
	using KeyActions = GrapeCity.Win.Calendar.KeyActions;

	partial class CalendarView
	{
		#region ScrollBarView
		/// <summary>
		/// 
		/// </summary>
		[Serializable]
		internal partial class ScrollBarView : Views.ScrollBarView
		{
			/// <summary>
			/// These backing fields are filled on first access to the matching private properties,
			/// and Dispose checks them directly.
			/// </summary>
			private ButtonView _startPageView = null;
			private ButtonView _endPageView = null;
			private ButtonView _currentView = null;
			private CalendarToolTip _calendarToolTip = null;

			private ButtonView _zoomInView = null;
			private ButtonView _zoomOutView = null;

			/// <summary>
			/// The Tick handler is attached in the constructor and detached in Dispose.
			/// </summary>
			private Timer _tipTimer = new Timer();
			private bool _isInCurrentView = false;
			private bool _isInStartPageView = false;
			private bool _isInEndPageView = false;
			private bool _isInZoomInView = false;
			private bool _isInZoomOutView = false;

			#region 构造函数
			/// <summary>
			/// The base is built as a vertical bar.
			/// </summary>
			public ScrollBarView()
				: base(ScrollBarType.Vertical)
			{
				_tipTimer.Tick += new EventHandler(TipTimerTick);

				StartArrowView.MouseWheel +=
					new MouseEventHandler(ButtonMouseWheel);
				EndArrowView.MouseWheel +=
					new MouseEventHandler(ButtonMouseWheel);

				// The page button's Delay is set to the system double-click time and its Interval
				// to 100.
				StartPageView.Data.Delay = SystemInformation.DoubleClickTime;
				StartPageView.Data.Interval = 100;
				StartPageView.Click += new EventHandler(StartPageViewClick);
				StartPageView.MouseEnter += new EventHandler(StartPageViewMouseEnter);
				StartPageView.MouseLeave += new EventHandler(StartPageViewMouseLeave);
				StartPageView.MouseWheel +=
					new MouseEventHandler(ButtonMouseWheel);
				// Reading StartPageView here creates the button, so it exists before Enabled or
				// OnDataAttach use the field.
				Childs.Add(StartPageView);

				EndPageView.Data.Delay = SystemInformation.DoubleClickTime;
				EndPageView.Data.Interval = 100;
				EndPageView.Click += new EventHandler(EndPageViewClick);
				EndPageView.MouseEnter += new EventHandler(EndPageViewMouseEnter);
				EndPageView.MouseLeave += new EventHandler(EndPageViewMouseLeave);
				EndPageView.MouseWheel +=
					new MouseEventHandler(ButtonMouseWheel);
				Childs.Add(EndPageView);

				CurrentView.Click += new EventHandler(CurrentViewClick);
				CurrentView.MouseEnter += new EventHandler(CurrentViewMouseEnter);
				CurrentView.MouseLeave += new EventHandler(CurrentViewMouseLeave);
				CurrentView.MouseWheel +=
					new MouseEventHandler(ButtonMouseWheel);
				Childs.Add(CurrentView);
			}
			#endregion 构造函数

			#region 销毁前设置
			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					// The tooltip is removed first, then the timer handler, then each button's
					// handlers before the button is disposed.
					DestoryCalendarToolTip();

					if (_tipTimer != null)
					{
						// Removal with a new delegate works because delegates compare equal when
						// their target and method match.
						_tipTimer.Tick -= new EventHandler(TipTimerTick);
						_tipTimer.Dispose();
					}

					if (StartArrowView != null)
						StartArrowView.MouseWheel -=
							new MouseEventHandler(
							ButtonMouseWheel);
					if (EndArrowView != null)
						EndArrowView.MouseWheel -=
							new MouseEventHandler(
							ButtonMouseWheel);

					// The fields are tested instead of the properties, so disposal never creates a
					// button only to destroy it.
					if (_startPageView != null)
					{
						_startPageView.Click -=
							new EventHandler(StartPageViewClick);
						_startPageView.MouseEnter -=
							new EventHandler(StartPageViewMouseEnter);
						_startPageView.MouseLeave -=
							new EventHandler(StartPageViewMouseLeave);
						_startPageView.MouseWheel -=
							new MouseEventHandler(ButtonMouseWheel);
						_startPageView.Dispose();
					}

					if (_endPageView != null)
					{
						_endPageView.Click -=
							new EventHandler(EndPageViewClick);
						_endPageView.MouseEnter -=
							new EventHandler(EndPageViewMouseEnter);
						_endPageView.MouseLeave -=
							new EventHandler(EndPageViewMouseLeave);
						_endPageView.MouseWheel -=
							new MouseEventHandler(ButtonMouseWheel);
						_endPageView.Dispose();
					}

					if (_currentView != null)
					{
						_currentView.Click -=
							new EventHandler(CurrentViewClick);
						_currentView.MouseEnter -=
							new EventHandler(CurrentViewMouseEnter);
						_currentView.MouseLeave -=
							new EventHandler(CurrentViewMouseLeave);
						_currentView.MouseWheel -=
							new MouseEventHandler(ButtonMouseWheel);
						_currentView.Dispose();
					}

					// The zoom buttons only have their handlers removed here.
					if (_zoomInView != null)
					{
						_zoomInView.Click -= new EventHandler(OnZoomInView_Click);
						_zoomInView.MouseEnter -= new EventHandler(OnZoomInView_MouseEnter);
						_zoomInView.MouseLeave -= new EventHandler(OnZoomInView_MouseLeave);
					}
					if (_zoomOutView != null)
					{
						_zoomOutView.Click -= new EventHandler(OnZoomOutView_Click);
						_zoomOutView.MouseEnter -= new EventHandler(OnZoomOutView_MouseEnter);
						_zoomOutView.MouseLeave -= new EventHandler(OnZoomOutView_MouseLeave);
					}
				}
				base.Dispose(disposing);
			}
			#endregion 销毁前设置

			#region 处理选项数据s
			/// <summary>
			/// 
			/// </summary>
			protected override void OnDataAttach()
			{
				// The style values are copied before base.OnDataAttach runs.
				StartPageView.Data.BackColor = Data.BackColor;
				StartPageView.Data.FlatStyle = Data.FlatStyle;

				EndPageView.Data.BackColor = Data.BackColor;
				EndPageView.Data.FlatStyle = Data.FlatStyle;
				base.OnDataAttach();
			}
			#endregion

			#region 选项
			/// <summary>
			/// 
			/// </summary>
			public new ScrollBarData Data
			{
				get
				{
					// A cast, not "as": a data object that is not a ScrollBarData throws here.
					return (ScrollBarData)base.Data;
				}
				set
				{
					base.Data = value;
				}
			}
			#endregion 选项

			#region 继承
			/// <summary>
			/// 
			/// </summary>
			protected override Type DataType
			{
				get
				{
					return typeof(ScrollBarData);
				}
			}

			/// <summary>
			/// 
			/// </summary>
			protected override BaseView.BaseData CreateDefaultData
			{
				get
				{
					// This is the data used when none is assigned; it matches DataType.
					return new ScrollBarData();
				}
			}

			/// <summary>
			/// 是否有效。
			/// </summary>
			/// <remarks>设置为false时，控件变灰无法操作。</remarks>
			public new bool Enabled
			{
				get
				{
					return base.Enabled;
				}
				set
				{
					// The fields are written directly. The constructor's property reads have
					// already created all three buttons.
					_startPageView.Enabled = value;
					_endPageView.Enabled = value;
					_currentView.Enabled = value;
					base.Enabled = value;
				}
			}
			#endregion

			#region 对象定义
			/// <summary>
			/// 
			/// </summary>
			private ButtonView StartPageView
			{
				get
				{
					if (_startPageView == null)
						_startPageView = CreateStartPageView();
					return _startPageView;
				}
			}
			protected virtual ButtonView CreateStartPageView()
			{
				// Overriding these factories changes a button's symbols; the property caches
				// whatever is returned.
				return new ButtonView(ButtonSymbols.ArrowUnderline
					| ButtonSymbols.ArrowDoubleUnderline | ButtonSymbols.ArrowOverline
					| ButtonSymbols.Up);
			}

			/// <summary>
			/// 
			/// </summary>
			private ButtonView EndPageView
			{
				get
				{
					if (_endPageView == null)
						_endPageView = CreateEndPageView();
					return _endPageView;
				}
			}
			protected virtual ButtonView CreateEndPageView()
			{
				return new ButtonView(ButtonSymbols.ArrowUnderline
					| ButtonSymbols.ArrowDoubleUnderline | ButtonSymbols.ArrowOverline
					| ButtonSymbols.Up | ButtonSymbols.Right);
			}

			/// <summary>
			/// 
			/// </summary>
			private ButtonView CurrentView
			{
				get
				{
					if (_currentView == null)
						_currentView = CreateCurrentView();
					return _currentView;
				}
			}
			protected virtual ButtonView CreateCurrentView()
			{
				return new ButtonView(ButtonSymbols.Dot);
			}
			#endregion

			#region 点击缩放按钮触发的事件
			/// <summary>
			/// 
			/// </summary>
			public event EventHandler ZoomInButtonClick;

			/// <summary>
			/// 
			/// </summary>
			public event EventHandler ZoomOutButtonClick;
			#endregion

			#region StyleChanged触发的事件
			/// <summary>
			/// StyleChanged时触发的事件
			/// </summary>
			public event EventHandler StyleChanged;
			#endregion StyleChanged触发的事件

			#region 点击返回目前触发的事件
			/// <summary>
			/// 
			/// </summary>
			public event EventHandler CurrentButtonClick;
			#endregion
		}
		#endregion
	}
}
