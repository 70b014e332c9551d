/*
 * Shows one combo box item as plain text, with an optional icon, in the drop-down list. The
 * constructor replaces the base element's children with an icon StackPanel and a TextElement.
 * UpdateIcon fills the StackPanel from the item's Icon, or else from its ImageList by index or
 * key. Close refreshes both parts when ItemViewCache reuses the view. LayoutChildren places the
 * icon and text side by side, mirrored in right-to-left mode. Subscribing to the Shown event
 * subscribes to the element's Click event, and hot-state changes raise Hidden.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.Styles;

internal class TextItemElement : LabeledButtonElement, IPopupContent, IDisposable
{
    readonly TextElement _textElement;
    readonly StackPanel _iconPresenter;
    readonly ComboBoxItem _item;
    private readonly IComboBoxSource _parent;
    private readonly SelectionView _highlightSelectionView;
    C1Icon _element;
    bool _isDisposed;

    public TextItemElement(ComboBoxItem item, IComboBoxSource parent, ComboBoxItemStyle styles)
    {
        _item = item;
        _parent = parent;
        _highlightSelectionView = styles.SelectionView;
        // Margins, corners and selection view come from the given item style only at construction.
        Style = new Style(this)
        {
            Name = "Item",
            Padding = UiMetrics.UniformPadding,
            ChildSpacing = new Size(2, 0),
            Margins = styles.Margins,
            Corners = styles.Corners
        };
        // Removes any children the base constructor added, so the panel holds only the icon
        // presenter and the text element.
        Children.Clear();

        _iconPresenter = new StackPanel()
        {
            Style = new Style()
            {
                HorizontalAlignment = Alignment.Center,
                VerticalAlignment = Alignment.Center
            }
        };

        Children.Add(_iconPresenter);
        // Runs before _textElement is assigned; UpdateIcon touches only the icon presenter and the
        // item.
        UpdateIcon();

        _textElement = new TextElement()
        {
            Text = item.DisplayText,
            Style = new Style()
            {
                WordWrap = false,
                FontPadding = true,
                VerticalAlignment = Alignment.Center
            }
        };

        Children.Add(_textElement);
    }

    public new virtual void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (_isDisposed) return;
        if (disposing)
        {
            // For Image List Icon bitmap, need to be disposed the way created in ComboBox obj model.
            // Source setter increases ref count on source bitmap, so we need to dispose them as pair.
            if (_element is C1BitmapIcon && ((C1BitmapIcon)_element).ImageList is ImageList)
            {
                ((C1BitmapIcon)_element).Source.Dispose();
            }

            // The icon presenter's style is disposed and its children dropped before the item's
            // own children and style.
            _iconPresenter?.Style.Dispose();
            _iconPresenter?.Children.Clear();

            ElementExtensions.ClearChildren(this);
            this.Style?.Dispose();
        }
        _isDisposed = true;
    }

    public void Close()
    {
        // Text is refreshed from the item's current DisplayText each time the cached view is
        // reused.
        _textElement.Text = _item.DisplayText;
        // For Image List Icon bitmap, need to be disposed the way created in ComboBox obj model.
        // Source setter increases ref count on source bitmap, so we need to dispose them as pair.
        if (_element is C1BitmapIcon && ((C1BitmapIcon)_element).ImageList is ImageList)
        {
            ((C1BitmapIcon)_element).Source.Dispose();
        }
        // Rebuilds the icon after the old ImageList bitmap source has been released.
        UpdateIcon();
    }

    public Element GetContentElement()
    {
        return this;
    }

    public ComboBoxItem GetComboBoxItem()
    {
        return _item;
    }

    public event EventHandler Hidden;

    /// <summary>
    /// Called from OnStateChanged; despite its name it raises the Hidden event.
    /// </summary>
    void OnHotChanged()
    {
        Hidden?.Invoke(this, EventArgs.Empty);
    }

    public void Show()
    {
        // Children are marked clean before the element itself, so CanClose, which reads IsDirty,
        // reports false afterwards.
        foreach (Element child in this.Children)
        {
            child.SetDirty(false);
        }
        this.SetDirty(false);
    }

    /// <summary>
    /// The tooltip is the current display text, and assignments are ignored.
    /// </summary>
    public override string ToolTipText
    {
        get { return _textElement.Text; }
        set { }
    }

    #region Event Processing

    /// <summary>
    /// Left empty, so the base enter and leave handling does not run for this item.
    /// </summary>
    public override void OnMouseEnter(EventArgs e)
    {

    }

    public override void OnMouseLeave(EventArgs e)
    {

    }
   
    protected override void OnStateChanged(ElementFlags stateChange)
    {
        base.OnStateChanged(stateChange);
        // Hidden fires when IsHot differs from whether the change carries the Hot flag, as in
        // HtmlItemElement.
        if (this.IsHot != (ElementFlags.Hot == (stateChange & ElementFlags.Hot)))
        {
            this.OnHotChanged();
        }
    }

   
    protected override void RescaleConstantsForDpi(int oldDpi, int newDpi)
    {
        base.RescaleConstantsForDpi(oldDpi, newDpi);
        // Padding and spacing are rescaled from the base constants rather than from their current
        // values, so repeated DPI changes do not compound.
        Style.Padding = ScaleToDeviceDPI(UiMetrics.UniformPadding);
        Style.ChildSpacing = ScaleToDeviceDPI(new Size(2, 0));
    }

    #endregion

    #region Render and Layout
    protected override void LayoutChildren(Graphics graphics)
    {
        // Manual placement applies only when AutoSize is off; otherwise the base layout runs.
        if (!AutoSize)
        {
            Rectangle bounds = ContentBounds;

            Point loc = bounds.Location;
            int childSpacing = RenderStyle.ChildSpacing.Width;

            // layout children
            if (_iconPresenter.Visible)
            {
                _iconPresenter.Layout(graphics);
            }
            int remainingSpace;
            // Example: content at x 0 with width 100, an icon 16 wide and spacing 2. Left-to-right
            // puts the icon at 0 and the text at 18 with width 82. Right-to-left puts the icon at
            // 84 and the text at 0 with width 82.
            if (this.RightToLeft)
            {
                loc.X += bounds.Width;
                int xpos = loc.X - _iconPresenter.Width;
                _iconPresenter.Location = new Point(xpos, loc.Y);
                if (_iconPresenter.Width > 0)
                {
                    loc.X -= _iconPresenter.Width + childSpacing;
                }
                remainingSpace = loc.X - bounds.Left;
                loc.X -= remainingSpace;
            }
            else
            {
                _iconPresenter.Location = loc;
                if (_iconPresenter.Width > 0)
                {
                    loc.X += _iconPresenter.Width + childSpacing;
                }

                remainingSpace = bounds.Right - loc.X;
            }

            if (_textElement.Visible)
            {
                // The text rectangle uses the element's full Height and is expanded by the text
                // element's own RenderStyle before being applied. It is then marked clean, so it
                // is not laid out again.
                Rectangle cb = new Rectangle(loc, new Size(remainingSpace, this.Height));
                cb = _textElement.RenderStyle.Inflate(cb);

                _textElement.SetSize(cb.Size);
                _textElement.Location = cb.Location;
                _textElement.SetDirty(false);
            }

        }
        else
        {
            base.LayoutChildren(graphics);
        }
    }
    #endregion

    public override void Render(Graphics graphics, Rectangle bound)
    {
        base.Render(graphics, bound);
        // Drawn after the base content so the selector overlays the icon and text.
        this.RenderHighlightSelector(graphics, bound);
    }

    void UpdateIcon()
    {
        // The presenter is emptied first, so an item that has lost its icon ends with no icon
        // element.
        ElementExtensions.ClearChildren(_iconPresenter);

        this._element = this._item.Icon;
        // An explicit item Icon wins. A bitmap icon bound to an ImageList has its Source refreshed
        // from ImageIndex when in range, otherwise from a present ImageKey.
        if (this._element != null)
        {
            C1BitmapIcon bicon = this._element as C1BitmapIcon;
            if (bicon != null)
            {
                ImageList isrc = bicon.ImageList as ImageList;
                if (isrc != null)
                {
                    if (bicon.ImageIndex > -1 && isrc.Images.Count > bicon.ImageIndex)
                    {
                        // extended over the start index. forcibly replaces the index.
                        bicon.Source = isrc.Images[bicon.ImageIndex];
                    }
                    else if (!String.IsNullOrEmpty(bicon.ImageKey) && isrc.Images.ContainsKey(bicon.ImageKey))
                    {
                        bicon.Source = isrc.Images[bicon.ImageKey];
                    }
                }
            }
        }
        else if (_item.ImageList != null)
        {
            // Image List case
            if (_item.ImageIndex > -1 && _item.ImageList.Images.Count > _item.ImageIndex)
            {
                _element = new C1BitmapIcon()
                {
                    ImageIndex = _item.ImageIndex,
                    ImageList = _item.ImageList,
                    Source = _item.ImageList.Images[_item.ImageIndex],
                    Size = _item.ImageList.ImageSize
                };
            }
            else if (!String.IsNullOrEmpty(_item.ImageKey) && _item.ImageList.Images.ContainsKey(_item.ImageKey))
            {
                _element = new C1BitmapIcon()
                {
                    ImageKey = _item.ImageKey,
                    ImageList = _item.ImageList,
                    Source = _item.ImageList.Images[_item.ImageKey],
                    Size = _item.ImageList.ImageSize
                };
            }
        }

        // Only a non-null element from IconElement.CreateElement is added to the presenter.
        if (_element != null) {
            var element = IconElement.CreateElement(_element);
            if (element != null)
            {
                _iconPresenter.Children.Add(element);
            }
        }
    }

    private void RenderHighlightSelector(Graphics graphics, Rectangle bound)
    {
        // The selector appears only when the item is enabled, hot, and either the owner's selected
        // item or pressed. It is drawn inside the margins with the enclosing ItemPanel's pressed
        // brush.
        if (this._highlightSelectionView == SelectionView.None) return; // no need to render

        if (this.IsEnabled && this.IsHot)
        {
            if (_parent.SelectedItem == _item || this.IsPressed)
            {
                ItemPanel panel = this.GetParent<ItemPanel>();
                bound = this.Style.Margins.Deflate(bound);
                DrawUtil.DrawHighlightSelector(bound, graphics, panel.GetPressedBrush(this), this.RightToLeft, this.IsPressed);
            }
        }
    }

    #region IPopupContent
    /// <summary>
    /// Open maps to the hot state, CanClose reports the dirty flag, and Visible and Text pass
    /// through to the element.
    /// </summary>
    bool IPopupContent.IsOpen { get => IsHot; set => IsHot = value; }
    bool IPopupContent.CanClose => IsDirty;
    bool IPopupContent.Visible { get => Visible; set => Visible = value; }
    string IPopupContent.Text => Text;
    /// <summary>
    /// Shown handlers are attached directly to Click, so they run whenever the button element
    /// raises Click.
    /// </summary>
    event EventHandler IPopupContent.Shown
    {
        add { this.Click += value; }
        remove { this.Click -= value; }
    }
    #endregion
}
