/*
 * Builds the drop-down pane of an application menu button as three stacked areas. The top area
 * holds a button that mirrors the menu button's icon and text. The middle area docks a left item
 * column, a recent-documents column and one-pixel vertical borders, and the bottom area holds a
 * row of extra items. The constructor only assembles this element tree; ApplyStyles later sets
 * styles, sizes and visibility from the owning button and the style set. UpdateStyle fills in
 * theme colours for a few named dynamic styles, while GetItemList and GetChildren hand the three
 * item collections to the base drop-down logic.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

class AppMenuDropDownPane : XRibbonDropDownPane
{
    /// <summary>
    /// Owning menu button, read in ApplyStyles for appearance, height, text and icon, and closed by
    /// the top button's click handler.
    /// </summary>
    AppMenuButton _appMenuContainer;

    RowPanel _topArea;
    DockPanel _middleArea;
    RowPanel _bottomArea;

    ButtonElement _paneButton;
    IconElementWithStates _buttonImage;
    AccessibleProxyElement _buttonText;
    ImageElement _buttonArrow;
    RowPanel _leftPaneSeparator;
    RowPanel _rightPaneSeparator;
    RowPanel _rightPane;
    StackPanel _leftPane;
    StackPanel _rightRecentPane;
    StackPanel _bottomPane;
    /// <summary>
    /// Backing value for PaneWidth, 350 until a caller sets it.
    /// </summary>
    int _requestedDocumentPaneWidth = 350;

    internal AppMenuDropDownPane(AppMenuButton container)
        : base(container)
    {
        _appMenuContainer = container;

        _topArea = new RowPanel();
        _middleArea = new DockPanel();
        _bottomArea = new RowPanel();

        Children.Add(_topArea);
        Children.Add(_middleArea);
        Children.Add(_bottomArea);

        // Implement top area.
        _paneButton = new ButtonElement();
        _topArea.Children.Add(_paneButton);
        _buttonImage = new IconElementWithStates(container.RibbonItem);
        _buttonText = new AccessibleProxyElement(null);
        // Text and arrow start hidden; ApplyStyles shows the text only when the owner has
        // non-empty text, and keeps the arrow hidden.
        _buttonText.Visible = false;
        _buttonArrow = new ImageElement();
        _buttonArrow.Visible = false;
        _paneButton.Children.Add(_buttonImage);
        _paneButton.Children.Add(_buttonText);
        _paneButton.Children.Add(_buttonArrow);
        // The drop-down is closed before NotifyOpened is called on the owning button.
        _paneButton.Click += delegate
        {
            _appMenuContainer.IsDroppedDown = false;
            _appMenuContainer.NotifyOpened();
        };

        _rightPaneSeparator = new RowPanel();
        _leftPaneSeparator = new RowPanel();
        _rightPane = new RowPanel();
        _leftPane = new LabeledColumnPanel("Left Pane");
        _rightRecentPane = new LabeledColumnPanel("Recent Documents");
        _bottomPane = new RowPanel();

        // Three children dock left and one docks right; the recent-documents column is added last
        // with Fill so it takes whatever width remains. _rightPane is not an item column:
        // ApplyStyles makes it a one-pixel border.
        _middleArea.AddChild(_rightPaneSeparator, DockStyle.Left);
        _middleArea.AddChild(_leftPane, DockStyle.Left);
        _middleArea.AddChild(_rightPane, DockStyle.Left);
        _middleArea.AddChild(_leftPaneSeparator, DockStyle.Right);
        _middleArea.AddChild(_rightRecentPane, DockStyle.Fill);

        _bottomArea.Children.Add(_bottomPane);
    }

    /// <summary>
    /// In compact appearance ApplyStyles shrinks the top area to a 5-logical-pixel strip and hides
    /// everything in it.
    /// </summary>
    internal bool IsCompactAppearance => _appMenuContainer.Appearance == AppMenuAppearance.Compact;

    internal int PaneWidth
    {
        get => _requestedDocumentPaneWidth;
        set => _requestedDocumentPaneWidth = value;
    }

    internal ButtonElement AppButton => _paneButton;

    internal StackPanel LeftPane => _leftPane;

    internal StackPanel RecentPane => _rightRecentPane;

    internal StackPanel BottomPane => _bottomPane;

    /// <summary>
    /// The left and recent panes go in as whole containers, while the bottom pane contributes only
    /// what RibbonHelpers.CollectVisibleElements picks from its children.
    /// </summary>
    internal override ArrayList GetChildren()
    {
        var lists = new ArrayList {
            _leftPane,
            _rightRecentPane,
        };
        RibbonHelpers.CollectVisibleElements(lists, _bottomPane.Children);
        return lists;
    }

    /// <summary>
    /// Item lists map to the left pane, right pane items to the recent pane and extra items to the
    /// bottom pane; any other type returns null, so callers must handle null.
    /// </summary>
    internal override ElementList GetItemList(ItemListType type)
    {
        switch (type)
        {
            case ItemListType.Items:
                return _leftPane.Children;
            case ItemListType.RightPaneItems:
                return _rightRecentPane.Children;
            case ItemListType.ExtraItems:
                return _bottomPane.Children;
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns true for the style names handled here and false for every other name, leaving ds
    /// untouched in that case.
    /// </summary>
    protected override bool UpdateStyle(DynamicStyle ds, Element elem)
    {
        RibbonThemeStyle theme = ((XStyleSet)ds.Owner).RibbonStyle;
        string name = ds.Name;

        switch (name)
        {
            // AppMenu style.

            case "AppMenuTopArea":
                RibbonControl2 topArea = (RibbonControl2)((XStyleSet)ds.Owner).RibbonControl;
                // With the tab header row hidden and a tab header panel present, the second of the
                // four border values drops from 1 to 0; both variants are scaled to device units.
                if (topArea.HideTabHeaderRow && topArea.RootElement.TabHeaderPanel != null)
                {
                    ds.Border = ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(0, 0, 1, 1);
                }
                else
                {
                    ds.Border = ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(0, 1, 1, 1);
                }
                ds.BorderBrush = theme.ColorSet.GetBrush(StyleColor.DropDownBorder);
                break;

            case "AppPaneButton":
                ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.AppButtonPressed);
                break;

            // All three names share the pressed app-button text colour, so text and image match
            // the pane button's pressed background.
            case "AppButtonHotText":
            case "AppButtonText":
            case "AppButtonImage":
                ds.ForeColor = theme.ColorSet[StyleColor.AppButtonPressedText];
                break;

            default:
                return false;
        }
        return true;
    }

    internal override void ApplyStyles(XStyleSet styleSet)
    {
        RibbonThemeStyle theme = styleSet.RibbonStyle;

        Style = styleSet[XAppMenuStyles.AppMenu];

        _middleArea.Style = styleSet[XAppMenuStyles.AppMenuMiddleArea];

        _leftPane.Style = styleSet[XAppMenuStyles.AppMenuLeftRightPane];
        // Left and bottom children are restyled only if they are XRibbonElement, whereas
        // recent-pane children are restyled if they are any ElementContainer.
        foreach (Element e in _leftPane.Children)
        {
            XRibbonElement xe = e as XRibbonElement;
            if (xe != null)
                xe.ApplyStyleRecursive(styleSet);
        }

        _rightRecentPane.Style = styleSet[XAppMenuStyles.AppMenuLeftRightPane];
        foreach (Element e in _rightRecentPane.Children)
        {
            ElementContainer xe = e as ElementContainer;
            if (xe != null)
                xe.ApplyStyleRecursive(styleSet);
        }

        _bottomArea.Style = styleSet[XAppMenuStyles.AppMenuBottomArea];
        _bottomPane.Style = styleSet[XAppMenuStyles.AppMenuBottomPane];
        foreach (Element e in _bottomPane.Children)
        {
            XRibbonElement xe = e as XRibbonElement;
            if (xe != null)
                xe.ApplyStyleRecursive(styleSet);
        }

        _topArea.Style = styleSet[XAppMenuStyles.AppMenuTopArea];
        // The top area starts at the menu button's height; compact appearance then overrides this,
        // e.g. 5 logical pixels become 10 device pixels at twice the logical DPI.
        _topArea.Height = _appMenuContainer.Height;

        if (IsCompactAppearance)
        {
            _topArea.Height = ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(5);
            foreach (Element e in _topArea.Children)
                e.Visible = false;
        }
        else
        {
            foreach (Element e in _topArea.Children)
                e.Visible = true;
        }

        // The image fore colour is reset to Transparent and replaced only when the theme supplies
        // a recolour with non-zero alpha.
        Color imagePaletteColor = Color.Transparent;
        _buttonImage.Style.ForeColor = imagePaletteColor;
        if (theme != null) imagePaletteColor = theme.GetImageRecolor(StyleImagePalette.RibbonItem);
        if (imagePaletteColor.A != 0)
            _buttonImage.Style.ForeColor = imagePaletteColor;
        _buttonImage.ShowAsMonochrome = ShowAsMonochrome.Auto;
        IconSet iconSet = _appMenuContainer.GetIconSet();
        // Image scaling is allowed only while the owning button is hit-test enabled.
        _buttonImage.AllowImageScaling = _appMenuContainer.IsHitTestEnabled;
        if (iconSet != null)
        {
            _buttonImage.SetIconSet(IconVisualState.Normal, iconSet);
            // The icon is sized to a DPI-scaled 16-logical-pixel square, and only when the owner
            // has an icon set.
            int iconSize = ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(16);
            _buttonImage.UpdateSize(new Size(iconSize, iconSize));
        }
        _buttonImage.Visible = _appMenuContainer.HasIcon;

        _buttonImage.Style = styleSet[XAppMenuStyles.AppButtonImage];

        _buttonText.Text = _appMenuContainer.Text;
        _buttonText.Visible = _appMenuContainer.Text.Length > 0;
        _buttonText.Height = -1;
        // The text element gets the hot-text style with the tab hot-text font, and its width is
        // the measured text size grown by that style's Inflate.
        _buttonText.Style = styleSet[XAppMenuStyles.AppButtonHotText].Clone();
        _buttonText.Style.Font = styleSet[XRibbonStyles.TabHotText].Font;
        Size size = TextRenderer.MeasureText(_buttonText.Text, _buttonText.Style.Font);
        size = _buttonText.Style.Inflate(size);
        _buttonText.Width = size.Width;

        _buttonArrow.Visible = false;

        _paneButton.Style = styleSet[XAppMenuStyles.AppPaneButton];
        _paneButton.Height = _appMenuContainer.Height;
        _paneButton.Width = -1;


        // Initialize the vertical borders.
        _rightPane.Width = ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(1);
        _rightPane.Style = styleSet[XAppMenuStyles.AppMenuVerticalBorder];

        // Like _rightPane, both separators are one logical pixel wide and use the vertical-border
        // style.
        _rightPaneSeparator.Width = ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(1);
        _rightPaneSeparator.Style = styleSet[XAppMenuStyles.AppMenuVerticalBorder];

        _leftPaneSeparator.Width = ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(1);
        _leftPaneSeparator.Style = styleSet[XAppMenuStyles.AppMenuVerticalBorder];
    }
}
