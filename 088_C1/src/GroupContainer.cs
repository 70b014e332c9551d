/*
 * Makes one ribbon tab's page a horizontal scrolling stack panel whose content is a row holding
 * the tab's ContentPane. The same pane can instead sit in a second row, SimplifiedContent, and the
 * IsFullView setter moves it between the two. ContentVisible detaches the full-view row from the
 * panel or attaches it again. ApplyStyleSet sizes the scroll buttons and arrow images, and
 * UpdateStyle recolors them by hot state.
 */
using C1.Framework;
using C1.Win.Ribbon;
using System.Drawing;
using System.Windows.Forms;

internal class GroupContainer : ScrollableStackPanel
{
	internal GroupContainer(XRibbonTab tab)
	{
		// RibbonTab and ribbonItem are set first, because ApplyStyleSet and UpdateStyle convert
		// every theme size to device units through ribbonItem.
		RibbonTab = tab;
		ribbonItem = tab.RibbonItem;
		Orientation = Orientation.Horizontal;
		ForceScrollButtons = false;
		// contentRow is both the scroll panel's content and the full-view home of the pane, so
		// ContentVisible can swap it in and out as ContentElement.
		contentRow = new TabContentRow(tab);
		ContentElement = contentRow;
		ButtonNext.Text = string.Empty;
		ButtonPrevious.Text = string.Empty;
		// The arrow image elements are kept so ApplyStyleSet can style them and size them from
		// glyphs, since the buttons show no text.
		nextArrowImage = ButtonNext.GetImageElement(true);
		prevArrowImage = ButtonPrevious.GetImageElement(true);
		// The tab's groups start in the full view's row.
		simplifiedContent = new RowPanel();
		// This placement matches isFullView starting as true, and the IsFullView setter expects
		// the pane to be in the row that matches the current value.
		contentRow.Children.Add(tab.ContentPane);
	}

	/// <summary>
	/// The page of the tab in the simplified view; the ribbon puts it in its simplified pages panel.
	/// </summary>
	internal Element SimplifiedContent
	{
		get
		{
			return simplifiedContent;
		}
	}

	/// <summary>
	/// Whether the tab's groups stand in this (full view) page or in SimplifiedContent. Switching moves the tab's
	/// content pane between the two.
	/// </summary>
	internal bool IsFullView
	{
		get
		{
			return isFullView;
		}
		set
		{
			// A repeated value moves nothing. Example: going from true to false removes the pane
			// from contentRow and adds it to simplifiedContent, and setting true moves it back.
			if (isFullView == value)
				return;
			isFullView = value;
			Element pane = ribbonTab.ContentPane;
			(value ? simplifiedContent : contentRow).Children.Remove(pane);
			(value ? contentRow : simplifiedContent).Children.Add(pane);
		}
	}

	/// <summary>
	/// Shows the page when its tab is the selected one, and hides it otherwise.
	/// </summary>
	internal void SetActive(bool active)
	{
		SetVisibility(active);
	}

	public Element ContentPanel
	{
		get
		{
			return contentRow;
		}
	}

	internal XRibbonTab RibbonTab
	{
		get
		{
			return ribbonTab;
		}
		private set
		{
			ribbonTab = value;
		}
	}

	internal void ApplyStyleSet(XStyleSet styleSet)
	{
		RibbonThemeStyle el = styleSet.RibbonStyle;
		Style style = styleSet[XMenuStyles.StackScrollButton];
		this.ButtonPrevious.Style = style;
		this.ButtonNext.Style = style;
		// ButtonSize is the theme's StackScrollButtonHeight in device units, and both buttons take
		// the container's Height as it stands at this call.
		this.ButtonSize = ((ISupportDpi)ribbonItem).LogicalToDeviceUnits(el.ConstSet[StyleConst.StackScrollButtonHeight]);
		ButtonPrevious.Height = ButtonNext.Height = Height;
		prevArrowImage.Style = styleSet[XMenuStyles.StackScrollArrowHPrev];
		// Each arrow is as large as its theme glyph inflated by the arrow's style.
		prevArrowImage.Size = prevArrowImage.Style.Inflate(el.GlyphSet.GetSize(StyleGlyph.SmallArrowLeft));
		nextArrowImage.Style = styleSet[XMenuStyles.StackScrollArrowHNext];
		nextArrowImage.Size = nextArrowImage.Style.Inflate(el.GlyphSet.GetSize(StyleGlyph.SmallArrowRight));
	}

	public bool ContentVisible
	{
		get
		{
			return this.contentVisible;
		}
		set
		{
			// Only a real change touches ContentElement: false sets it to null, detaching
			// contentRow, and true attaches it again.
			if (this.contentVisible != value)
			{
				this.contentVisible = value;
				base.ContentElement = (value ? contentRow : null);
			}
		}
	}

	internal void SetVisibility(bool visible)
	{
		base.Visible = visible;
		ContentPanel.Visible = visible;
	}

    protected override bool UpdateStyle(DynamicStyle ds, Element element)
    {
        RibbonThemeStyle el = ((XStyleSet)ds.Owner).RibbonStyle;
        StyleColorSet colorSet = el.ColorSet;
        switch (ds.Name)
        {
            case "StackScrollButton":
                // A hot scroll button takes the hot border and background and returns at once,
                // while any other one breaks out to get the plain ButtonBoxBorder below.
                ds.Border = ((ISupportDpi)this.ribbonItem).LogicalToDeviceUnits(1);
                if (element.IsHot)
                {
                    ds.BorderBrush = colorSet.GetBrush(StyleColor.ButtonBoxHotBorder);
                    ds.BackBrushProvider = el.BrushSet.GetBrushProvider(StyleBrush.Hot);
					return true;
                }
                break;
            case "StackScrollArrowHPrev":
                // An arrow glyph is drawn in ButtonBoxText while its own button is hot and in Text
                // otherwise.
                ds.BackImage = el.GlyphSet.GetColored(StyleGlyph.SmallArrowLeft, ButtonPrevious.IsHot ? colorSet[StyleColor.ButtonBoxText] : colorSet[StyleColor.Text], false);
				return true;
            case "StackScrollArrowHNext":
                ds.BackImage = el.GlyphSet.GetColored(StyleGlyph.SmallArrowRight, ButtonNext.IsHot ? colorSet[StyleColor.ButtonBoxText] : colorSet[StyleColor.Text], false);
                return true;
            // Any other style name is left untouched and reported with false.
            default:
                return false;
        }
        ds.BorderBrush = colorSet.GetBrush(StyleColor.ButtonBoxBorder);
        return true;
    }

    private class TabContentRow : RowPanel
	{
		public TabContentRow(XRibbonTab tab)
		{
			this.tab = tab;
		}

		private XRibbonTab tab;
	}

	private ImageElement nextArrowImage;

	private ImageElement prevArrowImage;

	private RowPanel contentRow;

	private IRibbonItem ribbonItem;

	private XRibbonTab ribbonTab;

	private bool contentVisible = true;

	private RowPanel simplifiedContent;

	private bool isFullView = true;
}
