/*
 * Builds a ribbon element whose check button, which holds a glyph image, opens a vertically
 * scrolling drop-down pane listing the layout elements of the given groups, each under a header.
 * SetGroups fills the pane's content items. BeginOpen disables entries whose item, parent item or
 * group is disabled before opening, and EndClose resets each entry's Enabled from its own item
 * after closing. CreatePane keeps the pane it builds in _resultPane, and CreateForm supplies a
 * keyboard-navigating drop-down form.
 */
using System.Collections.Generic;
using System.Drawing;
using C1.Framework;
using C1.Win.Ribbon;

internal class RibbonPaneElement : XRibbonDropDownBase
{
	/// <summary>
	/// Glyph shown inside CheckButton; its style, size and TabMore image are set in
	/// ApplyStyleRecursive.
	/// </summary>
	ImageElement _imageAfterSpread;
	VerticalScrollDropDownPane _resultPane;
	#region init

	internal RibbonPaneElement(IRibbonItem item) : base(item) { }
	protected override void Initialize()
	{
		base.Initialize();
		_imageAfterSpread = new ImageElement();
		// The image is added to the check button before the check button joins this element, so it
		// sits inside the button.
		this.CheckButton.Children.Add(_imageAfterSpread);
		this.Children.Add(this.CheckButton);
	}

	#endregion

	#region public
	public override bool IsDraggable => false;
	#endregion

	#region layout

	internal new void CloseForm()
	{
		(DropDownPane as VerticalScrollDropDownPane).ContentItems.Clear();
	}

	internal void SetGroups(List<XRibbonGroup> groups)
	{
		VerticalScrollDropDownPane defaultPane = DropDownPane as VerticalScrollDropDownPane;
		// Earlier content is cleared, so each call replaces the list rather than appending to it.
		defaultPane.ContentItems.Clear();
		foreach (XRibbonGroup group in groups)
		{
			List<XRibbonElement> elements = group.GetLayoutElements();
			// A group with no layout elements also gets no header.
			if (elements.Count == 0)
				continue;

			// groupheader
			HeaderStyleApplier header = new HeaderStyleApplier(group.RibbonItem) { Text = group.Text };
			defaultPane.ContentItems.Add(header);

			// elements
			foreach (XRibbonElement element in elements)
			{
				defaultPane.ContentItems.Add(element);
				// Each element is asked for full sizing, whatever sizing it has inside its group.
				element.TryApplySizing(GroupSizing.Full);
			}
		}

		// Visible only when at least one entry was added and StyleSettings.IsDesignTime is true.
		Visible = defaultPane.ContentItems.Count > 0 && StyleSettings.IsDesignTime;
		UpdateToolTip();
	}
	#endregion

	internal new int NotifyOpened()
	{
		int width = Width;
		// When no width has been laid out yet, a fallback is built: 20 logical units scaled by
		// LogicalToDeviceUnits, inflated on both sides by the SpreadContentsIndent style and then
		// by the MoreButton style, keeping the resulting width.
		if (width == 0)
		{
			int indent = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(20);
			XStyleSet styles = StyleSettings.StyleSet;
			Size size = styles[XCommonStyles.SpreadContentsIndent].Inflate(indent, indent);
			size = styles[XElementStyles.MoreButton].Inflate(size);
			width = size.Width;
		}
		return width;
	}

	internal override void BeginOpen()
	{
		foreach (XRibbonElement size in ((VerticalScrollDropDownPane)DropDownPane).ContentItems)
		{
			RibbonItem2 rsp = size.RibbonItem as RibbonItem2;
			if (rsp != null && rsp.Group != null)
			{
				// Reset to enabled first, then any disabled group, parent RibbonItem2 or item
				// turns it off. Entries whose item is not a RibbonItem2 or has no Group are left
				// untouched.
				size.Enabled = true;
				if (!rsp.Group.Enabled)
					size.Enabled = false;

				var p = rsp.Parent as RibbonItem2;
				if (p is not null && !p.Enabled)
					size.Enabled = false;

				if (!rsp.Enabled)
					size.Enabled = false;
			}
		}
		base.BeginOpen();
	}

	internal override void EndClose()
	{
		foreach (XRibbonElement size in ((VerticalScrollDropDownPane)DropDownPane).ContentItems)
		{
			if (size.RibbonItem is RibbonItem2 rsp)
			{
				// Only the entry's own item decides here, so the group and parent checks from
				// BeginOpen no longer apply.
				size.Enabled = rsp.Enabled;
			}
		}
		base.EndClose();
	}

	internal override XRibbonDropDownPane CreatePane()
	{
		_resultPane = new VerticalScrollDropDownPane(this);
		return _resultPane;
	}

	internal override RibbonDropDownForm CreateForm()
	{
		return new DropDownKeyNavigator(this);
	}

	protected override bool UpdateStyle(DynamicStyle ds, C1.Framework.Element e)
	{
		RibbonThemeStyle styles = ((XStyleSet)ds.Owner).RibbonStyle;
		StyleColorSet colors = styles.ColorSet;
		switch (ds.Name)
		{
			case "InnerButtonImage":
			case "InnerButtonImageFlip":
				ds.ForeColor = colors[StyleColor.Text];
				return true;

			// paint the more arrow button inside the launcher
			case "MoreButton":
					// The pressed brush while dropped down takes precedence over hot; otherwise
					// the brush is left unchanged.
					if (IsDroppedDown)
						ds.BackBrushProvider = styles.BrushSet.GetBrushProvider(StyleBrush.Pressed);
					else	if (IsHot)
						ds.BackBrushProvider = styles.BrushSet.GetBrushProvider(StyleBrush.Hot);
				break;
			default:
				return false;
		}
		return true;
	}
	internal override void ApplyStyleRecursive(XStyleSet styles)
	{
		RibbonThemeStyle elementStyles = styles.RibbonStyle;
		IsTextOnly = false;

		this.Style = styles[XCommonStyles.SpreadContentsIndent];
		this.Height = styles.contentAreaHeight;

		this.CheckButton.Style = styles[XElementStyles.MoreButton];
		this._imageAfterSpread.Style = styles[(XCommonStyles)(IsBorderDrawn ? 9 : 8)];
		// The same 20-logical-unit indent as the NotifyOpened fallback, inflated by the image's
		// style.
		int indent = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(20);
		this._imageAfterSpread.Size = this._imageAfterSpread.Style.Inflate(indent, indent);

		StyleColorSet colors = elementStyles.ColorSet;
		StyleColor color = StyleColor.DropDownArrow;
		_imageAfterSpread.Image = elementStyles.GlyphSet.GetColored(StyleGlyph.TabMore, colors[color], false);

	}
	void UpdateToolTip()
	{
		// If StyleSettings or Host is null, ToolTip becomes null.
		ToolTip = this.StyleSettings?.Host?.MoreButton.ToolTip;
	}
}
