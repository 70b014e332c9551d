/*
 * Draws the form's caption row: the window title text plus the contextual tab group headers from
 * the ribbon's tab group area. The constructor docks a text row, the shared group area and a
 * filling row into one dock panel. RenderContent later reads the laid-out widths of these to
 * decide where the title fits. SetCaption and SetContextualCaption store the text parts and mark
 * the element dirty. ApplyStyleRecursive sets the row height and restyles each group header, and
 * RenderContent composes and draws the title after the base content.
 */
using System.Drawing;
using System.Windows.Forms;

using C1.Framework;
using C1.Win.Ribbon;

internal sealed class CaptionElement : XRibbonElement
{
	#region Fields

	private DockPanel _dockPanel;
	private RowPanel _textArea;
	/// <summary>
	/// Not created here: it is the ribbon's own TabGroupArea, so this row shows that same panel,
	/// and its children are treated as contextual tab groups.
	/// </summary>
	private TabGroupPanel _szArea;
	private RowPanel _leftTextArea;

	private string _caption = string.Empty;
	private string _prefix = string.Empty;

	#endregion

	#region Constructors

	internal CaptionElement(IRibbonItem item)
		: base(item)
	{
		_dockPanel = new DockPanel();
		_textArea = new RowPanel();
		_szArea = ((RibbonControl2)item).TabGroupArea;
		_leftTextArea = new RowPanel();

		Children.Add(_dockPanel);

		// Docking order fixes the layout: the text row sits leftmost, the group headers come right
		// after it, and the fill row takes the remaining width.
		_dockPanel.AddChild(_textArea, System.Windows.Forms.DockStyle.Left); 
		_dockPanel.AddChild(_szArea, System.Windows.Forms.DockStyle.Left);
		_dockPanel.AddChild(_leftTextArea, System.Windows.Forms.DockStyle.Fill);

		this.HitTestable = false;
	}

	#endregion

	#region Public Methods

	public override bool IsDraggable
	{
		get { return false; }
	}

	#endregion

	#region Protected Methods

	protected override System.Windows.Forms.AccessibleRole AccRole
	{
		get { return System.Windows.Forms.AccessibleRole.TitleBar; }
	}

	protected override string AccName
	{
		get { return string.Empty; }
	}

	protected override System.Collections.ArrayList AccChildren
	{
		get
		{
			System.Collections.ArrayList accs = new System.Collections.ArrayList();
			// Only visible groups are reported to accessibility, in their child order.
			foreach (XRibbonContextualTabGroup tg in _szArea.Children)
			{
				if (tg.Visible)
				{
					accs.Add(tg);
				}
			}
			return accs;
		}
	}

	internal RowPanel LeftPanel
	{
		get { return this._textArea; }
	}

	internal RowPanel TabGroups
	{
		get { return this._szArea; }
	}

	internal void SetCaption(string caption)
	{
		// Null is stored as empty so RenderContent can read Length without a check; SetDirty
		// queues a repaint.
		if (caption == null)
		{
			caption = string.Empty;
		}
		this._caption = caption;
		SetDirty();
	}

	internal void SetContextualCaption(string prefix)
	{
		if (prefix == null)
		{
			prefix = string.Empty;
		}
		this._prefix = prefix;
		SetDirty();
	}

	internal void RequestRedraw()
	{
		SetDirty();
	}

	public override Element HitTest(Point p)
	{
		// Outside design mode the base lookup applies. In the designer only the group headers can
		// be hit, after p is shifted into this element's local coordinates.
		if (!this.IsInDesignMode())
		{
			return base.HitTest(p);
		}

		if (!Visible || !Bounds.Contains(p))
		{
			return null;
		}

		p.Offset(-Bounds.X, -Bounds.Y);

		return _szArea.HitTest(p);
	}

