/*
 * Draws a caption-style button whose glyph kind is held in buttonType. Each paint builds a theme
 * for this control and passes the converted button state and that kind to a painter over the whole
 * client area. The default constructor uses Close.
 */
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Views.Controls;
using ButtonBase = GrapeCity.Framework.Views.Controls.ButtonBase;
using ComponentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState;

internal class CaptionButtonControl : ButtonBase
{
	private CaptionButton buttonType;

	public CaptionButtonControl()
		: this(CaptionButton.Close)
	{
	}

	public CaptionButtonControl(CaptionButton buttonType)
	{
		this.buttonType = buttonType;
		SetStyle(GrapeCity.Framework.Views.Controls.ControlStyles.Selectable, value: false);
	}

	public CaptionButton ButtonType
	{
		get
		{
			return buttonType;
		}
		set
		{
			// Assigning the current value skips the erase-and-repaint.
			if (buttonType != value)
			{
				buttonType = value;
				Refresh(erase: true);
			}
		}
	}

	protected override void OnPaintControl(ClipPaintEventArgs e)
	{
		ControlTheme theme = UITheme.CreateTheme(this);
		Rectangle clientRectangle = ClientRectangle;
		new CaptionButtonPainter(theme, ConvertToComponentState(ButtonState), ButtonType).Draw(e.Context.GdiplusGraphics, clientRectangle);
	}
}
