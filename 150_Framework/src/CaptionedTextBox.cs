/*
 * Builds a composite control from a caption label, an icon and a close-style button, arranged in a
 * row for the default placement and in a column otherwise. Each child is created lazily by its
 * property and added as a child in the constructor; Text and Font are forwarded to the caption
 * instead of being stored here. Showing or hiding the icon or button triggers a new layout, so the
 * caption takes over the freed space. A click on the button is re-raised as ContentChanged, and
 * when AutoSize is set, OnLayout first resizes the control from GetPreferredSize.
 */
using System;

internal class CaptionedTextBox : ControlBase {
    private CaptionLabel _caption;

    private ImageBox _icon;

    private CaptionButtonControl _button;

    private CaptionPlacement _placement;

    private const int IconSize = 16;

    private const int EmptyTextWidth = 20;

    /// <summary>
    /// Created on first access; Dispose checks the backing field, so a child that was never touched
    /// is not created just to be disposed.
    /// </summary>
    protected CaptionLabel Caption {
        get {
            if (_caption == null) {
                _caption = new CaptionLabel();
            }
            return _caption;
        }
    }

    public ImageBox Icon {
        get {
            if (_icon == null) {
                _icon = new ImageBox();
            }
            return _icon;
        }
    }

    public CaptionButtonControl Button {
        get {
            if (_button == null) {
                _button = new CaptionButtonControl();
            }
            return _button;
        }
    }

    public CaptionPlacement Placement {
        get {
            return _placement;
        }

        // Layout runs only when the value actually changes, so assigning the same placement again
        // does no work.
        set {
            if (_placement != value) {
                _placement = value;
                PerformLayout();
            }
        }
    }

    /// <summary>
    /// The caption holds the only copy of the text; reading or writing Text here has no state of
    /// its own.
    /// </summary>
    public override string Text {
        get {
            return Caption.Text;
        }

        set {
            Caption.Text = value;
        }
    }

    /// <summary>
    /// The default height equals IconSize, so the 16 pixel icon and button fit without clipping.
    /// </summary>
    protected override System.Drawing.Size DefaultSize {
        get {
            return new System.Drawing.Size(120, IconSize);
        }
    }

    /// <summary>
    /// Changing the font changes the caption's measured size, so the preferred size and layout are
    /// redone and the control repainted.
    /// </summary>
    public override System.Drawing.Font Font {
        get {
            return Caption.Font;
        }

        set {
            Caption.Font = value;
            PerformLayout();
            Refresh();
        }
    }

    public event EventHandler ContentChanged;

    public CaptionedTextBox() {
        c(GrapeCity.Framework.Views.Controls.ControlStyles.Selectable, false);
        Caption.BackColor = System.Drawing.Color.Transparent;
        Caption.Font = global::DefaultFonts.d;
        Caption.a = true;
        Children.br(Caption);
        Icon.Image = System.Drawing.SystemIcons.Information.ToBitmap();
        Icon.BackColor = System.Drawing.Color.Transparent;
        Children.br(Icon);
        Button.a = System.Windows.Forms.CaptionButton.Close;
        Children.br(Button);
        ResumeLayout(true);
        // Both icon and button visibility route to the same handler, since either one changes how
        // much room the caption gets.
        Button.VisibleChanged += OnChildVisibleChanged;
        ((ControlBase)Button).b += OnButtonClick;
        Icon.VisibleChanged += OnChildVisibleChanged;
    }

    /// <summary>
    /// Re-raises the button click as ContentChanged with this control as sender; with no
    /// subscribers nothing happens.
    /// </summary>
    private void OnButtonClick(object sender, EventArgs e) {
        if (ContentChanged != null) {
            ContentChanged(this, e);
        }
    }

    private void OnChildVisibleChanged(object sender, EventArgs e) {
        PerformLayout();
        Refresh();
    }

