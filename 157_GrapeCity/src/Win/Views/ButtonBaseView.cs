/*
 * Turns mouse, keyboard, focus and capture events into a set of ButtonState flags that decide how
 * the button is drawn, and raises Click when Space is released or, with auto-repeat, on a left
 * press and then from a timer. The nested ButtonBaseData holds the button's settings and, while
 * attached, pushes changes straight into the view's ButtonState and ColorData and repaints it.
 * Attaching data copies its ShowFocusRect setting into ButtonState, and detaching resets press
 * state, timer and colors. The private fields are shared across handlers: for example, _mouseUp is
 * set in OnMouseUp and read in OnCaptureChanged.
 */
namespace GrapeCity.Win.Views
{
	using System;
	using System.Drawing.Design;
	using System.Xml.Serialization;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing;
	using GrapeCity.Win.Common;
	using GrapeCity.Win.Drawing;
	using GrapeCity.Win.Calendar;
	using GrapeCity.Win.Drawing.Design;
	using GrapeCity.Win.Resources;
	using ButtonState = GrapeCity.Win.Drawing.ButtonState;
	using TextFormatFlags = GrapeCity.Win.Drawing.TextFormatFlags;

	/// <summary>
	/// ボタンの表示を行う基本クラスです。
	/// </summary>
	internal class ButtonBaseView : BaseView
	{
		/// <summary>
		/// Auto-repeat timer: started on a left press when Delay or Interval is nonzero, and
		/// stopped on release, capture loss or detach; each tick runs TimerTick.
		/// </summary>
		private Timer _timer = new Timer();
		/// <summary>
		/// True while Space is held down, so that key auto-repeat pushes only once and timer ticks
		/// raise no clicks meanwhile.
		/// </summary>
		private bool _keypressing = false;
		/// <summary>
		/// True while the timer is still waiting out the initial Delay; the first tick clears it
		/// and switches to Interval.
		/// </summary>
		private bool _isDelay = false;
		/// <summary>
		/// Set on a right-button release so that OnCaptureChanged can take capture back if the left
		/// button is still down.
		/// </summary>
		private bool _mouseUp = false;
		private ColorData _colorData = new ColorData();
		private ButtonState _buttonState = ButtonState.ShowFocusRect;

		/// <summary>データ。</summary>
		public new ButtonBaseData Data
		{
			get { return (ButtonBaseData)base.Data; }
			set { base.Data = value; }
		}

		/// <summary>データのタイプを取得します。</summary>
		protected override Type DataType
		{
			get { return typeof(ButtonBaseData); }
		}

		/// <summary>既定のデータを作成します。</summary>
		protected override BaseData CreateDefaultData
		{
			get { return new ButtonBaseData(); }
		}

		/// <summary>データがアタッチされたときに発生します。</summary>
		protected override void OnDataAttach()
		{
			// Only the ShowFocusRect bit is changed; other flags keep their values.
			if (Data.ShowFocusRect)
				ButtonState |= ButtonState.ShowFocusRect;
			else
				ButtonState = ButtonState & ~ButtonState.ShowFocusRect;
		}

		/// <summary>データがデタッチされたときに発生します。</summary>
		protected override void OnDataDetach()
		{
			// Resets all press state before the base detach runs: stops the timer, clears the key
			// flag, then rebuilds ButtonState from Normal plus the data's ShowFocusRect setting,
			// and copies the data's colors into ColorData.
			_timer.Stop();
			_keypressing = false;
			_isDelay = false;
			ButtonState = ButtonState.Normal;
			if (Data.ShowFocusRect)
				ButtonState |= ButtonState.ShowFocusRect;
			else
				ButtonState = ButtonState & ~ButtonState.ShowFocusRect;
			_colorData.BackColor = Data.BackColor;
			_colorData.ForeColor = Data.ForeColor;
			base.OnDataDetach();
		}

