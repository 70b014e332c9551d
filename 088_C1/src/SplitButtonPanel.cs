/*
 * Dropdown panel for split button items. A SplitButtonScrollPanel fills it, shows styled up and
 * down arrow buttons, and hosts a SplitContentPanel holding the item elements that Elements
 * exposes. ApplyStyle copies a SplitButtonStyles theme into the panel, the scroll buttons and a
 * set of named styles, then pushes it into every item and its nested dropdown items.
 * GetActualStyle picks one of those named styles from an element's state, and UpdateStyle copies
 * the chosen style's brushes into the dynamic theme style. InsertElement scrolls an element into
 * view and leaves it for the scroll panel's next layout.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Styles;
using C1.Win.Util;

internal class SplitButtonPanel : InputPanel, IScrollableContainer
{
    #region Declarations

    /// <summary>
    /// Row panels that hold the up and down arrow icons inside the scroll buttons.
    /// </summary>
    private readonly RowPanel _iconPanelPrev;
    private readonly RowPanel _iconPanelNext;
    /// <summary>
    /// _scrollY, _scrollX and _scrollOffset are only stored and returned by their properties;
    /// nothing in this class reads them for layout.
    /// </summary>
    private int _scrollY;
    private int _scrollX;
    private readonly SplitButtonScrollPanel _scrollableStackPanel;
    private readonly BasePanel _content;
    private long _scrollOffset;

    #endregion //Declarations
    #region Ctor

    /// <summary>
    /// Builds the scroll panel first and replaces its two buttons' default content with arrow icons
    /// and a shared layout style. It then docks the scroll panel to fill this panel and sets the
    /// SplitContentPanel as its content. The Hot and HotPressed styles are clones, so
    /// ApplyButtonStyle can give each state its own corners and colors.
    /// </summary>
    public SplitButtonPanel(IDropDownOwner owner)
        : base()
    {
        // create the panel that handles the scrolling
        _scrollableStackPanel = new SplitButtonScrollPanel(owner)
        {
            ForceScrollButtons = false,
            ScrollStep = 5,
            ScrollDelay = 200,
            ScrollInterval = 50,
            ScrollDelayHover = 200,
            Style = new Style()
            {
                HorizontalAlignment = Alignment.Spread
            }
        };
        _content = new SplitContentPanel();

        // Create the previous icon
        var iconPrev = StandardIcons.ArrowUpIcon;
        iconPrev.Size = UiMetrics.ArrowUpSize;
        _iconPanelPrev = new RowPanel();
        _iconPanelPrev.Children.Add(IconElement.CreateElement(iconPrev));

        _scrollableStackPanel.ButtonPrevious.Children.Clear();
        _scrollableStackPanel.ButtonPrevious.Style = new Style()
        {
            HorizontalAlignment = Alignment.Center,
            Padding = new Thickness(0, 5),
            Border = new Thickness(1)
        };
        _scrollableStackPanel.ButtonPrevious.Style.Hot = _scrollableStackPanel.ButtonPrevious.Style.Clone();
        _scrollableStackPanel.ButtonPrevious.Style.HotPressed = _scrollableStackPanel.ButtonPrevious.Style.Clone();

        _scrollableStackPanel.ButtonPrevious.Children.Add(_iconPanelPrev);

        // Create the next icon
        var iconNext = StandardIcons.ArrowDownIcon;
        // The down icon uses the up arrow's size metric too, so both buttons match.
        iconNext.Size = UiMetrics.ArrowUpSize;
        _iconPanelNext = new RowPanel();
        _iconPanelNext.Children.Add(IconElement.CreateElement(iconNext));

        _scrollableStackPanel.ButtonNext.Children.Clear();
        // Cloning the previous button's style gives the next button the same alignment, padding
        // and border.
        _scrollableStackPanel.ButtonNext.Style = _scrollableStackPanel.ButtonPrevious.Style.Clone();
        _scrollableStackPanel.ButtonNext.Children.Add(_iconPanelNext);

        AddChild(_scrollableStackPanel, DockStyle.Fill);
        _scrollableStackPanel.ContentElement = _content;
    }

    /// <summary>
    /// For "Item" the order is disabled, then pressed or focused (HotPressed when this panel is
    /// hot, else Pressed), then hot, then default. "IconPanel" finds the nearest ISplitButtonPart
    /// ancestor and uses IconChecked when its IsPressed3 is set. Unknown names return null.
    /// </summary>
    protected override Style GetActualStyle(string name, Element element)
    {
        switch (name)
        {
            case "Item":
                ISplitButtonPart itemElement = element as ISplitButtonPart;

                var style = GetStyle("ItemDefault");
                if (!element.IsEnabled)
                    style = GetStyle("ItemDisabled");
                else if (element.IsPressed || itemElement.IsFocused)
                    style = GetStyle(this.IsHot ? "ItemHotPressed" : "ItemPressed");
                else if (element.IsHot)
                    style = GetStyle("ItemHot");

                return style;

            case "IconPanel":
                ISplitButtonPart itemElementForCheck = (ISplitButtonPart)(element.GetParentOfType(typeof(ISplitButtonPart)));

                var styleIcon = GetStyle("IconDefault");
                if (itemElementForCheck.IsPressed3)
                    styleIcon = GetStyle("IconChecked");

                return styleIcon;

            case "SeparatorLine":
                return GetStyle("SeparatorLine");
            default:
                return null;
        }
    }

    /// <summary>
    /// Expects baseStyle to be a SplitButtonStyles. Sets the panel border from a one-pixel
    /// thickness scaled to the device DPI, passes index to DpiHelper.ScaleToDPI and styles both
    /// scroll buttons. Then it creates the item, icon and separator styles by name that
    /// GetActualStyle later looks up. IconDefault is created empty, and IconChecked gets the theme
    /// icon style with a border of 1.
    /// </summary>
    public void ApplyStyle(C1.Win.Themes.BaseStyle baseStyle, int index)
    {
        var style = baseStyle as SplitButtonStyles;

        if (this.Style == null)
            this.Style = new Style();

        style.DropDown.ApplyToStyle(this.Style);

        this.Style.Border = ScaleToDeviceDPI(new Thickness(1));
        this.Style.Font = style.Font;
        this.Style.Corners = style.DropDown.Corners;
        DpiHelper.ScaleToDPI(this.Style, index);

        this.ApplyButtonStyle(this._scrollableStackPanel.ButtonNext, style);
        this.ApplyButtonStyle(this._scrollableStackPanel.ButtonPrevious, style);

        // DropDown Style
        style.Item.Default.ApplyToStyle(CreateStyle("ItemDefault"));
        style.Item.Hot.ApplyToStyle(CreateStyle("ItemHot"));
        style.Item.Pressed.ApplyToStyle(CreateStyle("ItemPressed"));
        style.Item.HotPressed.ApplyToStyle(CreateStyle("ItemHotPressed"));
        style.Item.Disabled.ApplyToStyle(CreateStyle("ItemDisabled"));
        CreateStyle("IconDefault");

        var itemIconCheckedStyle = CreateStyle("IconChecked");
        style.Item.Icon.ApplyToStyle(itemIconCheckedStyle);
        itemIconCheckedStyle.Border = 1;

        CreateStyle("SeparatorLine").BackColor = style.Item.SeparatorColor;

        // Only items that implement ISplitButtonPart are styled, and ApplyStyleToItem also
        // descends into their dropdowns.
        foreach (object item in this.Elements)
        {
            ISplitButtonPart childItem = item as ISplitButtonPart;
            if (childItem != null)
                this.ApplyStyleToItem(childItem, style);
        }
    }
    /// <summary>
    /// Applies the theme to an item and then recursively to every item of its own dropdown, so
    /// nested dropdowns share one theme.
    /// </summary>
    private void ApplyStyleToItem(ISplitButtonPart item, SplitButtonStyles style)
    {
        item.ApplyStyle(style);

        foreach (SplitButtonItem childItem in item.GetDropDown().Items)
        {
            this.ApplyStyleToItem(childItem.Element, style);
        }
    }
    /// <summary>
    /// Gives the default, hot and hot-pressed states of a scroll button the theme corners plus its
    /// back and border colors.
    /// </summary>
    private void ApplyButtonStyle(Element stackItem, SplitButtonStyles style)
    {
        stackItem.Style.Corners = style.Corners;

        stackItem.Style.Hot.Corners = style.Corners;

        stackItem.Style.HotPressed.Corners = style.Corners;

        CopyStateStyle(stackItem.Style, style.Default);
        CopyStateStyle(stackItem.Style.Hot, style.Hot);
        CopyStateStyle(stackItem.Style.HotPressed, style.HotPressed);
    }
    /// <summary>
    /// Copies only the back and border colors; other settings of the state style stay as they were.
    /// </summary>
    internal static void CopyStateStyle(Style elementStyle, StateElementStyle buttonStyle)
    {
        elementStyle.BackColor = buttonStyle.BackColor;
        elementStyle.BorderColor = buttonStyle.BorderColor;
    }

    /// <summary>
    /// Update the values for the themes
    /// </summary>
    protected override bool UpdateStyle(DynamicStyle themeStyle, Element element)
    {
        // Item and IconPanel take the back brush, border, border brush and fore color from the
        // state style, and SeparatorLine takes only its back brush. Other names fall through to
        // the base class.
        if (themeStyle.Name == "Item" || themeStyle.Name == "IconPanel")
        {
            var style = GetActualStyle(themeStyle.Name, element);
            themeStyle.BackBrushProvider = style.BackBrushProvider;
            themeStyle.Border = style.Border;
            themeStyle.BorderBrush = style.BorderBrush;
            themeStyle.ForeColor = style.ForeColor;
            return true;
        }
        else if (themeStyle.Name == "SeparatorLine")
        {
            var style = GetActualStyle(themeStyle.Name, element);
            themeStyle.BackBrushProvider = style.BackBrushProvider;
            return true;
        }

        return base.UpdateStyle(themeStyle, element);
    }

    #endregion //Ctor

    #region Properties

    /// <summary>
    /// Item elements live in the content panel, not in this panel's own children.
    /// </summary>
    public ElementList Elements
    {
        get
        {
            return _content.Children; 
        }
    }

    public int ScrollY
    {
        get
        {
            return _scrollY;
        }
        set
        {
            _scrollY = value;
        }
    }

    public int ScrollX
    {
        get
        {
            return _scrollX;
        }
        set
        {
            _scrollX = value;
        }
    }

    /// <summary>
    /// ScrollableStackPanel which contains element
    /// </summary>
    public SplitButtonScrollPanel Header
    {
        get
        {
            return _scrollableStackPanel;
        }
    }

    public ScrollablePanel ScrollHost
    {
        get
        {
            return this.Header.ScrollablePanel;
        }
    }
    public BasePanel ContentPanel
    {
        get
        {
            return _content;
        }
    }

    public long ScrollOffset
    {
        get
        {
            return _scrollOffset;
        }
        set
        {
            _scrollOffset = value;
        }
    }
    #endregion //Properties

    #region Members

    public Element GetElement()
    {
        return this;
    }

    /// <summary>
    /// Scrolls the element into view and records it, so the scroll panel can adjust its position on
    /// the next layout.
    /// </summary>
    public void InsertElement(Element element)
    {
        this.ScrollHost.ScrollIntoView(element);
        this.Header.SetPendingElement(element);
    }

    Style IScrollableContainer.ElementStyle
    {
        get { return Style; }
    }

    bool IScrollableContainer.IsLayoutDirty
    {
        get { return base.RightToLeft; }
        set { base.RightToLeft = value; }
    }

    #endregion // Members
}
