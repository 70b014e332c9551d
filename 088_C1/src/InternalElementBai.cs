/*
 * Defines two ribbon elements. The first is a toolbar strip that can't be dragged but takes drops
 * of draggable elements other than toolbars, and in design mode it hit-tests only its ribbon
 * children. The second wraps a Windows Forms control in a nested host element and passes focus,
 * accessibility, tooltips and enabled state on to it. It also disposes the control along with the
 * element. Height changes requested outside layout are recorded and invalidated, and the next
 * Layout call applies them. In compact menu mode, style application saves the original size and
 * restores it once the element leaves that mode.
 */
using C1.Framework;
using C1.Win.Ribbon;
using System.Drawing;
using System.Windows.Forms;

#nullable enable

/// <summary>
/// Configuration toolbar area.
/// </summary>
internal class ConfigToolBarElement : XRibbonElement
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ConfigToolBarElement"/> class.
    /// </summary>
    /// <param name="item">The containing ribbon item.</param>
    internal ConfigToolBarElement(IRibbonItem item) : base(item)
    {
    }

    /// <inheritdoc/>
    public override bool IsDraggable
    {
        get { return false; }
    }

    /// <inheritdoc/>
    public override bool CanAcceptDrop(XRibbonElement element)
    {
        // Rejects non-draggable elements and any ToolBarElement, so a toolbar can't be dropped
        // into this area.
        return element.IsDraggable && !(element is ToolBarElement);
    }

    public override Element HitTest(Point p)
    {
        // Outside design mode the base hit test is used as is.
        if (!IsInDesignMode())
            return base.HitTest(p);

        if (!Visible)
            return null;

        // Point is a struct, so this shifts only the local copy; e.g. a point (110, 20) with
        // Bounds at (100, 0) reaches children as (10, 20).
        p.Offset(-Bounds.X, -Bounds.Y);

        // Searches from the last child backwards, so where children overlap the later one wins;
        // non-ribbon children are skipped and this element itself is never returned.
        for (int i = Children.Count - 1; i >= 0; i--)
        {
            Element child = Children[i];

            if (child is XRibbonElement)
            {
                Element hitTest = child.HitTest(p);

                if (hitTest != null)
                    return hitTest;
            }
        }

        return null;
    }

    /// <inheritdoc/>
    internal override void ApplyStyleRecursive(XStyleSet ss)
    {
        // Matches the tab area height, converted from logical to device units for the item's DPI.
        Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(ss.RibbonStyle.ConstSet[StyleConst.TabAreaHeight]);
        Style = ss[XRibbonStyles.ConfigToolBar];

        base.ApplyStyleRecursive(ss);
    }

    /// <inheritdoc/>
    protected override void OnStateChanged(ElementFlags flagsBeforeChange)
    {
        base.OnStateChanged(flagsBeforeChange);

        // Calls UpdateHotState only when the hot state actually flipped, comparing it with the Hot
        // flag from before the change.
        if (IsHot != ((flagsBeforeChange & ElementFlags.Hot) == ElementFlags.Hot))
            UpdateHotState();
    }
}

/// <summary>
/// Ribbon element that hosts a control.
/// </summary>
internal class ControlHostRibbonElement : XRibbonElement
{
    /// <summary>
    /// Created in Initialize; the many null-forgiving uses below assume Initialize has run first.
    /// </summary>
    private HostedPanelElement? hostElement;
    // RibbonControlHost2.ShowInMore: whether the hosted control may go into the More drop-down of the simplified view.
    internal bool _isShowInMore = true;
    /// <summary>
    /// View whose tooltip provider currently holds this element's tooltip for the content control,
    /// kept so it can be cleared there when the host view changes.
    /// </summary>
    private XView? tooltipView;
    /// <summary>
    /// Set with pendingHeight by ApplyHeight outside layout and consumed by the next Layout call.
    /// </summary>
    private bool layoutPending;
    private int pendingHeight;
    /// <summary>
    /// Compact-mode bookkeeping: -1 means nothing saved, and savedWidth is also -1 when AutoWidth
    /// was on.
    /// </summary>
    private bool widthSaved;
    private int savedHeight = -1;
    private int savedWidth = -1;

    /// <summary>
    /// Initializes a new instance of the <see cref="ControlHostRibbonElement"/> class.
    /// </summary>
    /// <param name="item">The containing ribbon item.</param>
    internal ControlHostRibbonElement(IRibbonItem item) : base(item)
    {
        IsDropDownAllowed = true;
        this.SetSuppressed(true, false);
    }