    /// <summary>
    /// Only children that were actually created are disposed, and this happens whatever the
    /// disposing flag is.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (_caption != null) {
            _caption.Dispose();
        }

        if (_button != null) {
            _button.Dispose();
        }

        if (_icon != null) {
            _icon.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// AutoSize is applied first so that the bounds used below already reflect the new size.
    /// </summary>
    protected override void OnLayout(EventArgs e) {
        if (AutoSize) {
            f(GetPreferredSize(Size));
        }

        System.Drawing.Rectangle bounds = RectangleHelper.b(ClientRectangle, this.bi);

        if (Placement == default(CaptionPlacement)) {
            Icon.Size = new System.Drawing.Size(IconSize, IconSize);
            Icon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            Icon.Location = RectangleHelper.g(bounds, new System.Drawing.Rectangle(System.Drawing.Point.Empty, Icon.Size), System.Drawing.ContentAlignment.MiddleLeft).Location;
            Button.Size = new System.Drawing.Size(IconSize, IconSize);
            Button.Location = RectangleHelper.g(bounds, new System.Drawing.Rectangle(System.Drawing.Point.Empty, Button.Size), System.Drawing.ContentAlignment.MiddleRight).Location;
            Caption.Top = bounds.Top;
            Caption.Height = bounds.Height;
            Caption.Left = Icon.Left + (Icon.Visible ? Icon.Width : 0);
            // The caption loses 16 pixels for each visible end piece, e.g. bounds 120 wide with
            // both visible gives 120 - 16 - 16 = 88; with the button hidden it gives 104.
            Caption.Width = bounds.Width - (Icon.Visible ? IconSize : 0) - (Button.Visible ? IconSize : 0);
            Caption.bi = new System.Windows.Forms.Padding(3, 0, 0, 0);
            Caption.al = System.Drawing.ContentAlignment.MiddleLeft;
        } else {
            Icon.Size = new System.Drawing.Size(IconSize, IconSize);
            Icon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            Icon.Location = RectangleHelper.g(bounds, new System.Drawing.Rectangle(System.Drawing.Point.Empty, Icon.Size), System.Drawing.ContentAlignment.TopCenter).Location;
            Button.Size = new System.Drawing.Size(IconSize, IconSize);
            Button.Location = RectangleHelper.g(bounds, new System.Drawing.Rectangle(System.Drawing.Point.Empty, Button.Size), System.Drawing.ContentAlignment.BottomCenter).Location;
            Caption.Left = bounds.Left;
            Caption.Width = bounds.Width;
            Caption.Top = Icon.Top + (Icon.Visible ? Icon.Height : 0);
            // For example, a height of 100 with the icon visible and the button hidden leaves 100
            // - 16 = 84 for the caption.
            Caption.Height = bounds.Height - (Icon.Visible ? IconSize : 0) - (Button.Visible ? IconSize : 0);
            Caption.bi = new System.Windows.Forms.Padding(0, 3, 0, 0);
            Caption.al = System.Drawing.ContentAlignment.TopCenter;
        }

        base.OnLayout(e);
    }

    /// <summary>
    /// Horizontal: 42 plus the caption's measured width, or 20 when the text is empty (so empty
    /// text gives 62), with height the larger of font height and 16.
    /// </summary>
    protected override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize) {
        if (Placement == default(CaptionPlacement)) {
            int width = 42;
            if (Caption.Text == string.Empty) {
                width += EmptyTextWidth;
            } else {
                width += Caption.u.Width;
            }

            return new System.Drawing.Size(width, Font.Height > IconSize ? Font.Height : IconSize);
        }

        // Vertical: the same 42 + 20 or 42 + measured width sum is used as the height, and the
        // width is the larger of the width of one "W" and 16.
        int height = 42;
        if (Caption.Text == string.Empty) {
            height += EmptyTextWidth;
        } else {
            height += Caption.u.Width;
        }

        int letterWidth = System.Windows.Forms.TextRenderer.MeasureText("W", Caption.Font).Width;
        return new System.Drawing.Size(letterWidth > IconSize ? letterWidth : IconSize, height);
    }
}
