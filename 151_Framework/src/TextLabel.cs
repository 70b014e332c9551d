/*
 * Draws Text inside the client area shrunk by Padding, using a text format assembled from the
 * label's properties; the label is not selectable. Each appearance setter stores a new value only
 * when it differs, then repaints. UseMnemonic and UseCompatibleTextRendering also re-run layout,
 * since they change measured size. GetPreferredSize measures with the same CreateTextFormat used
 * for painting, so a subclass overriding it changes both.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using ControlBase = GrapeCity.Framework.Views.Controls.ControlBase;
using TextArtStyle = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Art.TextArt;
using TextRenderOptions = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat;
using TextPainter = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextRender;

internal class TextLabel : ControlBase
{
	private ContentAlignment textAlignment = ContentAlignment.MiddleCenter;

	private bool autoEllipsis;

	private TextEffect textEffect;

	private TextArtStyle textArt;

	private bool useMnemonic = true;

	private bool useCompatibleTextRendering = true;

	public virtual ContentAlignment TextAlignment
	{
		get
		{
			return textAlignment;
		}
		set
		{
			if (textAlignment != value)
			{
				textAlignment = value;
				Refresh();
			}
		}
	}

	public bool AutoEllipsis
	{
		get
		{
			return autoEllipsis;
		}
		set
		{
			if (autoEllipsis != value)
			{
				autoEllipsis = value;
				Refresh();
			}
		}
	}

	public bool UseMnemonic
	{
		get
		{
			return useMnemonic;
		}
		set
		{
			if (useMnemonic != value)
			{
				useMnemonic = value;
				PerformLayout();
				Refresh();
			}
		}
	}

	public TextEffect TextEffect
	{
		get
		{
			return textEffect;
		}
		set
		{
			if (textEffect != value)
			{
				textEffect = value;
				Refresh();
			}
		}
	}

	public TextArtStyle TextArt
	{
		get
		{
			return textArt;
		}
		set
		{
			// Compared by reference, so assigning the same instance neither re-subscribes nor
			// repaints. The old instance is unhooked first so it no longer repaints this label.
			if (!ReferenceEquals(textArt, value))
			{
				if (textArt != null)
				{
					textArt.PropertyChanged -= new PropertyChangedEventHandler(OnTextArtPropertyChanged);
				}
				textArt = value;
				if (textArt != null)
				{
					textArt.PropertyChanged += new PropertyChangedEventHandler(OnTextArtPropertyChanged);
				}
				Refresh();
			}
		}
	}

	/// <summary>
	/// The text art object goes into the format built on each paint, so any of its property changes
	/// triggers a repaint.
	/// </summary>
	private void OnTextArtPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		Refresh();
	}

	public bool UseCompatibleTextRendering
	{
		get
		{
			return useCompatibleTextRendering;
		}
		set
		{
			if (useCompatibleTextRendering != value)
			{
				useCompatibleTextRendering = value;
				PerformLayout();
				Refresh();
			}
		}
	}

	public TextLabel()
	{
		SetStyle(GrapeCity.Framework.Views.Controls.ControlStyles.Selectable, value: false);
	}

	protected override void OnPaintControl(ClipPaintEventArgs e)
	{
		base.OnPaintControl(e);
		Rectangle r = AlignmentHelper.DeflateRectangle(ClientRectangle, Padding);
		// Text is drawn only when the padded-in rectangle passes BoundsHelper's check; otherwise
		// just the base content is painted.
		if (BoundsHelper.IsValidBounds(r))
		{
			TextRenderOptions textFormat = CreateTextFormat();
			TextPainter.Draw(e.Context.GdiplusGraphics, Text, Font, r, TextAlignment, textFormat, GetRenderedForeColor());
		}
	}

	protected virtual TextRenderOptions CreateTextFormat()
	{
		// Multiline and word wrap are always on; the other settings mirror the label's properties.
		TextRenderOptions options = TextRenderOptions.Default;
		options.AutoEllipsis = AutoEllipsis;
		// Show underlines the character after an ampersand; None turns prefix handling off.
		options.HotkeyPrefix = (UseMnemonic ? HotkeyPrefix.Show : HotkeyPrefix.None);
		options.Multiline = true;
		options.WordWrap = true;
		options.Effect = TextEffect;
		options.TextArt = TextArt;
		options.CompatibleRendering = UseCompatibleTextRendering;
		return options;
	}

	protected override void OnFontChanged(EventArgs e)
	{
		// Preferred size depends on font and text, so listeners are notified before the base
		// handler runs.
		OnPreferredSizeChanged(EventArgs.Empty);
		base.OnFontChanged(e);
	}

	protected override void OnTextChanged(EventArgs e)
	{
		OnPreferredSizeChanged(EventArgs.Empty);
		base.OnTextChanged(e);
	}

	protected override Size GetPreferredSize(Size proposedSize)
	{
		// proposedSize is ignored: the text is measured without a size limit and then padding is
		// added. For example, 40×13 text with 2-pixel padding on each side gives 44×17.
		Size size = TextPainter.Measure(Text, Font, CreateTextFormat());
		return new Size(size.Width + Padding.Horizontal, size.Height + Padding.Vertical);
	}

	protected override Color GetRenderedForeColor()
	{
		// Disabled labels use the system gray-text color instead of the base color.
		if (!Enabled)
		{
			return SystemColors.GrayText;
		}
		return base.GetRenderedForeColor();
	}
}
