/*
 * Side button of an input editor that draws a symbol under one of several UI themes and reports
 * its position, visibility and active state through ISideButton. OnPaintControl drives painting:
 * it asks ConvertToComponentState for a theme-adjusted state, then draws the background, border,
 * background image and symbol, while Office 2007 themes take a separate helper path.
 * GetRenderedForeColor picks the symbol color per theme and per the editor's FlatStyle. A public
 * FlatAppearance object copies its property changes into the base class's FlatButtonAppearance,
 * and the border color is recomputed when Enabled or ForeColor change.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using System.Drawing.Design;
using System.ComponentModel.Design;

using System.Windows.Forms;

using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;
using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;
using ButtonState = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonState;

namespace GrapeCity.Win.Views
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
	using SymbolButton = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.SymbolButton;
	using FlatButtonAppearance = GrapeCity.Win.Spread.InputMan.CellType.FlatButtonAppearance;
	internal partial class SymbolButtonView : SymbolButton, ISideButton
	{
		/// <summary>
		/// Under ActiveFlat and Professional themes this flag adds Hot to the drawn state; changing
		/// it repaints at once.
		/// </summary>
		[NonSerialized]
		private bool _active;
		private ButtonPosition _position = ButtonPosition.RightInside;
		private SideButtonInnerPosition _innerPosition = SideButtonInnerPosition.Last;
		private ButtonVisibility _visibility = ButtonVisibility.ShowAlways;
		/// <summary>
		/// When present, this delegate decides UseVisualStyleBackColor on every read, so
		/// _useVisualStyleBackColor is then ignored.
		/// </summary>
		private ShouldSideButtonViewUseVisualStyleBackColorDelegate _shouldSideButtonViewUseVisualStyleBackColorDelegate;
		private bool _useVisualStyleBackColor = true;
		private FlatButtonAppearance _flatAppearance;
		private SideButtonBehavior _behavior;

		public SymbolButtonView(ShouldSideButtonViewUseVisualStyleBackColorDelegate shouldSideButtonViewUseVisualStyleBackColorDelegate)
		{
			this._shouldSideButtonViewUseVisualStyleBackColorDelegate = shouldSideButtonViewUseVisualStyleBackColorDelegate;
			// Marked non-selectable; on a left click, OnPreviewMouseDown passes keyboard focus to
			// the container instead.
			SetStyle(GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles.Selectable, false);
			// Stored base padding of -4 per side; the Padding getter adds 1 for ActiveFlat and
			// Professional themes, giving -3 there.
			this.Padding = new Padding( -4 );
		}

		public ButtonPosition Position
		{
			get
			{
				return this._position;
			}
			set
			{
				if (this._position != value)
				{
					this._position = value;
				}
			}
		}

		public SideButtonInnerPosition InnerPosition
		{
			get
			{
				return this._innerPosition;
			}
			set
			{
				if (this._innerPosition != value)
				{
					this._innerPosition = value;
				}
			}
		}

		public ButtonVisibility Visibility
		{
			get
			{
				return this._visibility;
			}
			set
			{
				if (this._visibility != value)
				{
					this._visibility = value;
				}
			}
		}

		public int ButtonWidth
		{
			get
			{
				return this.Size.Width;
			}
			set
			{
				// Only the width changes and the current height is kept, e.g. setting 20 on a
				// 17x23 button gives 20x23.
				this.Size = new Size(value, this.ButtonHeight);
			}
		}
		public int ButtonHeight
		{
			get
			{
				return this.Size.Height;
			}
		}

		public bool Active
		{
			get
			{
				return this._active;
			}
			set
			{
				if (this._active != value)
				{
					this._active = value;
					this.Refresh();
				}
			}
		}

		public Point LocationOnContainer
		{
			get
			{
				// The button's top-left corner expressed in container coordinates.
				return this.PointVisualToContainer(Point.Empty);
			}
		}

		protected override Size DefaultSize
		{
			get
			{
				return new Size( 17, 23 );
			}
		}

		public override Padding Padding
		{
			get
			{
				Padding padding = base.Padding;

				// The theme is created again on each read, so the extra pixel follows whichever
				// theme is current.
				var theme = UITheme.CreateTheme(this);
				if (theme is ActiveFlatTheme || theme is ProfessionalTheme)
				{
					padding += new Padding( 1 );
				}
				return padding;
			}
			set
			{
				base.Padding = value;
			}
		}

		protected override void OnPreviewMouseDown(MouseEventArgs e, ElementMessageContext context)
		{
			base.OnPreviewMouseDown(e, context);
			// Acts only when this button is the target, the event is still unhandled, the mouse
			// device has captured this button and the left button is down.
			if (context.Destination == this && !context.Handled)
			{
				ElementMouseDevice elementMouse = Container.Mouse as ElementMouseDevice;
				if (elementMouse != null && elementMouse.CapturedElement == this && (int)e.Button == (int)MouseButtons.Left)
				{
					Container.Keyboard.Focus();
					// Marked handled only when the set of currently pressed buttons differs from
					// e.Button, e.g. left and right held together; a lone left press stays
					// unhandled.
					if (e.Button != System.Windows.Forms.Control.MouseButtons)
					{
						context.Handled = true;
					}
				}
			}
		}

		protected override ComponentState ConvertToComponentState(ButtonState buttonState)
		{
			var state = base.ConvertToComponentState(buttonState);

			// The container is cast to a WinForms Control so that its form can be found.
			var parentForm = (Container as System.Windows.Forms.Control).FindForm();
			// While the form lacks focus, Hot is shown as Normal under the ActiveFlat and
			// Professional UI themes, which drops the hover highlight.
			if (parentForm != null && !parentForm.ContainsFocus && state == ComponentState.Hot)
			{
				if (UITheme is ActiveFlatUITheme || UITheme is ProfessionalUITheme)
					state = ComponentState.Normal;
			}

			var theme = UITheme.CreateTheme(this);
			// In Office 2007, pushed wins as Pressed; otherwise, when the mouse is over another
			// element of the container rather than this button, the state becomes Hover.
			if (theme is Office2007Theme)
			{
				if ((buttonState & ButtonState.Pushed) == ButtonState.Pushed)
				{
					state = ComponentState.Pressed;
				}
				else if (!IsMouseOver && Container.Mouse.HotElement != null)
				{
					state = ComponentState.Hover;
				}
			}
			else if (theme is ActiveFlatTheme || theme is ProfessionalTheme)
			{
				// Active combines the Hot flag with whatever state the base returned.
				if (Active && Enabled)
				{
					state = state | ComponentState.Hot;
				}
			}

			// Disabled overrides every earlier adjustment.
			if (this.Enabled == false)
			{
				state = ComponentState.Disabled;
			}
			return state;

		}

		protected override void OnPaintControl(PaintEventArgs e)
		{

			var theme = UITheme.CreateTheme(this);

			Rectangle bounds = this.ClientRectangle;
			// The Office 2007 path draws background, border and symbol through the helper and
			// returns, so the background image is not drawn.
			if (theme is Office2007Theme)
			{
				this.DrawOffice2007Theme(theme as Office2007Theme, e.Context.GdiplusGraphics, bounds);
				return;
			}

			var state = this.ConvertToComponentState(ButtonState);
			var render = new ButtonRender(theme, state, this.Focused, false);
			render.Padding = this.Padding;

			// The whole client area is cleared with the window color before the button is drawn
			// over it.
			ComponentRender.FillRectangle(e.Context.GdiplusGraphics, SystemColors.Window, bounds);

			if (theme is ActiveFlatTheme || theme is ProfessionalTheme)
			{
				var editor = Container as EditBase;
				// Disabled drawing applies when either the button or its editor is disabled; the
				// back color comes from the matching theme color table, else SystemColors.Control.
				if (state == ComponentState.Disabled
					|| (editor != null && editor.Enabled == false))
				{

					Color bgColor = SystemColors.Control;
					ActiveFlatTheme activeFlatTheme = theme as ActiveFlatTheme;
					if (activeFlatTheme != null) bgColor = activeFlatTheme.ColorTable.ButtonDisabledBackColor;

					ProfessionalTheme professionalTheme = theme as ProfessionalTheme;
					if (professionalTheme != null) bgColor = professionalTheme.ColorTable.ButtonDisabledBackColor;


					if (editor != null && editor.Enabled == true)
					{
						// Width and height shrink by one because DrawRectangle covers one pixel
						// past the right and bottom edges.
						bounds.Height--; bounds.Width--;

						var topEditor = editor != null ? editor.TopLevelElement as InputContainer : null;
						if (topEditor != null)
						{
							// With the editor enabled, the frame uses the highlight pen only while
							// the top-level InputContainer's border is Hot or Hover.
							if (topEditor.GetBorderState() == ComponentState.Hot || topEditor.GetBorderState() == ComponentState.Hover)
							{ e.Context.GdiplusGraphics.DrawRectangle(SystemPens.Highlight, bounds); }
						}

						// Inflate(-1, 0) moves right by one and narrows by two, then Width++ gives
						// one back; a 17-wide client becomes 16 at x 0, then is filled from x 1
						// with width 15.
						bounds.Inflate(-1, 0); bounds.Width++;
						ComponentRender.FillRectangle(e.Context.GdiplusGraphics, bgColor, bounds);
					}
					else
					{
						bounds.Height--; bounds.Width--;
						// A disabled editor gets a frame in the control color, so no highlight
						// shows.
						e.Context.GdiplusGraphics.DrawRectangle(SystemPens.Control, bounds);
						bounds.Inflate(-1, 0); bounds.Width++;
						ComponentRender.FillRectangle(e.Context.GdiplusGraphics, bgColor, bounds);
					}
				}
				else
				{
					if (state == ComponentState.Normal)
					{
						// In the Normal state the themed button is inset two pixels per side, e.g.
						// 17x23 is drawn as 13x19.
						bounds.Inflate(-2, -2);
					}

					render.Draw(e.Context.GdiplusGraphics, bounds);
				}
			}
			else
			{
				render.Draw(e.Context.GdiplusGraphics, bounds);

				// With visual styles on, the system theme, and no visual-style back color, the
				// content area inset by 4 pixels is painted with BackColor.
				if (this.NeedDrawBackground)
				{
					Rectangle contentBounds = render.BoundsComponentToContent(bounds);
					contentBounds.Inflate(-4, -4);
					ComponentRender.FillRectangle(e.Context.GdiplusGraphics, this.BackColor, contentBounds);
				}
			}

			// The bounds are reset from the client area because the branches above shrank them;
			// the content area for the image and symbol gets a 2-pixel inset under flat themes.
			bounds = this.ClientRectangle;
			if (theme is ActiveFlatTheme || theme is ProfessionalTheme)
			{
				bounds.Inflate(-2, -2);
			}

			bounds = render.BoundsComponentToContent(bounds);

			ImageRender.Draw(e.Context.GdiplusGraphics, this.BackgroundImage, bounds, this.BackgroundImageLayout);

			// A pressed button with content offset shifts the symbol one pixel right and down.
			if ((state & ComponentState.Pressed) == ComponentState.Pressed && this.UseContentOffset)
			{
				bounds.Offset(1, 1);
			}

			// The symbol is skipped when ComponentRender rejects the content bounds.
			if (!ComponentRender.IsValidBounds(bounds)) return;

			SymbolRender symbolRender = new SymbolRender(theme, state, this.Symbol, this.SymbolDirection);
			symbolRender.Draw(e.Context.GdiplusGraphics, bounds, this.GetRenderedForeColor());
		}

		protected override Color GetRenderedForeColor()
		{
			var theme = UITheme.CreateTheme(this);
			Color foreColor = ForeColor;
			Color color = Color.Empty;
			bool enable = this.Enabled;

			// Classic and system themes honor ForeColor only when CanUseUserSetForeground holds;
			// every other case falls to the else branch.
			if (CanUseUserSetForeground)
			{
				var classicTheme = theme as ClassicTheme;
				if (classicTheme != null)
				{
					// Classic theme: an empty or transparent ForeColor falls back to the scheme
					// foreground, and disabled always uses the scheme's disabled color.
					if (foreColor.IsEmpty || foreColor == Color.Transparent)
					{
						color = classicTheme.ColorScheme.Foreground;
					}
					else
					{
						color = foreColor;
					}

					if (enable == false)
					{
						color = classicTheme.ColorScheme.DisabledForeground;
					}
				}
				else
				{
					var systemTheme = theme as SystemTheme;
					if (systemTheme != null)
					{
						// System theme: WindowText by default, the base color for Transparent,
						// ForeColor otherwise, and GrayText when disabled.
						color = SystemColors.WindowText;
						if (!foreColor.IsEmpty)
						{
							if (foreColor == Color.Transparent)
							{
								color = base.GetRenderedForeColor();
							}
							else
							{
								color = foreColor;
							}
						}

						if (enable == false)
						{
							color = SystemColors.GrayText;
						}
					}
				}
			}
			else
			{
				// Office 2007, and any theme not matched below, returns Color.Empty; the Office
				// 2007 drawing path takes no color from here.
				Office2007Theme office2007Theme = theme as Office2007Theme;
				if (office2007Theme == null)
				{
					ActiveFlatTheme activeFlatTheme = theme as ActiveFlatTheme;
					if (activeFlatTheme != null)
					{
						var state = (ThemeState)this.ConvertToComponentState(ButtonState);
						color = ActiveFlatTheme.ActiveFlatColorTable.GetPushButtonForeColor(SystemColors.Control, SystemColors.ControlText, state);
					}
					else
					{
						ProfessionalTheme professionalTheme = theme as ProfessionalTheme;
						if (professionalTheme != null)
						{
							ThemeState state = (ThemeState)this.ConvertToComponentState(this.ButtonState);
							// The mouse-down color applies only when Pressed and Hot are both set
							// and the theme uses system colors.
							if ((state & (ThemeState.Pressed | ThemeState.Hot)) == (ThemeState.Pressed | ThemeState.Hot) && professionalTheme.UseSystemColors)
							{
								color = professionalTheme.ColorTable.DropDownButtonMouseDownForeColor;
							}
							else if (state == ThemeState.Disabled)
							{
								color = professionalTheme.ColorTable.ButtonDisabledForeColor;
							}
							else
							{
								color = professionalTheme.ColorTable.DropDownButtonForeColor;
							}
						}
					}
				}
			}

			return color;

		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			// The border color depends on Enabled, so it is pushed to the base appearance before
			// the base handler runs.
			this.FlatButtonAppearance.BorderColor = this.GetRenderedBorderColor();
			base.OnEnabledChanged(e);
		}

		protected override void OnForeColorChanged(EventArgs e)
		{
			this.FlatButtonAppearance.BorderColor = this.GetRenderedBorderColor();
			base.OnForeColorChanged(e);
		}

		internal Color GetRenderedBorderColor()
		{
			// A disabled button with no explicit border color and a transparent ForeColor gets a
			// white border; otherwise the FlatAppearance color is used as set.
			if (!this.Enabled && this.FlatAppearance.BorderColor == Color.Empty && this.ForeColor == Color.Transparent)
			{
				return Color.White;
			}

			return this.FlatAppearance.BorderColor;
		}


		private void DrawOffice2007Theme(Office2007Theme theme, Graphics graphics, Rectangle bounds)
		{
			ComponentState state = ConvertToComponentState(ButtonState);
			Office2007ThemeHelper.DrawSideButtonBackground(theme, graphics, bounds, state);
			Office2007ThemeHelper.DrawSideButtonBorder(theme, graphics, bounds, state, Position, InnerPosition);
			Office2007ThemeHelper.DrawSymbol(theme, graphics, bounds, state, Symbol, SymbolDirection);
		}

		private bool NeedDrawBackground
		{
			get
			{
				var theme = UITheme.CreateTheme(this);
				return IMApplication.RenderWithVisualStyles && theme is SystemTheme && !this.UseVisualStyleBackColor;
			}
		}

		private bool CanUseUserSetForeground
		{
			get
			{
				var theme = UITheme.CreateTheme(this);
				var editBase = Container as EditBase;
				// Requires an EditBase container. The system theme also needs Standard flat style
				// and no visual-style back color; the classic theme accepts any flat style but
				// System.
				return editBase != null
					&& ( ( theme is SystemTheme && editBase.FlatStyle == FlatStyleEx.Standard && !this.UseVisualStyleBackColor )
					  || ( theme is ClassicTheme && !( editBase.FlatStyle == FlatStyleEx.System ) ) );
			}
		}

		private ShouldSideButtonViewUseVisualStyleBackColorDelegate ShouldSideButtonViewUseVisualStyleBackColorDelegate
		{
			get
			{
				return this._shouldSideButtonViewUseVisualStyleBackColorDelegate;
			}
		}

		public bool UseVisualStyleBackColor
		{
			get
			{
				// When the delegate exists, the stored flag is not read; the setter still stores
				// the value and repaints on change.
				if (this.ShouldSideButtonViewUseVisualStyleBackColorDelegate != null)
				{
					return this.ShouldSideButtonViewUseVisualStyleBackColorDelegate();
				}
				else
				{
					return this._useVisualStyleBackColor;
				}
			}
			set
			{
				if (this._useVisualStyleBackColor != value)
				{
					this._useVisualStyleBackColor = value;
					this.Refresh();
				}
			}
		}


		public FlatButtonAppearance FlatAppearance
		{
			get
			{
				// Created lazily and subscribed once, so changes are forwarded to the base
				// appearance from the first access on.
				if (this._flatAppearance == null)
				{
					this._flatAppearance = new FlatButtonAppearance();

					this._flatAppearance.PropertyChanged += new PropertyChangedEventHandler(OnFlatAppearancePropertyChanged);
				}
				return this._flatAppearance;
			}
		}

		private void OnFlatAppearancePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var id = e.PropertyName;
			// Each known property is copied to the base FlatButtonAppearance, with BorderColor
			// routed through GetRenderedBorderColor so the disabled-and-transparent case shows
			// white; other names are ignored.
			if (id == "BorderSize")
			{
				base.FlatButtonAppearance.BorderSize = this.FlatAppearance.BorderSize;
			}
			else if (id == "BorderColor")
			{
				base.FlatButtonAppearance.BorderColor = this.GetRenderedBorderColor();
			}
			else if (id == "CheckedBackColor")
			{
				base.FlatButtonAppearance.CheckedBackColor = this.FlatAppearance.CheckedBackColor;
			}
			else if (id == "MouseDownBackColor")
			{
				base.FlatButtonAppearance.MouseDownBackColor = this.FlatAppearance.MouseDownBackColor;
			}
			else if (id == "MouseOverBackColor")
			{
				base.FlatButtonAppearance.MouseOverBackColor = this.FlatAppearance.MouseOverBackColor;
			}
		}

		public SideButtonBehavior Behavior
		{
			get
			{
				return this._behavior;
			}
			set
			{
				this._behavior = value;
			}
		}

		#region バインドメソッド


		#endregion
	}
}
