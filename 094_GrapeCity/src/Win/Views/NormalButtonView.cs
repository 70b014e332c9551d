/*
 * Implements a side button for an input control, drawn according to the active theme and
 * optionally acting as a toggle. Painting starts in OnPaintControl. It resolves the theme, turns
 * the button's ButtonState into a ComponentState through ConvertToComponentState, draws a
 * theme-specific background, and then draws the image and text inside the content area. Check
 * state lives in a single CheckState field, Checked is derived from it, and CheckedChanged is
 * raised only when that derived boolean flips. Changes made to this class's FlatAppearance are
 * copied onto the base FlatButtonAppearance, which is the object the rendering reads.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using GrapeCity.Framework.Spread.InputMan.CellType;

using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;

using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;

using GrapeCity.Win.Spread.InputMan;
using GrapeCity.Win.Spread.InputMan.CellType;
using ColorScheme = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ColorScheme;
using Button = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Button;
using ButtonState = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonState;
using ControlStyles = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles;
using FlatButtonAppearance = GrapeCity.Win.Spread.InputMan.CellType.FlatButtonAppearance;
using CheckState = System.Windows.Forms.CheckState;

namespace GrapeCity.Win.Views
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
	/// <summary>
	/// 2009-01-07  v5.0 ブラウザと同等のレンダリングをするように変更しました。
	/// </summary>
	internal partial class NormalButtonView : Button, ISideButton
	{
		#region event
		/// <summary>
		/// Static key under which CheckedChanged handlers are stored in the inherited Events list,
		/// so every instance looks handlers up with the same key.
		/// </summary>
		public static readonly object CheckedChangedEvent = new object();
		public event EventHandler CheckedChanged
		{
			add	
			{ 	
				// A null handler is ignored on add, and the same check is made on remove.
				if ( value != null )
				{
					Events.AddHandler( CheckedChangedEvent, value ); 
				}
			}

			remove	
			{ 
				if (value != null)
				{
					Events.RemoveHandler( CheckedChangedEvent, value );
				}
			}
		}

		protected virtual void OnCheckedChanged( object sender, EventArgs e )
		{
			// The lookup yields the combined delegate for the key, or null when nothing is
			// subscribed, so the null check below stops an empty invocation.
			EventHandler checkedChanged = Events[ CheckedChangedEvent ] as EventHandler;

			if ( checkedChanged != null )
			{
				checkedChanged( sender, e );
			}
		}
		#endregion

		#region ISideButton メンバ

		/// <summary>
		/// Placement and visibility defaults: right inside, last among side buttons, always shown.
		/// The setters only store values and trigger no layout or repaint.
		/// </summary>
		private ButtonPosition _position = ButtonPosition.RightInside;

		private SideButtonInnerPosition _innerPosition = SideButtonInnerPosition.Last;

		private ButtonVisibility _visibility = ButtonVisibility.ShowAlways;

		/// <summary>
		/// Fallback for UseVisualStyleBackColor, read only when no delegate was passed to the
		/// constructor.
		/// </summary>
		private bool _useVisualStyleBackColor = true;

		/// <summary>
		/// The delegate may be null, and then UseVisualStyleBackColor falls back to its field. The
		/// button is made non-selectable and mnemonic processing is turned off.
		/// </summary>
		public NormalButtonView( ShouldSideButtonViewUseVisualStyleBackColorDelegate shouldSideButtonViewUseVisualStyleBackColorDelegate )
		{
			this._shouldSideButtonViewUseVisualStyleBackColorDelegate = shouldSideButtonViewUseVisualStyleBackColorDelegate;

			SetStyle( ControlStyles.Selectable, false );

			this.UseMnemonic = false;
		}


		/// <summary>
		/// Stored only. DrawOffice2007Theme reads it to pick how the side-button border is drawn.
		/// </summary>
		public ButtonPosition Position
		{
			get { return _position; }
			set
			{
				if ( this._position != value )
				{
					_position = value;
				}
			}
		}

		public SideButtonInnerPosition InnerPosition
		{
			get { return _innerPosition; }
			set
			{
				if ( this._innerPosition != value )
				{
					_innerPosition = value;
				}
			}
		}

		public ButtonVisibility Visibility
		{
			get { return _visibility; }
			set
			{
				if ( this._visibility != value )
				{
					_visibility = value;
				}
			}
		}

		/// <summary>
		/// The setter keeps the current height, so setting 20 on a 17x23 button gives 20x23. Height
		/// has no setter of its own.
		/// </summary>
		public int ButtonWidth
		{
			get
			{
				return this.Size.Width;
			}
			set
			{
				this.Size = new System.Drawing.Size( value, this.ButtonHeight );
			}
		}

		public int ButtonHeight
		{
			get
			{
				return this.Size.Height;
			}
		}


		[NonSerialized]
		bool _active = false;

		/// <summary>
		/// Repaints only on a real change. Under ActiveFlat or Professional themes, Active together
		/// with Enabled adds the Hot flag in ConvertToComponentState.
		/// </summary>
		public bool Active
		{
			get { return _active; }
			set
			{
				if ( this._active != value )
				{
					this._active = value;
					Refresh();
				}
			}
		}

		/// <summary>
		/// Maps the button's own visual origin into the coordinates of its container.
		/// </summary>
		public System.Drawing.Point LocationOnContainer
		{
			get
			{
				return this.PointVisualToContainer( Point.Empty );
			}
		}

		#endregion

		/// <summary>
		/// Size used when none is set: 17 wide, 23 high.
		/// </summary>
		protected override Size DefaultSize
		{
			get
			{
				return new Size( 17, 23 );
			}
		}

		#region Check Mode

		/// <summary>
		/// Hides the base ButtonState so rendering sees the checked flag. Unless the base state is
		/// Inactive, a Checked CheckState ORs in ButtonState.Checked; for example, Hover becomes
		/// Hover|Checked. Indeterminate adds nothing, even though the Checked property is true for
		/// it.
		/// </summary>
		internal ButtonState ButtonState
		{
			get
			{
				ButtonState renderedState = base.ButtonState;

				if ( renderedState != ButtonState.Inactive )
				{
					if ( this.CheckState == CheckState.Checked )
					{
						renderedState |= ButtonState.Checked;
					}
				}

				return renderedState;
			}

			set { base.ButtonState = value; }
		}


		private CheckState _checkState;

		/// <summary>
		/// The setter records the old Checked value, stores the new state, repaints, and raises
		/// CheckedChanged only if Checked changed. Checked to Indeterminate therefore raises
		/// nothing, because both count as checked.
		/// </summary>
		public CheckState CheckState
		{
			get { return _checkState; }
			set
			{
				if ( this._checkState != value )
				{
					bool oldChecked = this.Checked;
					_checkState = value;
					this.Refresh();

					if ( this.Checked != oldChecked )
					{
						this.OnCheckedChanged( this, EventArgs.Empty );
					}
				}
			}
		}

		/// <summary>
		/// True for both Checked and Indeterminate. Setting true while Indeterminate is a no-op;
		/// setting false always ends in Unchecked via the CheckState setter.
		/// </summary>
		public virtual bool Checked
		{
			get { return this.CheckState != CheckState.Unchecked; }
			set
			{
				if ( this.Checked != value )
				{
					this.CheckState = ( value == true ) ? CheckState.Checked : CheckState.Unchecked;
				}
			}
		}


		private bool _checkOnClick;

		/// <summary>
		/// Consulted only by ModifyCheckState; without it, clicks leave the check state unchanged.
		/// </summary>
		public bool CheckOnClick
		{
			get { return this._checkOnClick; }
			set
			{
				this._checkOnClick = value;
			}
		}

		#endregion

		/// <summary>
		/// Runs after the base handling. When this button is the unhandled destination, holds mouse
		/// capture, and the left button caused the event, keyboard focus moves to the container.
		/// </summary>
		protected override void OnPreviewMouseDown( System.Windows.Forms.MouseEventArgs e, ElementMessageContext context )
		{
			base.OnPreviewMouseDown( e, context );

			if ( context.Destination == this && !context.Handled )
			{
				ElementMouseDevice mouseDevice = Container.Mouse as ElementMouseDevice;

				if ( mouseDevice != null && mouseDevice.CapturedElement == this && e.Button == System.Windows.Forms.MouseButtons.Left )
				{
					Container.Keyboard.Focus();

					// Control.MouseButtons is the set of buttons held right now. The event is
					// marked handled only when that set differs from Left; for example, Left|Right
					// held gives handled, while Left alone lets routing continue.
					if ( e.Button != System.Windows.Forms.Control.MouseButtons )
					{
						context.Handled = true;
					}
				}
			}
		}

		#region レンダリング

		/// <summary>
		/// Starts from the base mapping and adjusts it in stages, with later stages able to
		/// override earlier ones. Disabled is applied last and wins over everything.
		/// </summary>
		protected override GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState ConvertToComponentState( ButtonState buttonState )
		{
		    GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState componentState = base.ConvertToComponentState(buttonState);

			// 00030978 DyedButton の Active 時の色をゴミ箱と合わせる。
			#region 00030978
			Form form = ( Container as System.Windows.Forms.Control ).FindForm();

			// When the owning form lacks focus and the UI theme is ActiveFlat or Professional, the
			// state collapses to Pressed if checked and Normal otherwise, which drops any hover
			// look. A form of null skips this.
			if ( form != null )
			{
				if ( form.ContainsFocus == false )
				{
					if ( UITheme is ActiveFlatUITheme || UITheme is ProfessionalUITheme )
					{
						if ( (buttonState & ButtonState.Checked) == ButtonState.Checked )
						{
							componentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState.Pressed;
						}
						else
						{
							componentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState.Normal;
						}
					}
				}
			}
			#endregion

			Theme theme = UITheme.CreateTheme( this );

			// Office2007: Checked or Pushed map to Pressed. Otherwise Hover is chosen when the
			// mouse is not over this button but the container reports some hot element.
			if ( theme is Office2007Theme )
			{
				if ( ( buttonState & ButtonState.Checked ) == ButtonState.Checked )
				{
					componentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState.Pressed;
				}
				else if ( (buttonState & ButtonState.Pushed ) == ButtonState.Pushed )
				{
					componentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState.Pressed;
				}
				else if ( this.IsMouseOver == false && Container.Mouse.HotElement != null )
				{
					componentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState.Hover;
				}
			}
			else if ( theme is ActiveFlatTheme || theme is ProfessionalTheme )
			{
				// ORs Hot into the existing state rather than replacing it.
				if ( this.Active && this.Enabled )
				{
					componentState = componentState | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState.Hot;
				}
			}
			else if ( theme is FlatTheme )
			{
				// Flat: Pushed and Hover are ORed in as Pressed and Hot. The checked look is not
				// expressed here, because OnPaintControl draws checked flat buttons with a
				// separate renderer.
				if ( (buttonState & ButtonState.Pushed ) == ButtonState.Pushed )
				{
					componentState = componentState | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState.Pressed;
				}
				if ( (buttonState & ButtonState.Hover ) == ButtonState.Hover )
				{
					componentState = componentState | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState.Hot;
				}
				if ( ( buttonState & ButtonState.Checked ) == ButtonState.Checked )
				{
					// Checked状態は別途処理する.
				}
			}
			else
			{
				// Any other theme shows a checked button as Pressed.
				if ( (buttonState & ButtonState.Checked ) == ButtonState.Checked )
				{
					componentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState.Pressed;
				}
			}

			if ( this.Enabled == false )
			{
				componentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState.Disabled;
			}

			return componentState;
		}


		/// <summary>
		/// チェックをONにする。
		/// </summary>
		protected virtual void ModifyCheckState()
		{
			// Does nothing unless CheckOnClick is set. Unchecked goes to Checked, while Checked
			// and Indeterminate both go to Unchecked. Each assignment passes through the
			// CheckState setter, so it repaints and may raise CheckedChanged.
			if ( !this.CheckOnClick ) return;

			switch ( this.CheckState )
			{
				case CheckState.Unchecked:
					this.CheckState = CheckState.Checked;
					break;
				case CheckState.Checked:
					this.CheckState = CheckState.Unchecked;
					break;
				case CheckState.Indeterminate:
					this.CheckState = CheckState.Unchecked;
					break;
			}
		}

		/// <summary>
		/// Two branches. When CanUseUserSetForeground allows it, the user's ForeColor can be used
		/// under Classic or System themes. Otherwise the theme's own colors are used and ForeColor
		/// is ignored. The result stays Color.Empty when no theme case matches or the Office2007
		/// skin is null.
		/// </summary>
		protected override Color GetRenderedForeColor()
		{
			Theme theme = this.UITheme.CreateTheme( this );

			Color color = this.ForeColor;
			Color renderedColor = Color.Empty;
			bool isEnabled = this.Enabled;

			if ( this.CanUseUserSetForeground )
			{
				ClassicTheme classicUITheme = theme as ClassicTheme;
				if ( classicUITheme != null )
				{
					// Classic: an empty or transparent ForeColor falls back to the scheme
					// foreground. Disabled then overrides either choice.
					if ( color.IsEmpty || color == Color.Transparent )
					{
						renderedColor = classicUITheme.ColorScheme.Foreground;
					}
					else
					{
						renderedColor = color;
					}
					if ( isEnabled == false )
					{
						renderedColor = classicUITheme.ColorScheme.DisabledForeground;
					}
				}
				else
				{
					SystemTheme classicTheme = theme as SystemTheme;
					if ( classicTheme != null )
					{
						// System: WindowText is the default, a set ForeColor replaces it, and
						// Transparent defers to the base color. GrayText overrides all of these
						// when disabled.
						renderedColor = SystemColors.WindowText;

						if ( !color.IsEmpty )
						{
							if ( color == Color.Transparent )
							{
								renderedColor = base.GetRenderedForeColor();
							}
							else
							{
								renderedColor = color;
							}
						}
						if ( isEnabled == false )
						{
							renderedColor = SystemColors.GrayText;
						}
					}
				}
			}
			else
			{
				Office2007Theme cosmoUITheme = theme as Office2007Theme;
				if ( cosmoUITheme != null )
				{
					Office2007Skin skin = cosmoUITheme.Skin;
					if ( skin != null )
					{
						renderedColor = isEnabled ? skin.Symbol : skin.SymbolDisabled;
					}
				}
				else
				{
					ActiveFlatTheme activeFlatUITheme = theme as ActiveFlatTheme;
					if ( activeFlatUITheme != null )
					{
						// The component state, including the Hot flag from Active, is cast to
						// ThemeState so the ActiveFlat color table can choose the push-button text
						// color.
						ThemeState state = (ThemeState)this.ConvertToComponentState( this.ButtonState );
						renderedColor = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ActiveFlatTheme.ActiveFlatColorTable.GetPushButtonForeColor( SystemColors.Control, SystemColors.ControlText, state );
					}
					else
					{
						ProfessionalTheme windowsXPUITheme = theme as ProfessionalTheme;
						if ( windowsXPUITheme != null )
						{
							ThemeState state = (ThemeState)this.ConvertToComponentState( this.ButtonState );

							// Both Pressed and Hot must be set, and system colors must be in use,
							// for the mouse-down color. The disabled color needs the state to
							// equal exactly Disabled.
							if ( (state & (ThemeState.Pressed | ThemeState.Hot)) == (ThemeState.Pressed | ThemeState.Hot) && windowsXPUITheme.UseSystemColors )
							{
								renderedColor = windowsXPUITheme.ColorTable.DropDownButtonMouseDownForeColor;
							}
							else if ( state == ThemeState.Disabled )
							{
								renderedColor = windowsXPUITheme.ColorTable.ButtonDisabledForeColor;
							}
							else
							{
								renderedColor = windowsXPUITheme.ColorTable.DropDownButtonForeColor;
							}
						}
						else
						{
							ClassicTheme classicUITheme = theme as ClassicTheme;
							if ( classicUITheme != null )
							{
								renderedColor = classicUITheme.ColorScheme.Foreground;
								if ( isEnabled == false )
								{
									renderedColor = classicUITheme.ColorScheme.DisabledForeground;
								}
							}
							else
							{
								SystemTheme classicTheme = theme as SystemTheme;
								if ( classicTheme != null )
								{
									renderedColor = SystemColors.WindowText;
									if ( isEnabled == false )
									{
										renderedColor = SystemColors.GrayText;
									}
								}
							}
						}
					}
				}
			}

			return renderedColor;
		}

        protected override void OnEnabledChanged(EventArgs e)
        {
            // Refreshed before base handling because GetRenderedBorderColor depends on Enabled.
            this.FlatButtonAppearance.BorderColor = this.GetRenderedBorderColor();

            base.OnEnabledChanged(e);
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            // Same refresh for ForeColor, which also feeds the border color rule.
            this.FlatButtonAppearance.BorderColor = this.GetRenderedBorderColor();

            base.OnForeColorChanged(e);
        }

		/// <summary>
		/// Returns white only when the button is disabled, no border color was set, and ForeColor
		/// is Transparent. In every other case it returns FlatAppearance.BorderColor, which may be
		/// Empty.
		/// </summary>
		internal Color GetRenderedBorderColor()
        {
            if (!this.Enabled && this.FlatAppearance.BorderColor == Color.Empty && this.ForeColor == Color.Transparent)
            {
                return Color.White;
            }
            return this.FlatAppearance.BorderColor;
        }

		protected override Color GetRenderedBackColor()
		{
			// A disabled button always reports the system control color, whatever BackColor holds.
			if ( this.Enabled )
			{
				return this.BackColor;
			}
			return System.Drawing.SystemColors.Control;
		}

		protected override TextFormat CreateTextFormat()
		{
			TextFormat textFormat = base.CreateTextFormat();
			// Keeps the caption on one unwrapped line, which fits a narrow side button.
			textFormat.Multiline = false;
			textFormat.WordWrap = false;

			return textFormat;
		}

		/// <summary>
		/// Paint order matters. The whole client area is filled with the window color, a
		/// theme-specific face is drawn over it, and the image and text come last so they sit on
		/// top.
		/// </summary>
		protected override void OnPaintControl( GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e )
		{
			Theme theme = UITheme.CreateTheme( this );
			ComponentState state = ConvertToComponentState( this.ButtonState );
			Rectangle bounds = ClientRectangle;

			ButtonRender render = new ButtonRender( theme, state, Focused, false );
			render.Padding = Padding;

			ComponentRender.FillRectangle( e.Context.GdiplusGraphics, SystemColors.Window, bounds );

			if ( theme is Office2007Theme )
			{
				// Buttonはイメージとか入る関係で独自処理する.
				DrawOffice2007Theme( theme as Office2007Theme, e.Context.GdiplusGraphics, bounds );
			}
			else if ( theme is ActiveFlatTheme || theme is ProfessionalTheme )
			{
				// The container is null when it is not an EditBase. The condition below reads as
				// Disabled OR (editor present AND editor disabled), because && binds tighter than
				// ||.
				EditBase editControl = Container as EditBase;

				if ( state == ComponentState.Disabled || editControl != null && !editControl.Enabled )
				{
					Color color = SystemColors.Control;

					ActiveFlatTheme activeFlatTheme = theme as ActiveFlatTheme;
					if ( activeFlatTheme != null )
					{
						color = activeFlatTheme.ColorTable.ButtonDisabledBackColor;
					}
					ProfessionalTheme windowsXPTheme = theme as ProfessionalTheme;
					if ( windowsXPTheme != null )
					{
						color = windowsXPTheme.ColorTable.ButtonDisabledBackColor;
					}

					// For a 17x23 button, the outline rectangle becomes 16x22. Inflate(-1,0) then
					// moves X to 1 with width 14, and Width++ gives 15, so the fill spans x 1..15
					// inside the outline.
					if ( editControl != null && editControl.Enabled )
					{
						// Active Flat と WindowsXP の時は外側を一回り囲む.
						bounds.Height--;
						bounds.Width--;

						InputContainer inputContainer = editControl != null ? editControl.TopLevelElement as InputContainer : null;

						if ( inputContainer != null )
						{
							// The highlight outline is drawn only while the input container's
							// border is Hot or Hover.
							if ( inputContainer.GetBorderState() == ComponentState.Hot || inputContainer.GetBorderState() == ComponentState.Hover )
							{
								e.Context.GdiplusGraphics.DrawRectangle( SystemPens.Highlight, bounds );
							}
						}

						bounds.Inflate( -1, 0 );
						bounds.Width++;
						ComponentRender.FillRectangle( e.Context.GdiplusGraphics, color, bounds );
					}
					else
					{
						// With no editor, or a disabled one, the outline uses the control color
						// instead of the highlight, and the fill is sized the same way.
						bounds.Height--;
						bounds.Width--;
						e.Context.GdiplusGraphics.DrawRectangle( SystemPens.Control, bounds );

						bounds.Inflate( -1, 0 );
						bounds.Width++;
						ComponentRender.FillRectangle( e.Context.GdiplusGraphics, color, bounds );
					}
				}
				else if ( (int)state == 0 )
				{
					// A state with no flags is drawn inset by 2 on every side, so 17x23 at (0,0)
					// becomes 13x19 at (2,2).
					bounds.Inflate( -2, -2 );
					render.Draw( e.Context.GdiplusGraphics, bounds );
				}
				else if ( state == ComponentState.Pressed )
				{
					// WindowsXP の時は 外側４ピクセルが細部ボタンの陰になる回さ領域
					Region clip = e.Context.GdiplusGraphics.Clip;
					{
						// The face is drawn at full size but clipped to the 2-pixel inset, which
						// cuts off its outer edge. The previous clip is restored afterwards.
						bounds.Inflate( -2, -2 );
						e.Context.GdiplusGraphics.SetClip( bounds );
						bounds.Inflate( 2, 2 );
						render.Draw( e.Context.GdiplusGraphics, bounds );
					}
					e.Context.GdiplusGraphics.Clip = clip;
				}
				else
				{
					render.Draw( e.Context.GdiplusGraphics, bounds );
				}
			}
			else if ( theme is FlatTheme )
			{
				// Flat: unchecked buttons use the normal renderer. Checked ones are drawn by
				// IM_FlatButtonCheckedTheme with the theme's color scheme.
				if ( this.Checked == false )
				{
					// Checked がfalseの時は通常の Flatボタンとして描かれる.
					render.Draw( e.Context.GdiplusGraphics, bounds );
				}
				else
				{
					ColorScheme colorScheme = ( theme as FlatTheme ).ColorScheme;
					IM_FlatButtonCheckedTheme flatButtonCheckedTheme = new IM_FlatButtonCheckedTheme( colorScheme );
					flatButtonCheckedTheme.Draw( e.Context.GdiplusGraphics, this, bounds );
				}
			}
			else
			{
				render.Draw( e.Context.GdiplusGraphics, bounds );

				// After the face is drawn, the content area is filled with BackColor only when
				// NeedDrawBackground holds.
				if ( this.NeedDrawBackground )
				{
					Rectangle backgroundBounds = render.BoundsComponentToContent( bounds );
					ComponentRender.FillRectangle( e.Context.GdiplusGraphics, BackColor, backgroundBounds );
				}
			}

			// Recomputed from ClientRectangle because the branches above changed bounds in place.
			// ActiveFlat and Professional are inset by 2 again to match their face.
			bounds = ClientRectangle;

			if ( theme is ActiveFlatTheme || theme is ProfessionalTheme )
			{
				// WindowsXP/Active Flat
				bounds.Inflate( -2, -2 );
			}

			bounds = render.BoundsComponentToContent( bounds );

			// Pressed content shifts one pixel right and down when UseContentOffset is on.
			if ( (state & ComponentState.Pressed) == ComponentState.Pressed && this.UseContentOffset )
			{
				bounds.Offset( 1, 1 );
			}

			// Stops before drawing content when the content area is degenerate.
			if ( ComponentRender.IsValidBounds( bounds ) == false ) return;

			Image image = this.Image;
			// An ImageList entry replaces Image when ImageIndex is below the list's count.
			// Disabled buttons then get a grayed copy.
			if ( this.ImageList != null && this.ImageIndex < this.ImageList.Images.Count )
			{
				image = this.ImageList.Images[ this.ImageIndex ];
			}
			if ( this.Enabled == false && image != null )
			{
				image = ImageRender.GrayImage( image );
			}

			TextFormat textFormat = this.CreateTextFormat();

			// Classic lays out image and text together with one alignment and spacing. Otherwise
			// they are drawn separately into the same bounds with their own alignments.
			if ( this.Classic )
			{
				ImageTextRender.Draw( e.Context.GdiplusGraphics, bounds, image, this.Text, this.Font, textFormat, this.GetRenderedForeColor(), this.ContentAlignment, this.TextAttachAlignment, this.ImageTextSpace );
			}
			else
			{
				ImageRender.Draw( e.Context.GdiplusGraphics, image, bounds, this.ImageAlignment, ImageSizeMode.Normal );
				TextRender.Draw( e.Context.GdiplusGraphics, this.Text, this.Font, bounds, this.TextAlignment, textFormat, this.GetRenderedForeColor() );
			}
		}

		/// <summary>
		/// The border is BorderSize+1 thick, so a BorderSize of 1 gives 2 pixels and the inner area
		/// shrinks by 2 on each side. The fill priority is Pushed, then Hover, then Checked, and it
		/// reads the overridden ButtonState so the checked flag is visible.
		/// </summary>
		private void DrawCheckedFlatButtonBackground( System.Drawing.Graphics graphics,GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ColorScheme colorScheme,
			System.Drawing.Rectangle bounds )
		{
			if ( ComponentRender.IsValidBounds( bounds ) == false ) return;

			// Draw the Border
			int borderWidth = this.FlatAppearance.BorderSize + 1;

			// This control dose not have BorderColor. So we must draw it alwayes ControlText ( like "Label" ).
			ComponentRender.DrawBorder( graphics, colorScheme.Frame, bounds, borderWidth );

			bounds.Inflate( -borderWidth, -borderWidth );
			if ( ComponentRender.IsValidBounds( bounds ) == false ) return;

			// Draw the BackColor
			Color color = Color.Empty;
			bool isDarw = false;

			if ( (ButtonState & ButtonState.Pushed) == ButtonState.Pushed )
			{
				isDarw = true;
				if ( this.FlatAppearance.MouseDownBackColor.IsEmpty == false )
				{
					color = this.FlatAppearance.MouseDownBackColor;
				}
				else
				{
					color = colorScheme.DimLight;
				}
			}
			else if ( (ButtonState & ButtonState.Hover) == ButtonState.Hover )
			{
				isDarw = true;
				if ( this.FlatAppearance.MouseOverBackColor.IsEmpty == false )
				{
					color = this.FlatAppearance.MouseOverBackColor;
				}
				else if ( this.FlatAppearance.CheckedBackColor.IsEmpty == true )
				{
					color = colorScheme.DimBackground;
				}
			}
			else if ( (ButtonState & ButtonState.Checked) == ButtonState.Checked )
			{
				isDarw = true;
				if ( this.FlatAppearance.CheckedBackColor.IsEmpty == false )
				{
					color = this.FlatAppearance.CheckedBackColor;
				}
				else
				{
					color = colorScheme.Background;
				}
			}

			if ( isDarw )
			{
				ComponentRender.FillRectangle( graphics, color, bounds );
			}
		}

		/// <summary>
		/// Uses the same state mapping as painting. The background is drawn first, then the border,
		/// which depends on Position and InnerPosition.
		/// </summary>
		private void DrawOffice2007Theme( Office2007Theme theme, System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds )
		{
			ComponentState state = this.ConvertToComponentState( this.ButtonState );
			
			Office2007ThemeHelper.DrawSideButtonBackground( theme, graphics, bounds, state );
			Office2007ThemeHelper.DrawSideButtonBorder( theme, graphics, bounds, state, this.Position, this.InnerPosition );
		}

		#endregion

		private bool NeedDrawBackground
		{
			get
			{
				Theme theme = UITheme.CreateTheme( this );
				// True only when visual-style rendering is on, the theme is a SystemTheme, and the
				// visual-style back color is not used.
				return IMApplication.RenderWithVisualStyles && ( theme is SystemTheme && !this.UseVisualStyleBackColor );
			}
		}

		#region UseVisualStyleBackColor

		private ShouldSideButtonViewUseVisualStyleBackColorDelegate _shouldSideButtonViewUseVisualStyleBackColorDelegate;

		private ShouldSideButtonViewUseVisualStyleBackColorDelegate ShouldSideButtonViewUseVisualStyleBackColorDelegate
		{
			get { return this._shouldSideButtonViewUseVisualStyleBackColorDelegate; }
		}

		public bool UseVisualStyleBackColor
		{
			// A supplied delegate always decides. The setter still stores the field and repaints,
			// but the field is read only when no delegate exists.
			get
			{
				if ( this.ShouldSideButtonViewUseVisualStyleBackColorDelegate != null )
				{
					return this.ShouldSideButtonViewUseVisualStyleBackColorDelegate();
				}

				return this._useVisualStyleBackColor;
			}
			set
			{
				if ( this._useVisualStyleBackColor != value )
				{
					this._useVisualStyleBackColor = value;
					this.Refresh();
				}
			}
		}
		#endregion

		#region FlatAppearance

		private FlatButtonAppearance _flatAppearance;

		public FlatButtonAppearance FlatAppearance
		{
			get
			{
				// Created on first access with its change handler attached once, so later accesses
				// reuse the same instance and subscription.
				if ( this._flatAppearance == null )
				{
					this._flatAppearance = new FlatButtonAppearance();
					this._flatAppearance.PropertyChanged += new PropertyChangedEventHandler( OnFlatAppearancePropertyChanged );
				}
				return this._flatAppearance;
			}
		}

		private void OnFlatAppearancePropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			// Copies the named property onto the base FlatButtonAppearance. BorderColor goes
			// through GetRenderedBorderColor instead of being copied, and unlisted names are
			// ignored.
			switch ( e.PropertyName )
			{
				case "BorderSize":
					this.FlatButtonAppearance.BorderSize = this.FlatAppearance.BorderSize;
					break;
				case "BorderColor":
					this.FlatButtonAppearance.BorderColor = this.GetRenderedBorderColor();
					break;
				case "CheckedBackColor":
					this.FlatButtonAppearance.CheckedBackColor = this.FlatAppearance.CheckedBackColor;
					break;
				case "MouseDownBackColor":
					this.FlatButtonAppearance.MouseDownBackColor = this.FlatAppearance.MouseDownBackColor;
					break;
				case "MouseOverBackColor":
					this.FlatButtonAppearance.MouseOverBackColor = this.FlatAppearance.MouseOverBackColor;
					break;
			}
		}
		#endregion

		bool CanUseUserSetForeground
		{
			get
			{
				Theme theme = this.UITheme.CreateTheme( this );

				EditBase editControl = Container as EditBase;

				// Needs an EditBase container. Then either a SystemTheme with Standard flat style
				// and no visual-style back color, or a ClassicTheme with any flat style except
				// System.
				bool returnValue = editControl != null && ( theme is SystemTheme && editControl.FlatStyle == FlatStyleEx.Standard && !this.UseVisualStyleBackColor || theme is ClassicTheme && editControl.FlatStyle != FlatStyleEx.System );

				return returnValue;
			}
		}

		#region Behavior

		/// <summary>
		/// Plain storage. The setter raises nothing and does not repaint.
		/// </summary>
		private SideButtonBehavior _behavior;

		public SideButtonBehavior Behavior
		{
			get { return _behavior; }
			set { _behavior = value; }
		}

		#endregion
	}
}