	internal override void ApplyStyleRecursive(XStyleSet styleSet)
	{
		RibbonControl2 ribbon = (RibbonControl2)this.RibbonItem;
		RibbonThemeStyle ribbonStyle = ribbon.RibbonStyle;

		this.Style = styleSet[XFormAreaStyles.WindowCaptionArea];

		// only display context groups in caption when visible
		bool isCaptionVisible = false;
		// The row gets the title height only when group headers are enabled and either the frame
		// is active, the Qat check holds, or at least one contextual group is visible; otherwise
		// Height becomes -1.
		if (ribbon.ShowContextualGroupsHeaders)
		{
			if (ribbon.IsHostFrameActive || (ribbon.Qat.Visible && !ribbon.Qat.BelowRibbon != false))
			{
				isCaptionVisible = true;
			}
			else
			{
				foreach (object obj in ribbon.ContextualTabGroups)
				{
					if (((ContextualTabGroup)obj).Visible)
					{
						isCaptionVisible = true;
						break;
					}
				}
			}
		}
		Height = isCaptionVisible ? ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.FormTitleHeight]) : -1;

		_szArea.Style = styleSet[XCommonStyles.SpreadContents];
		foreach (object obj in _szArea.Children)
		{
			XRibbonContextualTabGroup tg = (XRibbonContextualTabGroup)obj;
			tg.ApplyStyle(styleSet);
		}
	}

	protected override void LayoutChildren(Graphics g)
	{
		// "AutoWidth" and "AutoHeight" needs to be disabled here.
		bool enable = true;
		// When the caption row isn't hidden, auto width and height are switched off just for the
		// base layout pass and switched on again afterwards.
		if (((RibbonControl2)this.RibbonItem).IsCaptionRowHidden)
		{
			enable = false;
		}

		if (enable)
		{
			SetFlags(ElementFlags.AutoWidth, false);
			SetFlags(ElementFlags.AutoHeight, false);
		}

		base.LayoutChildren(g);

		if (enable)
		{
			SetFlags(ElementFlags.AutoWidth, true);
			SetFlags(ElementFlags.AutoHeight, true);
		}
	}

	public override void RenderContent(Graphics graphics, Rectangle clipRect)
	{
		base.RenderContent(graphics, clipRect);

		RibbonControl2 ribbon = (RibbonControl2)this.RibbonItem;
		bool captionInSquareBrackets = ribbon.ChildCaptionInSquareBrackets;

		// get and check the caption
		string formTitle = this._caption;
		// Example: caption "Doc1" with prefix "Editor" gives "Editor - Doc1", or "Doc1 - [Editor]"
		// when square brackets are on.
		if (this._prefix.Length > 0)
		{
			if (!captionInSquareBrackets)
				formTitle = this._prefix + " - " + formTitle;
			else
				formTitle = formTitle + " - [" + this._prefix + "]";
		}

		if ((formTitle.Length == 0) || (!ribbon.IsHostFrameActive))
		{
			return; // do not use text area
		}

		RibbonForm form = (RibbonForm)ribbon.WindowHost;
		System.Windows.Forms.HorizontalAlignment align = ribbon.CaptionAlignment;
		// handle RTL mode
		bool rightToLeft = ribbon.IsRtl;
		// In right-to-left mode Left and Right swap, so alignment is mirrored; Center stays as it
		// is.
		if (rightToLeft)
		{
			if (align == System.Windows.Forms.HorizontalAlignment.Left)
			{
				align = System.Windows.Forms.HorizontalAlignment.Right;
			}
			else if (align == System.Windows.Forms.HorizontalAlignment.Right)
			{
				align = System.Windows.Forms.HorizontalAlignment.Left;
			}
		}

		// Horizontal align
		RibbonThemeStyle ribbonStyle = ribbon.RibbonStyle;

		Font font;
		Color color;
		TextFormatFlags flags;
		if (this._szArea.Width > 0)
		{
			// have contextual groups, we need to calc the way to shrink the area
			int maxMenuWidth = this._leftTextArea.Width;
			// The limit is 1.25 times the fill row's width: 200 gives 200 + (200 >> 2) = 250. A
			// text row wider than that hosts the title, inset by szOffset on each side. Otherwise
			// the title goes into the fill row, past the text row and the groups.
			maxMenuWidth += maxMenuWidth >> 2;
			int szOffset = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(4);
			if (this._textArea.Width > maxMenuWidth)
			{
				if (!rightToLeft)
				{
					clipRect.X += szOffset;
				}
				else
				{
					clipRect.X = clipRect.Right - this._textArea.Width + szOffset;
				}
				clipRect.Width = this._textArea.Width - szOffset - szOffset;
			}
			else
			{
				if (!rightToLeft)
				{
					clipRect.X += this._textArea.Width + this._szArea.Width + szOffset;
				}
				clipRect.Width = this._leftTextArea.Width - szOffset - szOffset;
			}
		}
		else
		{
			// no contextual groups, form the text area directly
			int textLeftMargin = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.FormTextOffsetX]);
			// The right margin is half the left one, rounded up: a left offset of 9 gives 5.
			// Centered text shifts by 5 and loses 10; left text shifts by 9 and loses 14; right
			// text shifts by 5 and loses 14.
			int textRightMargin = (textLeftMargin + 1) / 2;
			switch (align)
			{
				case System.Windows.Forms.HorizontalAlignment.Center:
					clipRect.X += textRightMargin;
					clipRect.Width -= textRightMargin + textRightMargin;
					break;
				case System.Windows.Forms.HorizontalAlignment.Left:
					clipRect.X += textLeftMargin;
					clipRect.Width -= textLeftMargin + textRightMargin;
					break;
				case System.Windows.Forms.HorizontalAlignment.Right:
					clipRect.X += textRightMargin;
					clipRect.Width -= textLeftMargin + textRightMargin;
					break;
			}
		}

		if (clipRect.Width < ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(20)) // we should has 20px at least
		{
			return; // not enough space for rendering the text
		}

		font = form.EffectiveCaptionFont;
		color = ribbonStyle.ColorSet[form.IsWindowActive ? StyleColor.FormCaptionText : StyleColor.FormInactiveCaptionText];
		// NoPrefix draws an ampersand in the title literally instead of as an underline marker;
		// EndEllipsis trims text that overflows.
		flags = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;

		int topMargin = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.FormTextOffsetY]);

		clipRect.Height -= topMargin; // has some upper spaces
		clipRect.Y += topMargin;

		// Left needs no flag because it is the default.
		if (align == System.Windows.Forms.HorizontalAlignment.Center)
		{
			flags |= TextFormatFlags.HorizontalCenter;
		}
		else if (align == System.Windows.Forms.HorizontalAlignment.Right)
		{
			flags |= TextFormatFlags.Right;
		}
		if (rightToLeft)
		{
			flags |= TextFormatFlags.RightToLeft;
		}

		TextRenderer.DrawText(graphics, formTitle, font, clipRect, color, flags);
	}

	#endregion
}