    protected override void Initialize()
    {
        base.Initialize();

        hostElement = new HostedPanelElement(this);
        Children.Add(hostElement);
    }

    /// <inheritdoc/>
    internal override void Dispose()
    {
        // ContentControl is cleared before the parent is reset, and that also removes the
        // ParentChanged handler, so detaching doesn't re-register the tooltip; the gallery panel
        // is disposed last.
        if (ContentControl is Control control)
        {
            ControlHost.UnsubscribeControlEvents(control);
            ContentControl = null;
            control.Parent = null;
            control.Dispose();

            hostElement!.ReleaseControl();
        }

        base.Dispose();
    }

    /// <inheritdoc/>
    public override bool IsDraggable
    {
        get { return false; }
    }

    /// <inheritdoc/>
    internal override bool IsContextMenuHost
    {
        get { return true; }
    }

    /// <inheritdoc/>
    protected override AccessibleObject? AccObject
    {
        get { return hostElement!.Control.AccessibilityObject; }
    }

    /// <summary>
    /// Gets the host element for <see cref="ContentControl"/>.
    /// </summary>
    internal ControlHostElement HostElement
    {
        get { return hostElement!; }
    }

    /// <summary>
    /// Gets or sets the control to host.
    /// </summary>
    internal Control? ContentControl
    {
        get { return hostElement!.Control; }
        set
        {
            // Moves the ParentChanged subscription from the old control to the new one, so only
            // the current control's reparenting re-registers the tooltip.
            var control = hostElement!.Control;

            if (control != null)
            {
                control.ParentChanged -= OnContentControlParentChanged;
            }

            hostElement.Control = value;

            if (value != null)
            {
                value.ParentChanged += OnContentControlParentChanged;
            }
        }
    }

    /// <inheritdoc/>
    internal override string ToolTip
    {
        get { return base.ToolTip; }
        set
        {
            if (base.ToolTip != value)
            {
                base.ToolTip = value;

                var view = HostControl as XView;

                // When the host view changed, the tooltip is removed from the old view before the
                // new one is set.
                if (view != tooltipView && tooltipView != null)
                {
                    tooltipView.EffectiveTooltip.SetToolTipInt(ContentControl, null);
                    tooltipView = null;
                }

                if (view != null)
                {
                    // Even an empty value is passed on, which clears it on the current view;
                    // tooltipView is kept only while the text is non-empty.
                    view.EffectiveTooltip.SetToolTipInt(ContentControl, value);

                    if (!string.IsNullOrEmpty(value))
                    {
                        tooltipView = view;
                    }
                    else
                    {
                        tooltipView = null;
                    }
                }
            }
        }
    }

    public override void Layout(Graphics g)
    {
        if (layoutPending)
        {
            ApplyHeight(pendingHeight, fromLayout: true);
            layoutPending = false;
        }

        base.Layout(g);
    }

    /// <summary>
    /// A height of -1 means no explicit height. E.g. ApplyHeight(40) sets pendingHeight to 40 and
    /// invalidates; Layout then calls ApplyHeight(40, true), which first sizes an AutoSize host to
    /// the control's size and then applies 40.
    /// </summary>
    internal void ApplyHeight(int height = -1, bool fromLayout = false)
    {
        if (fromLayout)
        {
            if (hostElement!.AutoSize)
            {
                var rc = hostElement.ContentBounds;

                // Assumes a content control is set whenever the host element is AutoSize.
                rc.Size = ContentControl!.Size;

                if (hostElement!.AutoHeight)
                {
                    hostElement!.SetHeight(rc.Height);
                }

                if (hostElement!.AutoWidth)
                {
                    hostElement!.SetWidth(rc.Width);
                }
            }

            if (height != -1)
            {
                if (hostElement!.AutoHeight)
                {
                    hostElement!.SetHeight(height);
                }
                else
                {
                    hostElement!.Height = height;
                }
            }

            layoutPending = false;
        }
        else
        {
            layoutPending = true;
            pendingHeight = height;
            Invalidate();
        }
    }

