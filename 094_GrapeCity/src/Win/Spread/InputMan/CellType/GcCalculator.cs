namespace GrapeCity.Win.Spread.InputMan.CellType
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Reflection;
	using System.Collections;
	using System.Windows.Forms;
	using System.Resources;
	using System.Globalization;
	using GrapeCity.Framework.Spread.InputMan.CellType.Views;
	using GrapeCity.Win.Views;
	using GrapeCity.Framework.Spread.InputMan.CellType;
	using GrapeCity.Framework.Spread.InputMan.CellType.Forms;
	using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
	using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;

	/// <summary>
	/// 一個原生的Calculator control。
	/// </summary>
	/// <remarks>
	///	<para class="CLASSDescription">
	///	透過因應各種編輯功能的控制項放置於表單上，
	///	開發人員可以輕易地開發出必要的編輯功能。
	///	顯示及编辑计算表达式，如四则运算
	///	表达式支持嵌套、以及插入名称函数
	///	</para>
	/// </remarks>
	[ToolboxItem(true)]
	[DefaultProperty("Text")]
	[DefaultEvent("TextChanged")]
	internal class GcCalculator : ControlBase
	{
		#region Fields
		private ControlBorder _border;
		private CalculatorView _calculatorView;
		private FlatStyle _flatStyle;
		#endregion

		#region Ctor
		/// <summary>
		/// 初始化新執行個體
		/// </summary>
		public GcCalculator()
		{
			// Auto-sizing may shrink as well as grow the control to the border's preferred size.
			SetAutoSizeMode( AutoSizeMode.GrowAndShrink );
			( (IElement)this ).Children.Add( Border );
			// Size is set before the fixed-size styles so the initial 180x180 bounds pass through
			// SetBoundsCore with AutoSize still off.
			Size = DefaulSize;
			// Width and height are fixed only while AutoSize is on; AutoSize's setter keeps this
			// in step.
			SetStyle( ControlStyles.FixedWidth | ControlStyles.FixedHeight, AutoSize );
			// The view's TextChanged must be hooked so TextChanged is raised on this control.
			RegisterEvents();
		}
		#endregion

		#region Override Method

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Unhook the view's TextChanged before disposing the children. LogoutEvents also
				// clears _calculatorView, so the null check below skips the view's Dispose here.
				LogoutEvents();
				if( _border != null )
				{
					_border.Dispose();
				}
				if( _calculatorView != null )
				{
					_calculatorView.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Properties

		/// <summary>
		/// The border is created lazily and owns the calculator view as its single child. It starts
		/// with the classic theme, which matches the default Flat style.
		/// </summary>
		private ControlBorder Border
		{
			get
			{
				if( _border == null )
				{
					_border = new ControlBorder();
					_border.UITheme = new ClassicUITheme();
					_border.Size = DefaulSize;
					_border.Children.Add( CalculatorView );
				}
				return _border;
			}
		}

		/// <summary>
		/// The view is created on first use, so every property that delegates to it forces
		/// creation.
		/// </summary>
		private CalculatorView CalculatorView
		{
			get
			{
				if( _calculatorView == null )
				{
					_calculatorView = new CalculatorView();
					_calculatorView.UITheme = new MSDefaultUITheme();
				}
				return _calculatorView;
			}
		}
		#endregion

		#region [001]CalculatorControl2.公開プロパティ

		/// <summary>
		/// Calculatorのスタイル
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		public CalculatorStyle CalculatorStyle
		{
			get
			{
				return CalculatorView.CalculatorStyle;
			}
			set
			{
				CalculatorView.CalculatorStyle = value;
			}
		}

		/// <summary>
		/// コントロールのサイズを自動調整するかどうか
		/// </summary>
		[
		SRCategory( "Category.Behavior" ),
		SRDescription( "Calculator.AutoSize" ),
		DefaultValue( false ),
		Browsable( true ),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Visible ),
		]
		public override bool AutoSize
		{
			get
			{
				return base.AutoSize;
			}
			set
			{
				base.AutoSize = value;
				// The size is locked while AutoSize is on, so users cannot resize by hand; it is
				// unlocked when AutoSize is turned off.
				SetStyle( ControlStyles.FixedWidth | ControlStyles.FixedHeight, value );
			}
		}

		/// <summary>
		/// Gets or sets the border style for the control.
		/// </summary>
		/// <value>
		/// <para>The border style of the control.</para>
		/// </value>
		/// <exception cref="InvalidEnumArgumentException">
		///    The value assigned is not one of the <see cref="BorderStyle"/> values.
		/// </exception>
		[
		SRCategory( "Category.Appearance" ),
		SRDescription( "Calculator.BorderStyle" ),
		DefaultValue( BorderStyle.Fixed3D ),
		]
		public BorderStyle BorderStyle
		{
			get
			{
				return Border.BorderStyle;
			}
			set
			{
				// Reject values outside the enum, such as a cast integer, before they reach the
				// border.
				if( !Enum.IsDefined( typeof( BorderStyle ), value ) )
				{
					throw new InvalidEnumArgumentException( "value", (int)value, typeof( BorderStyle ) );
				}
				Border.BorderStyle = value;
			}
		}

		/// <summary>
		/// ButtonKeyのリストを返す
		/// </summary>
		[
		SRDescription( "Calculator.ButtonKeys" ),
		Browsable( false ),
		]
		public ArrayList ButtonKeys
		{
			get
			{
				return CalculatorView.ButtonKeys;
			}
		}

		/// <summary>
		/// Buttonのテキスト
		/// </summary>
		[
		SRDescription( "Calculator.ButtonText" ),
		Browsable( false ),
		]
		public ButtonTextCollection ButtonText
		{
			get
			{
				return CalculatorView.ButtonTextCollection;
			}
			set
			{
				CalculatorView.ButtonTextCollection = value;
			}
		}

		/// <summary>
		/// Buttonのshortcutsのコレクション
		/// </summary>
		[
		SRCategory( "Category.Shortcuts" ),
		SRDescription( "Calculator.Shortcuts" ),
		Browsable( false ),
		]
		public CalculatorButtonMappingCollection ButtonMappings
		{
			get
			{
				return CalculatorView.ButtonMappings;
			}
			set
			{
				CalculatorView.ButtonMappings = value;
			}
		}

		/// <summary>
		/// コントロールの使用可、不可を設定します。
		/// </summary>
		[
		SRCategory( "Category.Behavior" ),
		DefaultValue( true )
		]
		public new bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				// Enabled is only pushed to the border and view on a real change, and both follow
				// the control's own state.
				if( base.Enabled != value )
				{
					base.Enabled = value;
					Border.Enabled = value;
					CalculatorView.Enabled = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the appearance of the control.
		/// </summary>
		/// <value>
		///        <para>A <see cref="FlatStyle"/> value (Flat, Popup, Standard, or System). The default is Flat</para>
		/// </value>
		/// <exception cref="InvalidEnumArgumentException">
		///    The assigned value is not one of the <see cref="FlatStyle"/> values.
		/// </exception>
		[
		SRCategory( "Category.Appearance" ),
		SRDescription( "Calculator.FlatStyle" ),
		DefaultValue( FlatStyle.Flat )
		]
		public FlatStyle FlatStyle
		{
			get
			{
				return _flatStyle;
			}
			set
			{
				if( !Enum.IsDefined( typeof( FlatStyle ), value ) )
				{
					throw new InvalidEnumArgumentException( "value", (int)value, typeof( FlatStyle ) );
				}
				// Setting the same style again does nothing and causes no relayout.
				if( _flatStyle != value )
				{
					_flatStyle = value;
					CalculatorView.FlatStyle = value;
					// Flat and Popup share the classic border theme; Standard and System each get
					// their own. The view receives the style itself.
					switch( value )
					{
						case FlatStyle.Flat:
							Border.UITheme = new ClassicUITheme();
							break;
						case FlatStyle.Popup:
							Border.UITheme = new ClassicUITheme();
							break;
						case FlatStyle.Standard:
							Border.UITheme = new StandardUITheme();
							break;
						case FlatStyle.System:
							Border.UITheme = new SystemUITheme();
							break;
						default:
							break;
					}
					// A new theme may change the border thickness, so layout is rerun.
					PerformLayout();
				}
			}
		}

		/// <summary>
		/// コントロールの内部マージンを設定、取得を行います。
		/// </summary>
		[
		SRCategory( "Category.Layout" ),
		SRDescription( "Calculator.Margins" ),
		]
		public Padding Margins
		{
			get
			{
				return CalculatorView.Margins;
			}
			set
			{
				// Every side must be zero or more; a negative side throws and leaves the view
				// unchanged.
				if( value.Left < 0 || value.Top < 0 || value.Right < 0 || value.Bottom < 0 )
				{
					throw new ArgumentException( "Specified argument was out of the range of valid values." );
				}
				CalculatorView.Margins = value;
				// Margins move the view inside the border, so layout and an immediate repaint
				// follow.
				PerformLayout();
				Refresh();
			}
		}

		/// <summary>
		/// Cursorを設定します。
		/// </summary>
		/// <value>使用するカーソル</value>
		[SRCategory( "Category.Appearance" )]
		public override Cursor Cursor
		{
			get
			{
				return base.Cursor;
			}
			set
			{
				if( value != base.Cursor )
				{
					base.Cursor = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the output field height.
		/// </summary>
		[
		SRCategory( "Category.Appearance" ),
		SRDescription( "Calculator.OutputHeight" ),
		DefaultValue( 0 ),
		]
		public int OutputHeight
		{
			get
			{
				return CalculatorView.OutputHeight;
			}
			set
			{
				if( value < 0 )
				{
					throw new ArgumentException( "Invalid value for OutputHeight" );
				}
				CalculatorView.OutputHeight = value;
			}
		}

		/// <summary>
		/// 枠の色を取得、または設定します。
		/// </summary>
		/// <value>一重枠の色</value>
		[
		SRCategory( "Category.Appearance" ),
		SRDescription( "Calendar.SingleBorderColor" )
		]
		public Color SingleBorderColor
		{
			get
			{
				return Border.SingleBorderColor;
			}
			set
			{
				// Transparent is rejected, while Empty falls back to the window frame color. That
				// fallback is also the value ShouldSerializeSingleBorderColor treats as default.
				if( value == Color.Transparent )
				{
					throw new ArgumentException( "Invalid value for SingleBorderColor" );
				}
				if( value == Color.Empty )
				{
					value = SystemColors.WindowFrame;
				}
				Border.SingleBorderColor = value;
			}
		}

		/// <summary>
		/// 出力フィールドが表示されるかのフラグを設定します。
		/// </summary>
		[
		SRCategory( "Category.Appearance" ),
		SRDescription( "Calculator.ShowOutput" ),
		DefaultValue( true ),
		]
		public bool ShowOutput
		{
			get
			{
				return CalculatorView.ShowOutput;
			}
			set
			{
				CalculatorView.ShowOutput = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the control text.
		/// </summary>
		[
		SRCategory( "Category.Appearance" ),
		SRDescription( "Calculator.Text" ),
		Browsable( true ),
		DefaultValue( "0." )
		]
		public override string Text
		{
			get
			{
				return CalculatorView.Text;
			}
			set
			{
				// When the designer first creates the component, it assigns Text; that assignment
				// is skipped so the view keeps its own default text.
				if( DesignMode && DesignerHelper.IsCalledByInitializeNewComponent() )
				{
					return;
				}
				CalculatorView.Text = value;
			}
		}

		/// <summary>
		/// テキストの表示配置を取得及び設定
		/// </summary>
		/// <value>s<see cref="ContentAlignment"/>中の1つの値。既定値は<see cref="ContentAlignment.TopRight"/>。</value>
		/// <exception cref="InvalidEnumArgumentException">指定された値が既定値ではありません。</exception>
		[
		SRCategory( "Category.Appearance" ),
		SRDescription( "Calculator.TextAlign" ),
		DefaultValue( ContentAlignment.TopRight ),
		]
		public ContentAlignment TextAlign
		{
			get
			{
				return CalculatorView.TextAlign;
			}
			set
			{
				if( !Enum.IsDefined( typeof( ContentAlignment ), value ) )
				{
					throw new InvalidEnumArgumentException( "value", (int)value, typeof( ContentAlignment ) );
				}
				CalculatorView.TextAlign = value;
			}
		}

		/// <summary>
		/// Gets or sets a value for the result as a Double.
		/// </summary>
		[
		SRCategory( "Category.Value" ),
		SRDescription( "Calculator.Value" ),
		Browsable( false ),
		ReadOnly( true )
		]
		public object Value
		{
			get
			{
				return CalculatorView.Value;
			}
		}

		/// <summary>
		/// コントロールに設定された背景画像を取得または設定します
		/// </summary>
		[Browsable( true ), EditorBrowsable( EditorBrowsableState.Always )]
		public override Image BackgroundImage
		{
			get
			{
				return base.BackgroundImage;
			}
			set
			{
				// Multi-frame images are normalized first, and the same normalized image is given
				// to both this control and the view.
				value = ImageRender.NormalizeMultipleFrameImage( value );
				base.BackgroundImage = value;
				CalculatorView.BackgroundImage = value;
			}
		}

		/// <summary>
		/// コントロールの背景画像のレイアウトを取得または設定します
		/// </summary>
		public override ImageLayout BackgroundImageLayout
		{
			get
			{
				return base.BackgroundImageLayout;
			}
			set
			{
				base.BackgroundImageLayout = value;
				CalculatorView.BackgroundImageLayout = value;
			}
		}
		#endregion


		#region OverrideProperties
		/// <summary>
		/// コントロールの内部余白を設定、取得を行います。
		/// </summary>
		[Browsable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public new Padding Padding
		{
			get
			{
				return base.Padding;
			}
			set
			{
				base.Padding = value;
			}
		}

		/// <summary>
		/// コントロールの背景色を設定、取得を行います。
		/// </summary>
		/// <value>コントロールの背景色</value>
		public override Color BackColor
		{
			get
			{
				// Reading BackColor also resyncs the view when the base value changed without
				// going through this setter, for example when an ambient parent color changes.
				if( base.BackColor != CalculatorView.BackColor )
				{
					CalculatorView.BackColor = base.BackColor;
				}
				return base.BackColor;
			}
			set
			{
				// Empty maps to the system control color, so the view never receives Color.Empty.
				if( value == Color.Empty )
				{
					value = SystemColors.Control;
				}
				// The view is updated before the base, so BackColorChanged handlers already see
				// the view in step.
				CalculatorView.BackColor = value;
				base.BackColor = value;
			}
		}

		/// <summary>
		/// コントロールのフォントを設定、取得を行います。
		/// </summary>
		/// <value>コントロールのフォント</value>
		[Browsable( true )]
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				// Identity comparison: an equal but distinct Font instance is still pushed to the
				// view.
				if( (Object)value != base.Font )
				{
					CalculatorView.Font = value;
					base.Font = value;
				}
			}
		}

		/// <summary>
		/// コントロールのForeColorを設定、取得を行います。
		/// </summary>
		/// <value>コントロールの文字色</value>
		[
		EditorBrowsable( EditorBrowsableState.Never ),
		Browsable( false )]
		public override Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				// Empty maps to the system control-text color before it reaches the view.
				if( value == Color.Empty )
				{
					value = SystemColors.ControlText;
				}
				CalculatorView.ForeColor = value;
				base.ForeColor = value;
			}
		}
		#endregion

		#region DefaultSize
		/// <summary>
		/// デフォルトサイズを取得します。
		/// </summary>
		/// <remarks>
		/// デフォルトサイズです。
		/// </remarks>
		protected override Size DefaultSize
		{
			get
			{
				return DefaulSize;
			}
		}
		#endregion

		#region Method

		/// <summary>
		/// Set the calculator button style
		/// </summary>
		/// <param name="groups">KeyGroups</param>
		/// <param name="style">CalculatorButtonStyle</param>
		public void SetButtonStyle( KeyGroups groups, CalculatorButtonStyle style )
		{
			CalculatorView.SetButtonStyle( groups, style );
		}

		/// <summary>
		/// Set the calculator button style
		/// </summary>
		/// <param name="groups">KeyGroups</param>
		/// <param name="foreColor">forecolor</param>
		/// <param name="backColor">backcolor</param>
		/// <param name="textEffect">TextEffect</param>
		public void SetButtonStyle( KeyGroups groups, Color foreColor, Color backColor, TextEffect textEffect )
		{
			CalculatorView.SetButtonStyle( groups, foreColor, backColor, textEffect );
		}

		public void AboutBox()
		{
		}
		#endregion

		#region ResetProperty

		/// <summary>
		/// ResetCalculatorStyle
		/// </summary>
		public void ResetCalculatorStyle()
		{
			this.CalculatorStyle.Reset();
		}
		#endregion

		#region ControlBase

		/// <summary>
		/// Retrieves the size of a control.
		/// </summary>
		/// <param name="proposedSize">The custom-sized area for a control. </param>
		/// <returns>
		/// An ordered pair of type <see cref="Size"/> representing the width and height of a rectangle.
		/// </returns>
		public override Size GetPreferredSize( Size proposedSize )
		{
			// The preferred size comes entirely from the border element, which measures the
			// calculator view inside it.
			return ( (IArrangedElement)Border ).GetPreferredSize( proposedSize );
		}

		/// <summary>
		///    The System.Windows.Forms.Control.SetBoundsCore event.
		/// </summary>
		/// <param name="x">	The new <see cref="Control.Left"/> property value of the control.</param>
		/// <param name="y">	The new <see cref="Control.Top"/> property value of the control.</param>
		/// <param name="width"> The new <see cref="Control.Width"/> property value of the control.</param>
		/// <param name="height"> The new <see cref="Control.Height"/> property value of the control.</param>
		/// <param name="specified"> A bitwise combination of the <see cref="BoundsSpecified"/> values. </param>
		/// <remarks>
		///    This method determines which properties are changing, calculates any changes needed to the border, and then calls the base SetBoundsCore method.
		/// </remarks>
		protected override void SetBoundsCore( int x, int y, int width, int height, BoundsSpecified specified )
		{
			Size size = new Size( width, height );
			// Border.Size is only changed when the requested size differs from it, which avoids
			// needless relayout on moves.
			if( size != Border.Size )
			{
				// With AutoSize on and no explicit bounds, a docked control takes its preferred
				// size. An undocked one takes the requested size as the border size.
				if( AutoSize && specified == BoundsSpecified.None )
				{
					if( Dock != DockStyle.None )
					{
						width = PreferredSize.Width;
						height = PreferredSize.Height;
					}
					else
					{
						Border.Size = size;
					}
				}
				else if( !AutoSize )
				{
					Border.Size = size;
				}
			}
			base.SetBoundsCore( x, y, width, height, specified );
		}

		/// <summary>
		///    The System.Windows.Forms.Control.OnGotFocus event.
		/// </summary>
		/// <param name="e">
		/// An <see cref="EventArgs"/> that contains the event data.
		/// </param>
		/// <remarks>
		///    This method is called when the control is receiving focus.
		///    If no element has been given focus, then the calculator view is given focus.
		/// </remarks>
		protected override void OnGotFocus( EventArgs e )
		{
			// On focus, move it into the view unless some inner element already holds keyboard
			// focus.
			if( ( (IElementContainer)this ).Keyboard.FocusedElement == null )
			{
				CalculatorView.Focus();
			}
			base.OnGotFocus( e );
		}

		/// <summary>
		///    The System.Windows.Forms.Control.OnMouseDown event.
		/// </summary>
		/// <param name="e">
		/// An <see cref="MouseEventArgs"/> that contains the event data.
		/// </param>
		/// <remarks>
		///    This method is called when the control is receiving the mouse.
		///    If the control does not contain the focus, then it is given focus.
		/// </remarks>
		protected override void OnMouseDown( MouseEventArgs e )
		{
			// A click anywhere, the border included, pulls focus into the control before the base
			// mouse handling runs.
			if( !ContainsFocus )
			{
				Focus();
			}
			base.OnMouseDown( e );
		}

		/// <summary>
		/// Determines whether the specified key is a regular input key handled by the control.
		/// </summary>
		/// <param name="keyData">The <see cref="Keys"/> values.</param>
		/// <returns>
		/// <b>true</b> if the key is handled by the control; otherwise, <b>false</b>.
		/// </returns>
		protected override bool IsInputKey( Keys keyData )
		{
			if( CalculatorView == null )
			{
				return base.IsInputKey( keyData );
			}

			// Escape and Return are kept as input keys only when the form has no Cancel or Accept
			// button, so the form's button keeps its key; with no form found, the method falls
			// through and returns true.
			if( ( (int)keyData & 0xffff ) == (int)Keys.Escape )
			{
				Form form = FindForm();
				if( form != null )
				{
					return( form.CancelButton == null );
				}
			}
			else if( ( (int)keyData & 0xffff ) == (int)Keys.Return )
			{
				Form form = FindForm();
				if( form != null )
				{
					return( form.AcceptButton == null );
				}
			}
			else if( ( (int)keyData & 0xffff ) == (int)Keys.Tab )
			{
				return false;
			}
			// Every other key, arrows included, goes to the calculator rather than to dialog
			// navigation.
			return true;
		}

		/// <summary>
		/// Determines whether the specified character is an input character handled by the calculator.
		/// </summary>
		/// <param name="charCode">The character or combination of characters to process.</param>
		/// <returns>
		/// <b>true</b> if the character was processed by the control; otherwise, <b>false</b>.
		/// </returns>
		protected override bool IsInputChar( char charCode )
		{
			// Mirrors IsInputKey for characters, but looks up the form through Container rather
			// than FindForm, so with no container the character is kept as input.
			if( charCode == (int)Keys.Escape )
			{
				if( Container != null )
				{
					Control c = Container as Control;
					Form form = c != null ? c.FindForm() : null;
					if( form != null )
					{
						return( form.CancelButton == null );
					}
				}
			}
			else if( charCode == '\r' || charCode == '\n' )
			{
				if( Container != null )
				{
					Control c = Container as Control;
					Form form = c != null ? c.FindForm() : null;
					if( form != null )
					{
						return( form.AcceptButton == null );
					}
				}
			}
			else if( charCode == (int)Keys.Tab )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Routes command keys to the calculator view.
		/// </summary>
		/// <param name="msg">Windows Message</param>
		/// <param name="keyData">KeyData</param>
		/// <returns>bool</returns>
		protected override bool ProcessCmdKey( ref Message msg, Keys keyData )
		{
			// The lazy getter always builds a view, so this branch always forwards and the base
			// handler is reached only if the getter changes.
			if( CalculatorView != null )
			{
				return CalculatorView.ProcessCmdKey( ref msg, keyData );
			}
			return base.ProcessCmdKey( ref msg, keyData );
		}

		/// <summary>
		/// The specified point contained in the control's client area.
		/// </summary>
		/// <param name="point">
		/// Point to be hit-tested.Point to be hit-tested.
		/// </param>
		/// <returns>
		/// <b>True</b> if the point is outside the control’s client area; otherwise, <b>false</b>.
		/// </returns>
		internal override bool NonclientHitTest( Point point )
		{
			// Shrink the client area by the border thickness: 1 pixel per side for FixedSingle, 2
			// for Fixed3D. On a 180x180 client with Fixed3D, only points inside the inner 176x176
			// count as client.
			Rectangle bounds = ClientRectangle;
			switch( BorderStyle )
			{
				case BorderStyle.FixedSingle:
					bounds.Inflate( new Size( -1, -1 ) );
					break;
				case BorderStyle.Fixed3D:
					bounds.Inflate( new Size( -2, -2 ) );
					break;
				case BorderStyle.None:
					break;
			}
			return !bounds.Contains( point );
		}

		internal override ElementMessageDispatchOrder GetElementMessageDispatchOrder( ElementMessage elementMessage )
		{
			// Key-down messages go to this container before its elements; every other message
			// keeps the base order.
			if( KeyboardDevice.IsKeyboardMessage( elementMessage ) && elementMessage == KeyboardDevice.KeyDownMessage )
			{
				return ElementMessageDispatchOrder.AfterContainer;
			}
			return base.GetElementMessageDispatchOrder( elementMessage );
		}
		#endregion

		#region Events

		#region Event Handlers

		private void CalculatorView_TextChanged( object sender, EventArgs e )
		{
			// The view's sender and args are replaced, so subscribers see this control's
			// TextChanged with empty args.
			OnTextChanged( EventArgs.Empty );
		}
		#endregion

		private void RegisterEvents()
		{
			CalculatorView.TextChanged += new EventHandler( CalculatorView_TextChanged );
		}

		private void LogoutEvents()
		{
			// The view is detached here as well, so calling this twice is harmless.
			if( _calculatorView != null )
			{
				_calculatorView.TextChanged -= new EventHandler( CalculatorView_TextChanged );
				_calculatorView = null;
			}
		}

		/// <summary>
		/// Raises the <see cref="Control.ForeColorChanged"/> event
		/// </summary>
		[Browsable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public new event EventHandler ForeColorChanged
		{
			add
			{
				base.ForeColorChanged += value;
			}
			remove
			{
				base.ForeColorChanged -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="Control.AutoSizeChanged"/> event
		/// </summary>
		[Browsable( true ), EditorBrowsable( EditorBrowsableState.Always )]
		public new event EventHandler AutoSizeChanged
		{
			add
			{
				base.AutoSizeChanged += value;
			}
			remove
			{
				base.AutoSizeChanged -= value;
			}
		}
		#endregion

		#region ResetProperty

		/// <summary>
		/// The BackColor should be serialized or not.
		/// </summary>
		/// <returns>
		/// true if the BackColor is not default BackColor; otherwise, false.
		/// </returns>
		protected virtual bool ShouldSerializeBackColor()
		{
			return BackColor != Control.DefaultBackColor;
		}

		/// <summary>
		/// The ForeColor should be serialized or not.
		/// </summary>
		/// <returns>
		/// false
		/// </returns>
		protected virtual bool ShouldSerializeForeColor()
		{
			// ForeColor is never written by the designer.
			return false;
		}

		/// <summary>
		/// The ButtonText should be serialized or not.
		/// </summary>
		/// <returns>
		/// true if the ButtonText is null or has some elements in it; otherwise, false.
		/// </returns>
		protected virtual bool ShouldSerializeButtonText()
		{
			// The collection is written when it is null or not empty; an empty one counts as
			// default.
			return ButtonText == null || ButtonText.Count != 0;
		}

		/// <summary>
		/// Reset button text to a new ButtonTextCollection.
		/// </summary>
		protected virtual void ResetButtonText()
		{
			ButtonText = new ButtonTextCollection();
		}

		/// <summary>
		/// The ButtonMappings should be serialized or not.
		/// </summary>
		/// <returns>
		/// true if the ButtonMappings is null or has some elements in it; otherwise, false.
		/// </returns>
		protected virtual bool ShouldSerializeButtonMappings()
		{
			// Same rule as ButtonText: only an empty collection counts as default.
			return ButtonMappings == null || ButtonMappings.Count != 0;
		}

		/// <summary>
		/// Reset button mappings to a new CalculatorButtonMappingCollection.
		/// </summary>
		protected virtual void ResetButtonMappings()
		{
			ButtonMappings = new CalculatorButtonMappingCollection();
		}

		/// <summary>
		/// The Margins should be serialized or not.
		/// </summary>
		/// <returns>
		/// true if the Margins differ from the default margins; otherwise, false.
		/// </returns>
		protected virtual bool ShouldSerializeMargins()
		{
			// This must stay in step with ResetMargins: 5 on every side is the default.
			return !Margins.Equals( new Padding( 5, 5, 5, 5 ) );
		}

		/// <summary>
		/// Reset margins to a new Padding.
		/// </summary>
		protected virtual void ResetMargins()
		{
			Margins = new Padding( 5, 5, 5, 5 );
		}

		/// <summary>
		/// Reset BackColor to default BackColor.
		/// </summary>
		protected void ResetBackColor()
		{
			BackColor = Control.DefaultBackColor;
		}

		/// <summary>
		/// The CalculatorStyle should be serialized or not.
		/// </summary>
		/// <returns>
		/// true if the CalculatorStyle is not equal to CalculatorStyle.Default; otherwise, false.
		/// </returns>
		protected bool ShouldSerializeCalculatorStyle()
		{
			return !this.CalculatorStyle.Equals( CalculatorStyle.Default );
		}

		/// <summary>
		/// Reset single border color to system window frame color.
		/// </summary>
		public virtual void ResetSingleBorderColor()
		{
			SingleBorderColor = SystemColors.WindowFrame;
		}

		/// <summary>
		/// The SingleBorderColor should be serialized or not.
		/// </summary>
		/// <returns>
		/// true if the SingleBorderColor is not equal to system window frame color; otherwise, false.
		/// </returns>
		protected virtual bool ShouldSerializeSingleBorderColor()
		{
			return SingleBorderColor != SystemColors.WindowFrame;
		}

		/// <summary>
		/// The Size should be serialized or not.
		/// </summary>
		/// <returns>
		/// true if the Size of the control is not equal to DefaulSize; otherwise, false.
		/// </returns>
		protected virtual bool ShouldSerializeSize()
		{
			// Compared against DefaulSize, the same 180x180 the constructor assigns.
			return !Size.Equals( DefaulSize );
		}

		/// <summary>
		/// Reset size to DefaulSize.
		/// </summary>
		protected virtual void ResetSize()
		{
			Size = DefaulSize;
		}
		#endregion

		#region DefauleSize

		/// <summary>
		/// This is static and shared by every instance, and the control and border both start at
		/// 180x180.
		/// </summary>
		internal static Size DefaulSize = new Size( 180, 180 );
		#endregion
	}
}