		/// <summary>テーマの状態を取得します。</summary>
		protected ThemeState ThemeState
		{
			get
			{
				// Maps flags to theme states: Pushed gives Pressed, Hover gives Hot, and a
				// disabled view adds Disabled, so Pushed|Hover on an enabled view yields
				// Pressed|Hot.
				ThemeState state = (ButtonState & ButtonState.Pushed) == ButtonState.Pushed ? ThemeState.Pressed : 0;
				if ((ButtonState & ButtonState.Hover) == ButtonState.Hover) state |= ThemeState.Hot;
				if (!Enabled) state |= ThemeState.Disabled;

				return state;
			}
		}

		/// <summary>ボタンの状態を取得します。</summary>
		protected ButtonState ButtonState
		{
			get { return _buttonState; }
			set
			{
				_buttonState = value;
			}
		}

		/// <summary>カラー情報を取得します。</summary>
		protected ColorData ColorData
		{
			get { return _colorData; }
		}

		/// <summary>ButtonBaseViewクラスの新しいインスタンスを初期化します。</summary>
		public ButtonBaseView()
		{
			SetStyle(ViewStyles.StandardDoubleClick, false);
			// Hooked once here; the timer is disposed in Dispose.
			_timer.Tick += new EventHandler(TimerTick);
		}

		/// <summary>
		/// アンマネージ リソースを解放し、オプションでマネージ リソースも解放します。
		/// </summary>
		/// <param name="disposing">マネージ リソースとアンマネージ リソースの両方を解放する場合は true。アンマネージ リソースだけを解放する場合は false。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_timer != null)
				{
					_timer.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>クリック処理を実行します。</summary>
		public void PerformClick()
		{
			OnClick(EventArgs.Empty);
		}

		/// <summary>文字がキーストロークであるかどうかを判断します。</summary>
		/// <param name="charCode">調べる文字。</param>
		/// <returns>文字がキーストローク入力である場合は true。それ以外の場合は false。</returns>
		public override bool IsInputChar(char charCode)
		{
			// Every character is reported as an input character.
			return true;
		}

		/// <summary>コントロールのウィンドウ プロシージャを処理します。</summary>
		/// <param name="m">Windows 関数から発行された Message。</param>
		public override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				// Right and middle button releases, both client and non-client, are turned into
				// OnMouseUp calls and then given to DefWindowProc instead of base.WndProc; all
				// other messages go to the base.
				case NativeConstants.WM_RBUTTONUP:
				case NativeConstants.WM_NCRBUTTONUP:
					WmMouseUp(ref m, MouseButtons.Right);
					DefWindowProc(ref m);
					break;
				case NativeConstants.WM_MBUTTONUP:
				case NativeConstants.WM_NCMBUTTONUP:
					WmMouseUp(ref m, MouseButtons.Middle);
					DefWindowProc(ref m);
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}

		/// <summary>WM_MBUTTONUP, WM_RBUTTONUP を処理します。</summary>
		/// <param name="m">処理する Message。</param>
		/// <param name="button">押されたボタン。MouseButtons.Left、MouseButtons.Right、または MouseButtons.Middle のいずれか。</param>
		private void WmMouseUp(ref Message m, MouseButtons button)
		{
			// The low word of LParam is x and the high word is y, so LParam 0x00140032 gives the
			// point (50, 20); clicks and wheel delta are passed as 0.
			Point point = new Point(NativeMethods.LoWord(m.LParam), NativeMethods.HiWord(m.LParam));

			OnMouseUp(new MouseEventArgs(button, 0, point.X, point.Y, 0));
		}