    /// <inheritdoc/>
    internal override void ApplyStyleRecursive(XStyleSet ss)
    {
        var fs = ss.RibbonStyle;

        Style = ss[XCommonStyles.SpreadContents];

        // Height is reset on every restyle, and a width saved in compact mode is written back.
        Height = -1;

        if (widthSaved)
            Width = savedWidth;

        if (IsInPanel || IsInDropDownOwner)
        {
            // Compact mode applies only inside a panel or drop-down owner, outside a panel
            // wrapper, while ShowsCompactMenu is true.
            if (!IsInPanelWrapper && ShowsCompactMenu)
            {
                // Saved only on the first compact restyle, so later restyles don't overwrite it
                // with the compact height.
                if (savedHeight == -1)
                    savedHeight = hostElement!.AutoHeight ? hostElement.Height : ContentControl!.Size.Height;

                // E.g. with constants 24 and 2 at a scale factor of 1.5: 36 − 2 × 3 = 30 device
                // pixels.
                Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(fs.ConstSet[StyleConst.MediumItemHeight])
                    - 2 * ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(fs.ConstSet[StyleConst.SimplifiedEditPadding]);

                if (!IsSuppressed)
                {
                    widthSaved = true;
                    // widthSaved is never reset, so every later restyle writes this value back.
                    savedWidth = AutoWidth ? -1 : Width;
                    Width = 0;
                }

                base.ApplyStyleRecursive(ss);

                // Resizes the host to the control's current size right away, with no explicit
                // height.
                ApplyHeight(-1, true);

                return;
            }
        }

        base.ApplyStyleRecursive(ss);

        // On leaving compact mode the saved height is applied at once and then forgotten.
        if (savedHeight != -1)
            ApplyHeight(savedHeight, true);

        savedHeight = -1;
    }

    protected override void RescaleConstantsForDpi(int fi, int f)
    {
        base.RescaleConstantsForDpi(fi, f);

        // After a DPI change, the host size is recomputed from the item's logical Width and
        // Height; a value of zero or less leaves that dimension as it is.
        if ((RibbonItem as RibbonControlHost2) is { } controlContainer && HostElement is not null)
        {
            if (controlContainer.Width > 0)
                HostElement.Width = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(controlContainer.Width);
            if (controlContainer.Height > 0)
                HostElement.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(controlContainer.Height);
        }
    }

    public override void OnGotFocus(System.EventArgs e)
    {
        var hostControl = ContentControl;

        // Focus is forwarded to the hosted control, which must be set.
        hostControl!.Focus();

        base.OnGotFocus(e);
    }

    #region Privates

    private void OnContentControlParentChanged(object? sender, System.EventArgs e)
    {
        // After reparenting, the tooltip moves to whichever view now hosts the element; nothing
        // happens when the tooltip is empty.
        if (ToolTip.Length != 0)
        {
            if (tooltipView != null)
            {
                tooltipView.EffectiveTooltip.SetToolTipInt(ContentControl, null);
                tooltipView = null;
            }

            var view = HostControl as XView;

            if (view != null)
            {
                view.EffectiveTooltip.SetToolTipInt(ContentControl, ToolTip);
                tooltipView = view;
            }
        }
    }

    private RibbonControlHost2 ControlHost
    {
        // The cast throws if the owning item isn't a RibbonControlHost2.
        get { return (RibbonControlHost2)RibbonItem; }
    }

    #endregion

    #region Inner Classes

    /// <summary>
    /// Keeps the control's Enabled in step with the element, and gives it a dedicated panel parent
    /// only when the owner item sits in a RibbonGallery2.
    /// </summary>
    private class HostedPanelElement : ControlHostElement
    {
        #region Fields

        private Control? hostPanel;
        private readonly ControlHostRibbonElement owner;

        #endregion

        #region Constructors

        public HostedPanelElement(ControlHostRibbonElement ownerElement)
        {
            owner = ownerElement;
        }

        #endregion

        #region Overrides

        public override void ApplyStyle()
        {
            if (Control != null)
            {
                Control.Enabled = IsEnabled;
            }
        }

        #endregion

        public void ReleaseControl()
        {
            // Detaches and disposes the gallery panel, if one was ever created.
            if (hostPanel != null)
            {
                hostPanel.Parent = null;
                hostPanel.Dispose();
            }
        }

        // the parent of the control 
        protected override Control? HostPanel
        {
            get
            {
                // Created lazily on first access, tagged with this element and without margin;
                // stays null outside a gallery.
                if (owner.RibbonItem.Owner is RibbonGallery2 && hostPanel == null)
                    hostPanel = new Panel() { Tag = this, Margin = Padding.Empty };

                return hostPanel;
            }
        }
    }

    #endregion
}
