/*
 * Draws a scroll bar arrow button with the theme's scroll bar renderer rather than a generic
 * symbol. The arrow's direction decides two things: the renderer orientation (Left/Right
 * horizontal, Up/Down vertical) and which end button part of the renderer is drawn.
 * ConvertToComponentState turns the button's ButtonState flags into a renderer state. The
 * active-flat and professional themes use different rules for this than the other themes. The
 * enclosing ScrollBar creates one of these for each end and sets the Over flag on both when the
 * pointer enters the bar.
 */
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
	internal partial class ScrollBar
	{
        #region ArrowButton

		internal class ArrowButton : SymbolButton
		{
			#region Constructors
			
			/// <summary>
			/// Defaults to a left-pointing arrow. Both constructors clear ControlStyles.Selectable,
			/// as the owning scroll bar also does for itself.
			/// </summary>
			public ArrowButton()
				: base(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols.Arrow, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.SymbolDirection.Left)
			{
				this.SetStyle(ControlStyles.Selectable, false);
			}

			public ArrowButton(SymbolDirection symbolDirection)
				: base(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols.Arrow, symbolDirection)
			{
				this.SetStyle(ControlStyles.Selectable, false);
			}
			#endregion

			#region Override

			/// <summary>
			/// The getter always reports Arrow. A value assigned here still reaches the base class,
			/// but reading it back returns Arrow.
			/// </summary>
			public override GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols Symbol
			{
				get
				{
					return GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols.Arrow;
				}
				set
				{
					base.Symbol = value;
				}
			}

			protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
			{
				// The theme is created again on each paint from the current UITheme, so a theme
				// switch shows on the next repaint.
				Theme theme = this.UITheme.CreateTheme(this);

				Rectangle rect = this.ClientRectangle;

				// The orientation comes only from the direction. The Normal state passed here is
				// replaced for the one button part that is actually drawn below.
				ScrollBarRender render = new ScrollBarRender(theme,
					ComponentState.Normal,
					(SymbolDirection == GrapeCity.Framework.Spread.InputMan.CellType.Drawing.SymbolDirection.Left || SymbolDirection == GrapeCity.Framework.Spread.InputMan.CellType.Drawing.SymbolDirection.Right) ?
					ScrollBarOrientation.Horizontal : ScrollBarOrientation.Vertical);

				ComponentState currentRenderState = this.ConvertToComponentState(this.ButtonState);

				// Left and Up paint the renderer's upper button, Right and Down its lower button.
				// Any other direction value paints nothing.
				if (SymbolDirection == GrapeCity.Framework.Spread.InputMan.CellType.Drawing.SymbolDirection.Left || SymbolDirection == GrapeCity.Framework.Spread.InputMan.CellType.Drawing.SymbolDirection.Up)
				{
					render.UpperButton.State = currentRenderState;

					render.UpperButton.Draw(e.Context.GdiplusGraphics, rect);
				}
				else if (SymbolDirection == GrapeCity.Framework.Spread.InputMan.CellType.Drawing.SymbolDirection.Right || SymbolDirection == GrapeCity.Framework.Spread.InputMan.CellType.Drawing.SymbolDirection.Down)
				{
					render.LowerButton.State = currentRenderState;

					render.LowerButton.Draw(e.Context.GdiplusGraphics, rect);
				}
			}

			protected override GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState ConvertToComponentState(ButtonState buttonState)
			{
				ComponentState renderState = ComponentState.Normal;

				Theme theme = this.UITheme.CreateTheme(this);

				// In the themed branch, flags are OR'd onto the result, except Over, which
				// replaces everything gathered so far. Example: Inactive|Over|Pushed first ORs
				// Disabled, then Over resets the result to Hover, then Pushed ORs Pressed, ending
				// as Hover|Pressed.
				if (theme is ActiveFlatTheme || theme is ProfessionalTheme)
				{
					// Disabled, Normal, Hover, Clicked
					if ((buttonState & Controls.ButtonState.Inactive) == Controls.ButtonState.Inactive)
					{
						renderState |= ComponentState.Disabled;
					}
					if ((buttonState & Controls.ButtonState.Checked) == Controls.ButtonState.Checked)
					{
						renderState |= ComponentState.Pressed;
					}
					if ((buttonState & Controls.ButtonState.Over) == Controls.ButtonState.Over)
					{
						renderState = ComponentState.Hover;
					}
					if ((buttonState & Controls.ButtonState.Hover) == Controls.ButtonState.Hover)
					{
						renderState |= ComponentState.Hot;
					}
					if ((buttonState & Controls.ButtonState.Pushed) == Controls.ButtonState.Pushed)
					{
						renderState |= ComponentState.Pressed;
					}
				}
				else
				{
					// Disabled, Normal, Pressed
					if ((buttonState & Controls.ButtonState.Inactive) == Controls.ButtonState.Inactive)
					{
						// Here each matching flag overwrites the result, so the last check wins:
						// Pushed beats Hover, Hover beats Over, Over beats Checked, Checked beats
						// Inactive. Example: Over|Pushed gives Pressed.
						renderState = ComponentState.Disabled;
					}
					if ((buttonState & Controls.ButtonState.Checked) == Controls.ButtonState.Checked)
					{
						renderState = ComponentState.Pressed;
					}
					if ((buttonState & Controls.ButtonState.Over) == Controls.ButtonState.Over)
					{
						renderState = ComponentState.Hover;
					}
					if ((buttonState & Controls.ButtonState.Hover) == Controls.ButtonState.Hover)
					{
						renderState = ComponentState.Hot;
					}
					if ((buttonState & Controls.ButtonState.Pushed) == Controls.ButtonState.Pushed)
					{
						renderState = ComponentState.Pressed;
					}
				}

				return renderState;
			}

			protected override void OnMouseCaptureChanged(System.EventArgs e)
			{
				base.OnMouseCaptureChanged(e);
			}
			#endregion
		}
        #endregion
	}
}