		/// <summary>
		/// Only the left button pushes the button; if capture cannot be taken, the method returns
		/// without calling the base handler.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (((int)e.Button & (int)MouseButtons.Left) == (int)MouseButtons.Left)
			{
				Capture = true;
				if (!Capture)
				{
					return;
				}
				if ((ButtonState & ButtonState.Pushed) != ButtonState.Pushed)
				{
					ButtonState |= ButtonState.Pushed;
					Refresh(ClientRectangle, true, false, false);
				}
				// With auto-repeat, one click is raised at once on the press and StandardClick is
				// turned off until OnCaptureChanged turns it back on. The timer first waits Delay
				// if that is nonzero, otherwise Interval: with Delay 500 and Interval 100, a click
				// comes at the press, again after 500 ms, then every 100 ms.
				if ((Data.Delay != 0) || (Data.Interval != 0))
				{
					SetStyle(ViewStyles.StandardClick, false);
					OnClick(EventArgs.Empty);
					if (Data.Delay != 0)
					{
						if (_timer.Enabled) _timer.Stop();
						_timer.Interval = Data.Delay;
						_isDelay = true;
					}
					else
					{
						_timer.Interval = Data.Interval;
						_isDelay = false;
					}
					_timer.Start();
				}
			}
			base.OnMouseDown(e);
		}


		/// <summary>
		/// A left release drops capture, clears Pushed and stops repeating; a right release only
		/// marks _mouseUp for OnCaptureChanged.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (((int)e.Button & (int)MouseButtons.Left) == (int)MouseButtons.Left)
			{
				Capture = false;
				if ((ButtonState & ButtonState.Pushed) != 0)
				{
					ButtonState &= ~ButtonState.Pushed;
					Refresh(ClientRectangle, true, false, false);
				}
				if (_timer != null) _timer.Stop();
			}
			if (((int)e.Button & (int)MouseButtons.Right) == (int)MouseButtons.Right)
				_mouseUp = true;
			base.OnMouseUp(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Repaints only when the hover state actually flips, so moves inside or outside the
			// button cause no redraw.
			bool hover = ClientRectangle.Contains(e.X, e.Y);
			if (hover && ((ButtonState & ButtonState.Hover) != ButtonState.Hover))
			{
				ButtonState |= ButtonState.Hover;
				Refresh(ClientRectangle, true, false, false);
			}
			else if (!hover && ((ButtonState & ButtonState.Hover) == ButtonState.Hover))
			{
				ButtonState &= ~ButtonState.Hover;
				Refresh(ClientRectangle, true, false, false);
			}
			base.OnMouseMove(e);
		}

		/// <summary>MouseEnter を処理します。</summary>
		/// <param name="e">イベントデータ。</param>
		public override void OnMouseEnter(EventArgs e)
		{
			if ((ButtonState & ButtonState.Hover) != ButtonState.Hover)
			{
				ButtonState |= ButtonState.Hover;
				Refresh(ClientRectangle, true, false, false);
			}
			base.OnMouseEnter(e);
		}

