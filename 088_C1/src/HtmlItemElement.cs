/*
 * Renders one combo box item from markup inside the drop-down list, and exposes it through the
 * popup-content, tooltip and accessibility interfaces. Close builds the Html from the item and the
 * owner's display text, and ItemViewCache calls it both at creation and again when it reuses a
 * view. Enter, a Space press and release, a pressed left mouse release, and the accessible default
 * action all reach OnClick, which raises Shown. Hot-state changes raise Hidden. IsPressed is
 * shared by the keyboard, mouse and rendering code, so the highlight also shows while a press is
 * in progress.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using C1.Framework;
using C1.Framework.Accessibility;
using C1.Framework.Html;
using C1.Win.Input;

#pragma warning disable 1591
internal class HtmlItemElement : C1.Framework.Html.HtmlElement, IPopupContent, IDisposable, IToolTipElement, IAccessibleElement
{
    private readonly ComboBoxItem _item;
    private readonly IComboBoxSource _parent;
    private readonly SelectionView _selectionView;
    private bool _isDisposed;

    /// <summary>
    /// The images dictionary and allowHtml flag go straight to the HTML base. ItemViewCache passes
    /// the owner's IsDropDownEnabled as allowHtml and builds the images table only when the
    /// ImageList has images.
    /// </summary>
    public HtmlItemElement(ComboBoxItem item, IComboBoxSource parent, System.Collections.IDictionary images, bool allowHtml)
        : base(new Style(item), allowHtml)
    {
        ImageDictionary = images;
        AccessibleObject = new ElementAccessibleObject(this);
        _item = item;
        _parent = parent;
        this.Style.Name = "Item";
        this.Style.Padding = UiMetrics.UniformPadding;
        this.Style.ChildSpacing = new Size(2, 0);
        // Margins, corners and selection view are read from the owner's item styles once, here.
        // Later reassignments of those properties reach only elements built afterwards.
        this.Style.Margins = parent.Styles.Item.Margins;
        this.Style.Corners = parent.Styles.Item.Corners;
        _selectionView = parent.Styles.Item.SelectionView;
        HitTestable = true;
        // Sets the Html content before the first layout, so a new element is never empty.
        Close();
    }

    public new virtual void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag makes repeated Dispose calls do nothing after the first.
        if (_isDisposed) return;
        if (disposing)
        {
            ElementExtensions.ClearChildren(this);
            this.Style?.Dispose();
        }
        _isDisposed = true;
    }

    public string Text
    {
        // Rebuilt from the element tree on every read, so it reflects the Html most recently set
        // by Close.
        get { return FindRecursive(this); }
    }

    public void Close()
    {
        // Html mode formats the item's DisplayText. Every other mode, HtmlPattern included,
        // formats the item's Tag as an encoded template, with DisplayText as a further argument.
        if (_parent.ItemMode == ComboBoxItemMode.Html)
        {
            Html = ValueHelper.FormatSingle(_item.DisplayText,
                _parent.GetDisplayText());
        }
        else
        {
            Html = ValueHelper.FormatEncodedTemplate(_item.Tag, _item.DisplayText, 
                _parent.GetDisplayText());
        }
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

    public event EventHandler Shown;

    /// <summary>
    /// Raises Shown; it is the single click path for keyboard, mouse and accessibility.
    /// </summary>
    void OnClick()
    {
        Shown?.Invoke(this, EventArgs.Empty);
    }

    public void Show()
    {
        // Child elements should also be cleared in internal html dirty.
        foreach (Element child in this.Children)
        {
            child.SetDirty(false);
        }
        // The element itself is cleared after its children, so CanClose, which reads IsDirty,
        // reports false afterwards.
        this.SetDirty(false);
    }

    #region IToolTipElement

    public string ToolTipText
    {
        get
        {
            string text = this.Text;
            if (_parent.ItemMode == ComboBoxItemMode.HtmlPattern)
            { // In htmlpattern case, obey not to translate these result.
                return _item.DisplayText;
            }
            else
            {
                // Other modes wrap the visible text in a one-cell table; for example, the text
                // Apple becomes <table><tr><td>Apple</td></tr></table>.
                return "<table><tr><td>" + text + "</td></tr></table>";
            }
        }
    }

    #endregion //IToolTipElement

    #region IAccessibleItem Implementation

    Element IAccessibleElement.Element
    {
        get { return this; }
    }

    public AccessibleObject AccessibleObject { get; }

    AccessibleRole IAccessibleElement.Role
    {
        get { return AccessibleRole.ListItem; }
    }

    string IAccessibleElement.Name
    {
        get { return _item.DisplayText; }
    }

    string IAccessibleElement.Value
    {
        // Returns null when the item has no Value. The setter stores the string itself into the
        // item.
        get { return _item.Value?.ToString(); }
        set { _item.Value = value; }
    }

    AccessibleStates IAccessibleElement.State
    {
        get
        {
            // Every item reports Selectable; HotTracked is added only while the element is hot.
            AccessibleStates state = AccessibleStates.Selectable;
            if (this.IsHot)
                state |= AccessibleStates.HotTracked;
            return state;
        }
    }

    /// <summary>
    /// Returns null, so no accessible children are reported for the item's inner markup.
    /// </summary>
    System.Collections.Generic.List<IAccessibleElement> IAccessibleElement.Children
    { get { return null; } }

    string IAccessibleElement.DefaultAction
    {
        get { return "Click"; }
    }

    void IAccessibleElement.DoDefaultAction()
    {
        OnClick();
    }

    void IAccessibleElement.Focus()
    {
        this.Focus();
    }
    #endregion

    #region Event Processing

    /// <summary>
    /// Left empty, so the base enter and leave handling does not run for this item.
    /// </summary>
    public override void OnMouseEnter(EventArgs e)
    { }

    public override void OnMouseLeave(EventArgs e)
    { }

    public override void OnKeyDown(KeyEventArgs e)
    {
        // Enter clicks at once on key down. Space only marks the item pressed, so the click waits
        // for the key release in OnKeyUp.
        if (e.KeyCode == Keys.Enter && !e.Handled)
        {
            this.OnClick();
            e.Handled = true;
        }
        if (e.KeyCode == Keys.Space && !e.Handled)
        {
            this.IsPressed = true;
            e.Handled = true;
        }
        base.OnKeyDown(e);
    }

    public override void OnKeyUp(KeyEventArgs e)
    {
        // Space clicks only if the press started on this item. Escape clears the press without
        // clicking; for example, Space down, then an Escape release, then a Space release produces
        // no click.
        if (e.KeyCode == Keys.Space && !e.Handled && this.IsPressed)
        {
            this.OnClick();
            this.IsPressed = false;
            e.Handled = true;
        }
        if (e.KeyCode == Keys.Escape && !e.Handled)
        {
            this.IsPressed = false;
            e.Handled = true;
        }
        base.OnKeyUp(e);
    }

    public override void OnMouseUp(MouseEventArgs e)
    {
        // The base handler is not called here; the click fires only for a left-button release
        // while the item is pressed.
        if (this.IsPressed && e.Button == MouseButtons.Left)
        {
            this.OnClick();
            this.IsPressed = false;
        }
    }
    #endregion

    #region Rendering

    public override void Render(Graphics graphics, Rectangle bound)
    {
        base.Render(graphics, bound);
        // Drawn after the base content so the selector overlays the rendered markup.
        this.RenderHighlightSelector(graphics, bound);
    }

    private void RenderHighlightSelector(Graphics graphics, Rectangle bound)
    {
        if (this._selectionView == SelectionView.None) return; // no need to render
        if (this.IsEnabled && this.IsHot)
        {
            // The selector appears only when the item is enabled, hot, and either the owner's
            // selected item or pressed. It is drawn inside the margins with the brush from the
            // enclosing ItemPanel's pressed style.
            if (_parent.SelectedItem == _item || this.IsPressed)
            {
                ItemPanel panel = this.GetParent<ItemPanel>();
                bound = this.Style.Margins.Deflate(bound);
                DrawUtil.DrawHighlightSelector(bound, graphics, panel.GetPressedBrush(this), this.RightToLeft, this.IsPressed);
            }
        }
    }
    #endregion

    protected override void OnStateChanged(Element.ElementFlags stateChange)
    {
        base.OnStateChanged(stateChange);
        // Hidden fires when IsHot differs from whether the change carries the Hot flag. For
        // example, a change with Hot that leaves IsHot false raises it, and so does a change
        // without Hot while IsHot is true.
        if (this.IsHot != (ElementFlags.Hot == (stateChange & ElementFlags.Hot)))
        {
            this.OnHotChanged();
        }
    }

    /// <summary>Collect all text in the element tree to a string.</summary>
    private string FindRecursive(Element startNode)
    {
        StringBuilder builder = new StringBuilder();

        if (startNode.Children != null)
        {
            foreach (Element child in startNode.Children)
            {
                // Invisible children are skipped together with their whole subtree.
                if (!child.IsVisible) continue;
                if (child is TextElement)
                {
                    // A text span counts when it has no style, or when it has a font not named
                    // Wingdings or Webdings. A styled span whose font is null is left out.
                    if (child.Style == null || 
                        (child.Style != null && child.Style.Font != null && 
                            child.Style.Font.Name != "Wingdings" && child.Style.Font.Name != "Webdings"))
                    {
                        Element textElement = child;
                        string spanElementText = ((TextElement)textElement).Text;
                        builder.Append(spanElementText);
                    }
                }
                else
                {
                    // Other elements are searched recursively, so nested spans are joined in tree
                    // order with no separator.
                    builder.Append(FindRecursive(child));
                }
            }
        }
        return builder.ToString();
    }

    #region IPopupContent
    /// <summary>
    /// Open maps to the hot state, CanClose reports the dirty flag, and Visible passes straight
    /// through.
    /// </summary>
    bool IPopupContent.IsOpen { get => this.IsHot; set => this.IsHot = value; }
    bool IPopupContent.CanClose => this.IsDirty;
    bool IPopupContent.Visible { get => this.Visible; set => this.Visible = value; }
    #endregion
}
