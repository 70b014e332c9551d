/*
 * Holds the border settings of the editor's preview and paints a grey frame around a white inner
 * area. The settings are a pattern, a line style and colour for each outer side and for the two
 * inner lines, and an optional custom border. Setting the pattern, ShowFrame or ShowInnerLines
 * repaints the control. Setting any line style or colour drops the custom border instead, and
 * setting the custom border drops the resolved one.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle;
using FarPoint.Win;

/// <summary>
/// Keeps the control out of the designer Toolbox.
/// </summary>
[ToolboxItem(false)]
internal class BorderPreview : Control
{
	// Methods
	public BorderPreview()
	{
		// All six colours start as the system window-frame colour; the line styles, the pattern
		// and the flags keep their field defaults.
		this.topColor = SystemColors.WindowFrame;
		this.bottomColor = SystemColors.WindowFrame;
		this.leftColor = SystemColors.WindowFrame;
		this.rightColor = SystemColors.WindowFrame;
		this.innerHorizontalColor = SystemColors.WindowFrame;
		this.innerVerticalColor = SystemColors.WindowFrame;
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		Graphics graphics = e.Graphics;
		// The bounds are the client area, not the clip rectangle, so a partial repaint draws the
		// frame and fill in the same place as a full one.
		Rectangle bounds = this.ClientRectangle;
		// The 4-pixel frame pen is disposed as soon as the frame is drawn.
		using (Pen framePen = new Pen(SystemColors.ControlDark, 4f))
		{
			graphics.DrawRectangle(framePen, bounds);
		}
		// The white fill is inset 10 pixels on each side, so a 100 by 80 client area is filled
		// over 80 by 60 starting at (10,10).
		graphics.FillRectangle(Brushes.White, bounds.Left + 10, bounds.Top + 10, bounds.Width - 20, bounds.Height - 20);
	}

	// Properties
	public BorderPattern BorderStyle
	{
		get
		{
			return this.borderStyle;
		}
		set
		{
			this.borderStyle = value;
			// Invalidate queues a repaint; of all the setters, only this one and those of
			// ShowFrame and ShowInnerLines trigger one.
			Invalidate();
		}
	}

	public bool ShowFrame
	{
		get
		{
			return this.showFrame;
		}
		set
		{
			this.showFrame = value;
			Invalidate();
		}
	}

	public bool ShowInnerLines
	{
		get
		{
			return this.showInnerLines;
		}
		set
		{
			this.showInnerLines = value;
			Invalidate();
		}
	}

	public IBorder CustomBorder
	{
		get
		{
			return this.customBorder;
		}
		set
		{
			this.customBorder = value;
			// Replacing the custom border clears the resolved one, so ResolvedBorder reads null
			// right after this setter runs.
			this.resolvedBorder = null;
		}
	}

	public IBorder ResolvedBorder
	{
		get
		{
			return this.resolvedBorder;
		}
	}

	public LineStyle InnerHorizontalLine
	{
		get
		{
			return this.innerHorizontalLine;
		}
		set
		{
			this.innerHorizontalLine = value;
			// Any edit to a line style or colour discards the custom border, so CustomBorder reads
			// null afterwards; these setters do not repaint.
			this.customBorder = null;
		}
	}

	public LineStyle InnerVerticalLine
	{
		get
		{
			return this.innerVerticalLine;
		}
		set
		{
			this.innerVerticalLine = value;
			this.customBorder = null;
		}
	}

	public LineStyle LeftLine
	{
		get
		{
			return this.leftLine;
		}
		set
		{
			this.leftLine = value;
			this.customBorder = null;
		}
	}

	public LineStyle TopLine
	{
		get
		{
			return this.topLine;
		}
		set
		{
			this.topLine = value;
			this.customBorder = null;
		}
	}

	public LineStyle BottomLine
	{
		get
		{
			return this.bottomLine;
		}
		set
		{
			this.bottomLine = value;
			this.customBorder = null;
		}
	}

	public LineStyle RightLine
	{
		get
		{
			return this.rightLine;
		}
		set
		{
			this.rightLine = value;
			this.customBorder = null;
		}
	}

	public Color InnerHorizontalColor
	{
		get
		{
			return this.innerHorizontalColor;
		}
		set
		{
			this.innerHorizontalColor = value;
			this.customBorder = null;
		}
	}

	public Color InnerVerticalColor
	{
		get
		{
			return this.innerVerticalColor;
		}
		set
		{
			this.innerVerticalColor = value;
			this.customBorder = null;
		}
	}

	public Color LeftColor
	{
		get
		{
			return this.leftColor;
		}
		set
		{
			this.leftColor = value;
			this.customBorder = null;
		}
	}

	public Color RightColor
	{
		get
		{
			return this.rightColor;
		}
		set
		{
			this.rightColor = value;
			this.customBorder = null;
		}
	}

	public Color BottomColor
	{
		get
		{
			return this.bottomColor;
		}
		set
		{
			this.bottomColor = value;
			this.customBorder = null;
		}
	}

	public Color TopColor
	{
		get
		{
			return this.topColor;
		}
		set
		{
			this.topColor = value;
			this.customBorder = null;
		}
	}

	// Fields
	private bool showFrame;
	private bool showInnerLines;
	private LineStyle rightLine;
	private LineStyle bottomLine;
	private LineStyle leftLine;
	private LineStyle topLine;
	private LineStyle innerHorizontalLine;
	private LineStyle innerVerticalLine;
	private Color topColor;
	private Color bottomColor;
	private Color leftColor;
	private Color rightColor;
	private Color innerHorizontalColor;
	private Color innerVerticalColor;
	/// <summary>
	/// Backing field for BorderStyle, which the form's click handler reads to pick the preview
	/// layout.
	/// </summary>
	private BorderPattern borderStyle;
	private IBorder resolvedBorder;
	private IBorder customBorder;
}