		/// <summary>MouseLeave を処理します。</summary>
		/// <param name="e">イベントデータ。</param>
		public override void OnMouseLeave(EventArgs e)
		{
			if ((ButtonState & ButtonState.Hover) == ButtonState.Hover)
			{
				ButtonState &= ~ButtonState.Hover;
				Refresh(ClientRectangle, true, false, false);
			}
			base.OnMouseLeave(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Space pushes the button once per press; Enter is kept from the base handler.
			if (e.KeyCode == Keys.Space)
			{
				if (!_keypressing)
				{
					_keypressing = true;
					ButtonState |= ButtonState.Pushed | ButtonState.Hover;
					Refresh(ClientRectangle, true, false, false);
				}
			}

			if (e.KeyCode != Keys.Enter)
				base.OnKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			// Clears Pushed and Hover, then sets Hover again only if the mouse pointer, converted
			// from screen to view coordinates, is inside the button; without a Container, hover
			// stays cleared. Space raises Click on release, Enter does not.
			if ((e.KeyCode == Keys.Space) || (e.KeyCode == Keys.Enter))
			{
				_keypressing = false;
				ButtonState &= ~(ButtonState.Pushed | ButtonState.Hover);
				bool hover = (Container != null) && ClientRectangle.Contains(PointScreenToView(Control.MousePosition));
				if (hover && ((ButtonState & ButtonState.Hover) != ButtonState.Hover)) ButtonState |= ButtonState.Hover;
				else if (!hover && ((ButtonState & ButtonState.Hover) == ButtonState.Hover)) ButtonState &= ~ButtonState.Hover;
				if (e.KeyCode != Keys.Enter) OnClick(EventArgs.Empty);
				Refresh();
			}
			base.OnKeyUp(e);
		}

		protected override void OnCaptureChanged(EventArgs e)
		{
			// Turns StandardClick back on after OnMouseDown turned it off for auto-repeat.
			SetStyle(ViewStyles.StandardClick, true);
			// After a right-button release while the left button is still held, capture is taken
			// back and the press goes on without clearing Pushed.
			if (_mouseUp)
			{
				_mouseUp = false;
				if (((int)Control.MouseButtons & (int)MouseButtons.Left) == (int)MouseButtons.Left)
				{
					Capture = true;
					return;
				}
			}

			if ((ButtonState & ButtonState.Pushed) == ButtonState.Pushed)
			{
				if (_timer != null) _timer.Stop();
				ButtonState &= ~ButtonState.Pushed;
				Refresh(ClientRectangle, true, false, false);
			}
			base.OnCaptureChanged(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			ButtonState |= ButtonState.Focus;
			Refresh(ClientRectangle, true, false, false);
			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			// Clears the key flag so that, after focus moves away mid-press, the next Space press
			// pushes again and timer ticks can click.
			_keypressing = false;
			ButtonState &= ~ButtonState.Focus;
			Refresh(ClientRectangle, true, false, false);
			base.OnLostFocus(e);
		}

		/// <summary>
		/// Ignores ticks until the Container's handle exists. Clicks only while both Hover and
		/// Pushed are set, so dragging the pointer off the button pauses repeating without stopping
		/// the timer.
		/// </summary>
		public void TimerTick(Object sender, EventArgs e)
		{
			if ((Container == null) || !Container.IsHandleCreated) return;
			if (((ButtonState & ButtonState.Hover) != 0) &&
				((ButtonState & ButtonState.Pushed) != 0))
			{
				if (Enabled && Visible)
				{
					if (_isDelay)
					{
						_isDelay = false;
						_timer.Stop();
						// After the initial delay, ticks use Interval; if Interval is zero or
						// negative, Delay is reused, so Delay 400 with Interval 0 repeats every
						// 400 ms.
						_timer.Interval = Data.Interval <= 0 ? Data.Delay : Data.Interval;
						_timer.Start();
					}
					// No timer clicks while Space is held.
					if (!_keypressing) OnClick(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// 基本ボタン View データの実装を定義します。
		/// </summary>
		[Serializable]
		internal class ButtonBaseData : BaseViewData
		{
			/// <summary>
			/// Most setters compare against the current value first, so assigning an unchanged
			/// value triggers no repaint.
			/// </summary>
			private FlatStyle _flatStyle = FlatStyle.Standard;
			private TextFormat _textFormat = null;
			private bool _showFocusRect = true;
			private int _delay = 0;
			private int _interval = 0;
			private bool _classic = true;
			private ContentAlignment _imageAlignment = ContentAlignment.MiddleCenter;

			/// <summary>クラッシック（コンポジットスイッチ）の場合に使用。</summary>
			public virtual bool Classic
			{
				get { return _classic; }
				set
				{
					if (_classic != value)
					{
						_classic = value;
						if (IsAttached) View.Refresh();
					}
				}
			}

			/// <summary>イメージの配置。</summary>
			public virtual ContentAlignment ImageAlignment
			{
				get { return _imageAlignment; }
				set
				{
					if (_imageAlignment != value)
					{
						_imageAlignment = value;
						// Image alignment only triggers a repaint when the button is not in
						// Classic mode.
						if (IsAttached && !Classic) View.Refresh();
					}
				}
			}

			/// <summary>ボタンのスタイル。</summary>
			public virtual FlatStyle FlatStyle
			{
				get { return _flatStyle; }
				set
				{
					if (_flatStyle != value)
					{
						_flatStyle = value;
						if (IsAttached) View.Refresh();
					}
				}
			}

			/// <summary>テキスト書式。</summary>
			public virtual TextFormat TextFormat
			{
				get
				{
					// Created lazily through the setter, so the change handler is hooked up.
					if (_textFormat == null) TextFormat = new TextFormat();
					return _textFormat;
				}
				set
				{
					if (_textFormat != value)
					{
						// Unhooks the old format, hooks the new one, then repaints once for the
						// swap itself.
						if (_textFormat != null) _textFormat.PropertyChanged -= TextFormatPropertyChanged;
						_textFormat = value;
						if (_textFormat != null) _textFormat.PropertyChanged += TextFormatPropertyChanged;
						TextFormatPropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
					}
				}
			}

			/// <summary>フォーカスを表示するかどうか。</summary>
			public virtual bool ShowFocusRect
			{
				get { return _showFocusRect; }
				set
				{
					if (_showFocusRect != value)
					{
						_showFocusRect = value;
						if (IsAttached)
						{
							// Writes the flag straight into the attached view's ButtonState,
							// matching what OnDataAttach does.
							if (_showFocusRect)
								((ButtonBaseView)View).ButtonState |= ButtonState.ShowFocusRect;
							else
								((ButtonBaseView)View).ButtonState &= ~ButtonState.ShowFocusRect;
							View.Refresh();
						}
					}
				}
			}

			/// <summary>初期リピートの遅延 (ミリ秒単位) です。</summary>
			public virtual int Delay
			{
				// Read only on the next mouse down or timer tick, so changing it causes no
				// repaint.
				get { return _delay; }
				set { _delay = value; }
			}

			/// <summary>繰り返しの間隔 (ミリ秒単位) です。</summary>
			public virtual int Interval
			{
				get { return _interval; }
				set { _interval = value; }
			}

			/// <summary>ボタンの背景色。</summary>
			public override Color BackColor
			{
				get
				{
					return base.BackColor;
				}
				set
				{
					// Keeps the view's ColorData in step with the data while attached;
					// OnDataDetach also copies the color over.
					if (IsAttached) ((ButtonBaseView)View)._colorData.BackColor = value;
					base.BackColor = value;
				}
			}

			/// <summary>ボタンの前景色。</summary>
			public override Color ForeColor
			{
				get
				{
					return base.ForeColor;
				}
				set
				{
					if (IsAttached) ((ButtonBaseView)View)._colorData.ForeColor = value;
					base.ForeColor = value;
				}
			}

			/// <summary>
			/// <see cref="ButtonBaseData"/> クラスの新しいインスタンスを初期化します。
			/// </summary>
			public ButtonBaseData()
			{
				// The first TextFormat access creates the format before its defaults are set.
				BackColor = SystemColors.Control;
				TextFormat.AlignHorizontal = AlignHorizontal.Center;
				TextFormat.AlignVertical = AlignVertical.Middle;
				TextFormat.FormatFlags = TextFormatFlags.LineLimit;
				TextFormat.TextEffect = TextEffect.None;
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					// The text format created or assigned here is disposed with the data.
					if (_textFormat != null) _textFormat.Dispose();
				}
				base.Dispose(disposing);
			}

			/// <summary>
			/// プロパティ変更ハンドラです。
			/// </summary>
			/// <param name="sender">イベント発行元のインスタンス</param>
			/// <param name="e">PropertyChangedEventArgs</param>
			[Browsable(false)]
			public void TextFormatPropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				// Any change on the text format repaints the attached view.
				if (IsAttached)
					View.Refresh();
			}
		}
	}
}
