/*
 * Hosts the drop-down's item elements in a vertical stack and supplies their state styles.
 * ApplyStyle builds the panel style and five named item styles from ComboBoxStyles. GetActualStyle
 * picks one of them from an element's enabled, pressed and hot flags, and UpdateStyle copies it
 * into each dynamic style named Item. Item elements call GetPressedBrush to draw their highlight.
 * Layout stacks the visible children top to bottom, and in AutoWidth mode widens them all to the
 * widest child.
 */
using System;
using System.Drawing;
using C1.Framework.Accessibility;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Styles;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Win.Util;
using System.Collections.Generic;
using C1.Framework;

internal class ItemPanel : InputPanel, IElementContainer, IAccessibleElementsHolder
{
    public ItemPanel()
    {
    }

    protected override void Dispose(bool disposing)
    {
        // Child styles are disposed and the children removed before the base dispose, and only on
        // the disposing path.
        if (IsDisposed) return;
        if (disposing && HasChildren)
        {
            foreach (Element e in Children)
            {
                e.Style?.Dispose();
            }
            Children.Clear();
        }
        base.Dispose(disposing);
    }

    public ElementList Children2
    {
        get { return Children; }
    }

    public Element GetElement()
    {
        return this;
    }

    public void SetIndex(int height)
    {
        // Heights of zero or more are scaled to device DPI and applied to every child. A value of
        // -1 is applied only to children that are not AutoHeight, and a value below -1 changes no
        // child.
        height = height > -1 ? ScaleToDeviceDPI(height) : height;
        foreach (Element child in Children)
        {
            if (height > -1 || (height == -1 && !child.AutoHeight))
            {
                child.Height = height;
            }
        }
    }

    public Brush GetPressedBrush(Element element)
    {
        // Uses the border brush of ItemHotPressed for a hot element and of ItemPressed otherwise.
        return GetStyle(element.IsHot ? "ItemHotPressed" : "ItemPressed").BorderBrush;
    }

    public int GetIndex()
    {
        // Reports the first child's height, already DPI-scaled by SetIndex, or 0 when the panel is
        // empty.
        return (Children.Count > 0) ? Children[0].Height : 0;
    }

    protected override Style GetActualStyle(string name, Element element)
    {
        // Precedence is disabled, then pressed (hot or not), then hot, then default. Any other
        // style name yields null.
        if (name == "Item")
        {
            Style style = GetStyle("ItemDefault");
            if (!element.IsEnabled)
            {
                style = GetStyle("ItemDisabled");
            }
            else if (element.IsPressed)
            {
                style = GetStyle(element.IsHot ? "ItemHotPressed" : "ItemPressed");
            }
            else if (element.IsHot)
            {
                style = GetStyle("ItemHot");
            }
            return style;
        }
        return null;
    }

    public void ApplyStyle(BaseStyle baseStyle, int dpi)
    {
        ComboBoxStyles styles = baseStyle as ComboBoxStyles;

        // The panel style is created only if missing. Border, font and corners are set after the
        // drop-down settings so they override them, and only this style is passed through
        // ScaleToDPI.
        Style ??= new Style();
        styles.DropDown.ApplyToStyle(this.Style);
        Style.Border = Thickness.Empty;
        Style.Font = styles.Font;
        Style.Corners = 0;
        DpiHelper.ScaleToDPI(Style, dpi);
        // Each named state style is created and filled from the matching ComboBoxStyles item
        // state. These names are what GetActualStyle and GetPressedBrush look up.
        styles.Item.Default.ApplyToStyle(CreateStyle("ItemDefault"));
        styles.Item.Hot.ApplyToStyle(CreateStyle("ItemHot"));
        styles.Item.Pressed.ApplyToStyle(CreateStyle("ItemPressed"));
        styles.Item.HotPressed.ApplyToStyle(CreateStyle("ItemHotPressed"));
        styles.Item.Disabled.ApplyToStyle(CreateStyle("ItemDisabled"));
    }

    protected override bool UpdateStyle(DynamicStyle ds, Element baseElement)
    {
        if (ds.Name == "Item")
        {
            // Only the back brush, border, border brush and fore color are taken from the state
            // style; other style names are handled by the base.
            Style style = GetActualStyle(ds.Name, baseElement);
            ds.BackBrushProvider = style.BackBrushProvider;
            ds.Border = style.Border;
            ds.BorderBrush = style.BorderBrush;
            ds.ForeColor = style.ForeColor;
            return true;
        }
        return base.UpdateStyle(ds, baseElement);
    }

    #region Render and Layout
    public override void Layout(Graphics graphics)
    {
        // Layout runs only while the panel is dirty and clears the flag at the end.
        if (IsDirty)
        {
            Rectangle bounds = ContentBounds;

            Point loc = bounds.Location;

            // A width of -1 lets each child size itself in AutoWidth mode. Otherwise every child
            // gets the panel width minus the style's horizontal insets.
            int width = -1;
            if (!AutoWidth)
            {
                width = Style.DeflateWidth(Width);
            }

            foreach (Element child in Children)
            {
                child.Width = width;
            }

            int totalHeight = 0;
            int maxChildWidth = -1;
            // Hidden children take no slot. For example, visible heights of 20 and 24 place the
            // children at the top and at top + 20, giving a total height of 44.
            foreach (Element child in Children)
            {
                if (child.Visible)
                {
                    if (child.IsDirty)
                    {
                        child.Layout(graphics);
                    }
                    maxChildWidth = Math.Max(maxChildWidth, child.Width);
                    int childHeight = child.Height;
                    totalHeight += childHeight;
                    child.Location = loc;
                    loc.Y += childHeight;
                }
            }

            // All visible children are widened to the widest one and laid out again. In
            // right-to-left mode they are placed against the content's right edge, and the panel
            // width becomes that width inflated by the style.
            if (AutoWidth)
            {
                if (RightToLeft)
                {
                    loc.X += bounds.Width;
                }
                foreach (Element child in Children)
                {
                    if (child.Visible)
                    {
                        child.Width = maxChildWidth;
                        if (RightToLeft)
                            child.Location = new Point(loc.X - maxChildWidth, child.Location.Y);
                        child.Layout(graphics);
                    }
                }
                this.SetWidth(Style.InflateWidth(maxChildWidth));
            }

            // The panel height is the sum of the visible child heights.
            this.SetHeight(totalHeight);
            this.SetDirty(false);
        }
    }
    #endregion

    #region IElementContainer

    List<IAccessibleElement> IAccessibleElementsHolder.GetAccessibleElements()
    {
        // Returns null, so no accessible elements are listed through the panel.
        return null;
    }

    /// <summary>
    /// IsDirty2 reads and writes RightToLeft, and SetSelected sets the dirty flag.
    /// </summary>
    bool IElementContainer.IsDirty2 { get => RightToLeft; set => RightToLeft = value; }
    Style IElementContainer.ElementStyle => Style;

    void IElementContainer.SetSelected(bool isDirty)
    {
        SetDirty(isDirty);
    }
    #endregion
}
