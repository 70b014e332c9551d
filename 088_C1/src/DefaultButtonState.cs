/*
 * Draws a check-box-style glyph that follows an expanded flag. SetExpanded picks UpIcon, or the
 * standard filled radio icon, when expanded, and DownIcon, or the standard empty radio icon,
 * otherwise. It then stores the flag that IsChecked reports and repaints. Setting either icon
 * calls SetExpanded with the current flag, so a new icon shows at once.
 */
using C1.Framework;
using System;
using System.Drawing;
using System.Windows.Forms;

internal class DefaultButtonState : CheckBoxBase, IExpandableButton, IStyledButton, IStyledComponent, ITextPresentation, IStylable, IDisposable {
    private bool isExpanded;
    private C1.Framework.C1Icon upIcon;
    private C1.Framework.C1Icon downIcon;

    /// <summary>
    /// Starts with the filled radio icon at check box size while isExpanded is still false; the
    /// first SetExpanded call replaces it.
    /// </summary>
    public DefaultButtonState() {
        C1Icon icon = StandardIcons.RadioIcon;
        icon.Size = UiMetrics.CheckBoxSize;
        base.SetIcon(icon);
    }

    protected override bool IsChecked => this.isExpanded;

    /// <summary>
    /// Both IStyledComponent theme flags are stored in the base pressed and hot flags, not in
    /// fields of their own.
    /// </summary>
    bool IStyledComponent.UseThemeStyles {
        get => base.IsPressed;
        set => base.IsPressed = value;
    }

    bool IStyledComponent.IsThemed {
        get => base.IsHot;
        set => base.IsHot = value;
    }

    public C1.Framework.C1Icon UpIcon {
        get => this.upIcon;
        set {
            if (this.upIcon != value) {
                this.upIcon = value;
                this.SetExpanded(this.isExpanded);
            }
        }
    }

    public C1.Framework.C1Icon DownIcon {
        get => this.downIcon;
        set {
            if (this.downIcon != value) {
                this.downIcon = value;
                this.SetExpanded(this.isExpanded);
            }
        }
    }

    public void SetExpanded(bool expanded) {
        C1.Framework.C1Icon icon = (this.UpIcon == null) ? StandardIcons.RadioIcon : this.UpIcon;
        if (!expanded) {
            icon = (this.DownIcon == null) ? StandardIcons.EmptyRadioIcon : this.DownIcon;
        }
        // An icon with an empty size gets the check box size before it is set.
        if (icon.Size.IsEmpty) {
            icon.Size = UiMetrics.CheckBoxSize;
        }
        base.SetIcon(icon);
        this.isExpanded = expanded;
        base.Invalidate();
    }

    // A radio glyph without text (the focus cue wraps only the glyph) is drawn round, unless the check box looks like a button.
    protected override bool UseEllipse => (string.IsNullOrEmpty(base.Text) && base.ButtonAppearance != Appearance.Button);

    /// <summary>
    /// Returns the first content child's bounds grown by one device-scaled pixel on each side, or
    /// an empty rectangle when there is no child.
    /// </summary>
    protected override Rectangle GetChildBounds() {
        if (base.ContentPanel.HasChildren) {
            Rectangle bounds = base.ContentPanel.Children[0].GetBounds(base.Root, true, true);
            int inflate = base.ScaleToDeviceDPI(1);
            bounds.Inflate(inflate, inflate);
            return bounds;
        }
        return Rectangle.Empty;
    }

    void IStyledComponent.ResetStyle() {
        base.Invalidate();
    }
}
