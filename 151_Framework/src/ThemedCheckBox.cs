/*
 * A self-drawn check box with two layouts chosen by Classic, plus a third look when Appearance is
 * Button. In Button appearance, sizing and painting both go through a freshly built ButtonControl
 * that copies this control's settings. Otherwise GetPreferredSize and OnPaintControl run the same
 * layout steps: pick the image (an in-range ImageList entry wins), get the check glyph size from
 * CheckBoxRenderState, measure the text, then place check, image and text with AlignmentHelper.
 * Setters that affect layout call OnPreferredSizeChanged before Refresh, and Checked raises
 * CheckedChanged after repainting. Clicks, Space and Return only ever set Checked to true, and
 * only when AutoCheck is on.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Views.Controls;
using GrapeCity.Framework.Views.Layout;
using Appearance = System.Windows.Forms.Appearance;
using ButtonState = GrapeCity.Framework.Views.Controls.ButtonState;
using ContentAlignment = System.Drawing.ContentAlignment;
using HorizontalAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment;
using HotkeyPrefix = System.Drawing.Text.HotkeyPrefix;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using ButtonBase = GrapeCity.Framework.Views.Controls.ButtonBase;
using AttachAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment;
using TextRenderOptions = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat;
using TextPainter = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextRender;

internal class ThemedCheckBox : ButtonBase
{
    /// <summary>
    /// Backing field for AutoEllipsis; it flows into the text options used both to measure and to
    /// draw the text.
    /// </summary>
    private bool autoEllipsis;

    public bool AutoEllipsis
    {
        get => autoEllipsis;
        set
        {
            if (autoEllipsis != value)
            {
                autoEllipsis = value;
                Refresh();
            }
        }
    }
    /// <summary>
    /// Handlers live in the base Events list under the shared s_checkedChangedEvent key rather than
    /// in a field; OnCheckedChanged reads them back from the same key.
    /// </summary>
    public event EventHandler CheckedChanged
    {
        add => Events.AddHandler(s_checkedChangedEvent, value);
        remove => Events.RemoveHandler(s_checkedChangedEvent, value);
    }
    /// <summary>
    /// Defaults to true, so clicks and Space/Return set Checked unless this is turned off.
    /// </summary>
    private bool autoCheck = true;

    protected virtual void OnCheckedChanged(EventArgs e)
    {
        // Reads the combined delegate stored by the add accessor; it is null when nobody
        // subscribed, and then no call is made.
        EventHandler handler = (EventHandler)Events[s_checkedChangedEvent];
        if (handler != null)
        {
            handler(this, e);
        }
    }
    public virtual bool AutoCheck
    {
        get => autoCheck;
        set => autoCheck = value;
    }
    private Appearance appearance = Appearance.Normal;
    /// <summary>
    /// Switching to Appearance.Button sends sizing and painting through CreateButtonButton, so the
    /// setter reports a preferred-size change as well as repainting.
    /// </summary>
    public virtual Appearance Appearance
    {
        get => appearance;
        set
        {
            if (appearance != value)
            {
                appearance = value;
                OnPreferredSizeChanged(EventArgs.Empty);
                Refresh();
            }
        }
    }
    private bool check;
    public virtual bool Checked
    {
        get => check;
        set
        {
            // Equal values return early, so assigning the current state neither repaints nor
            // raises CheckedChanged.
            if (Checked != value)
            {
                check = value;
                Refresh();
                // Raised after the field is stored and the control refreshed, so handlers read the
                // new value.
                OnCheckedChanged(EventArgs.Empty);
            }
        }
    }
    private Image image;
    public Image Image
    {
        get
        {
            // Falls back to the ImageList entry only when no explicit image is set; an ImageIndex
            // of -1 means no entry is selected.
            if (image == null && imageList != null && ImageIndex != -1)
            {
                return imageList.Images[ImageIndex];
            }
            else
            {
                return image;
            }
        }
        set
        {
            if (image != value)
            {
                image = value;
                // An explicit image and an ImageList are kept mutually exclusive: a non-null image
                // drops the list and resets the index. Through the ImageList setter the index
                // first becomes 0, then ImageIndex = -1 takes it to -1.
                if (image != null)
                {
                    ImageList = null;
                    ImageIndex = -1;
                }
                OnPreferredSizeChanged(EventArgs.Empty);
                Refresh();
            }
        }
    }
    private int imageIndex;
    public int ImageIndex
    {
        get => imageIndex;
        set
        {
            // Any negative value is normalized to -1 and returns without a size change or repaint.
            if (value <= -1)
            {
                imageIndex = -1;
                return;
            }
            if (imageIndex != value)
            {
                // With a list the index is clamped into range: for a list of 3 images, 7 becomes
                // 2, and an empty list forces -1. Without a list the value is stored as given and
                // nothing is repainted.
                if (imageList != null)
                {
                    if (imageList.Images.Count == 0)
                    {
                        imageIndex = -1;
                        return;
                    }
                    if (value >= imageList.Images.Count)
                    {
                        imageIndex = imageList.Images.Count - 1;
                    }
                    else
                    {
                        imageIndex = value;
                    }
                    OnPreferredSizeChanged(EventArgs.Empty);
                    Refresh();
                }
                else
                {
                    imageIndex = value;
                }
            }
            return;
        }
    }
    /// <summary>
    /// NonSerialized keeps the list out of binary serialization of this control.
    /// </summary>
    [NonSerialized]
    private ImageList imageList;
    public ImageList ImageList
    {
        get => imageList;
        set
        {
            if (imageList != value)
            {
                imageList = value;
                // Attaching a list re-clamps the existing index: an index of 5 with a 3-image list
                // becomes 2, and an empty list gives -1.
                if (imageList == null)
                {
                    imageIndex = 0;
                }
                else if (imageIndex >= imageList.Images.Count)
                {
                    imageIndex = imageList.Images.Count - 1;
                }
                // A non-null list clears the explicit image so the getter and painting use the
                // list entry instead.
                if (imageList != null)
                {
                    image = null;
                }
                OnPreferredSizeChanged(EventArgs.Empty);
                Refresh();
            }
        }
    }
    /// <summary>
    /// Selects the layout: Classic places check, image and text against each other using
    /// ContentAlignment and the attach alignments and gaps; the non-classic layout aligns each
    /// piece on its own with RadioAlignment, ImageAlignment and TextAlignment.
    /// </summary>
    private bool classic = true;
    public virtual bool Classic
    {
        get => classic;
        set
        {
            if (classic != value)
            {
                classic = value;
                OnPreferredSizeChanged(EventArgs.Empty);
                Refresh();
            }
        }
    }
    private ContentAlignment imageAlignment = ContentAlignment.MiddleCenter;
    public virtual ContentAlignment ImageAlignment
    {
        get => imageAlignment;
        set
        {
            if (imageAlignment != value)
            {
                imageAlignment = value;
                // The non-classic paint path is the one that reads this value, so only that mode
                // repaints here.
                if (!Classic)
                {
                    Refresh();
                }
            }
        }
    }
    private ContentAlignment textAlignment = ContentAlignment.MiddleCenter;
    public virtual ContentAlignment TextAlignment
    {
        get => textAlignment;
        set
        {
            if (textAlignment != value)
            {
                textAlignment = value;
                // Read by the non-classic paint path and copied to the button used in Button
                // appearance.
                if (!Classic)
                {
                    Refresh();
                }
            }
        }
    }
    private ContentAlignment radioAlignment = ContentAlignment.MiddleLeft;
    public virtual ContentAlignment RadioAlignment
    {
        get => radioAlignment;
        set
        {
            if (radioAlignment != value)
            {
                radioAlignment = value;
                // Places the check glyph in the non-classic layout; the classic branch of
                // GetPreferredSize also uses it as the check's starting position.
                if (!Classic)
                {
                    Refresh();
                }
            }
        }
    }
    private ContentAlignment contentAlignment = ContentAlignment.MiddleLeft;
    public virtual ContentAlignment ContentAlignment
    {
        get => contentAlignment;
        set
        {
            if (contentAlignment != value)
            {
                contentAlignment = value;
                // ContentAlignment positions the check/image/text group only in the classic
                // layout, so the repaint happens only when Classic is set.
                if (Classic)
                {
                    Refresh();
                }
            }
        }
    }
    private AttachAlignment textAttachAlignment = AttachAlignment.Bottom;
    public virtual AttachAlignment TextAttachAlignment
    {
        get => textAttachAlignment;
        set
        {
            if (textAttachAlignment != value)
            {
                textAttachAlignment = value;
                // Sets on which side of the image the text goes; Left or Right also take the image
                // width out of the width left for text before measuring.
                if (Classic)
                {
                    OnPreferredSizeChanged(EventArgs.Empty);
                    Refresh();
                }
            }
        }
    }
    private AttachAlignment radioAttachAlignment = AttachAlignment.Left;
    public virtual AttachAlignment RadioAttachAlignment
    {
        get => radioAttachAlignment;
        set
        {
            if (radioAttachAlignment != value)
            {
                radioAttachAlignment = value;
                // Sets where the check goes relative to the image/text group; Left or Right take
                // the check width out of the width left for text.
                if (Classic)
                {
                    OnPreferredSizeChanged(EventArgs.Empty);
                    Refresh();
                }
            }
        }
    }
    private int imageTextSpace = 2;
    public virtual int ImageTextSpace
    {
        get => imageTextSpace;
        set
        {
            if (imageTextSpace != value)
            {
                // Gap handed to AlignmentHelper between image and text in the classic layout.
                imageTextSpace = value;
                if (Classic)
                {
                    OnPreferredSizeChanged(EventArgs.Empty);
                    Refresh();
                }
            }
        }
    }
    private int radioImageTextSpace = 2;
    public virtual int RadioImageTextSpace
    {
        get => radioImageTextSpace;
        set
        {
            if (radioImageTextSpace != value)
            {
                // Gap between the check and the image/text group, or the text alone, in the
                // classic layout.
                radioImageTextSpace = value;
                if (Classic)
                {
                    OnPreferredSizeChanged(EventArgs.Empty);
                    Refresh();
                }
            }
        }
    }
    private bool useMnemonic = true;
    public virtual bool UseMnemonic
    {
        get => useMnemonic;
        set
        {
            if (useMnemonic != value)
            {
                // Changes the HotkeyPrefix of the text options, which affects both the measured
                // size and the drawing.
                useMnemonic = value;
                OnPreferredSizeChanged(EventArgs.Empty);
                Refresh();
            }
        }
    }
    private bool useVisualStyleBackColor = true;
    public bool UseVisualStyleBackColor
    {
        get => useVisualStyleBackColor;
        set
        {
            if (useVisualStyleBackColor != value)
            {
                useVisualStyleBackColor = value;
                Refresh();
            }
        }
    }
    /// <summary>
    /// Becomes the Effect of the text options used to measure and draw.
    /// </summary>
    private TextEffect textEffect = TextEffect.None;
    public TextEffect TextEffect
    {
        get => textEffect;
        set
        {
            if (textEffect != value)
            {
                textEffect = value;
                Refresh();
            }
        }
    }
    /// <summary>
    /// Built fresh for each measure or paint so it reflects the current Checked value, the
    /// converted ButtonState and the theme resolved for this control; it supplies both the glyph
    /// size and its drawing.
    /// </summary>
    private CheckBoxRenderState CreateRenderState()
    {
        return new CheckBoxRenderState
        {
            Checked = Checked,
            State = ConvertToComponentState(ButtonState),
            Theme = UITheme.CreateTheme(this)
        };
    }
    protected override void OnLostFocus(EventArgs e)
    {
        // The focus rectangle is drawn only while Focused, so repainting on focus loss removes it.
        Refresh();
        base.OnLostFocus(e);
    }
    protected override global::System.Drawing.Size GetPreferredSize(global::System.Drawing.Size proposedSize)
    {
        // In Button appearance the preferred size is whatever a ButtonControl built with the same
        // settings prefers.
        if (Appearance == Appearance.Button)
        {
            return ((IArrangedElement)CreateButtonButton()).GetPreferredSize(proposedSize);
        }
        Image image = this.Image;
        // The list entry is used only when the index lies inside the list.
        if (ImageList != null && ImageIndex >= 0 && ImageIndex < ImageList.Images.Count)
        {
            image = ImageList.Images[ImageIndex];
        }
        // These options must match CreateTextFormat, which painting uses; otherwise the measured
        // size and the drawn text would differ.
        TextRenderOptions textFormat = TextRenderOptions.Default;
        textFormat.HotkeyPrefix = (UseMnemonic) ? HotkeyPrefix.Show : HotkeyPrefix.None;
        textFormat.Multiline = true;
        textFormat.WordWrap = true;
        textFormat.AutoEllipsis = AutoEllipsis;
        textFormat.Effect = TextEffect;
        // An unbounded area to lay out in, so only the relative placement of the parts matters;
        // the size comes from the union of the placed rectangles.
        var maximumRectangle = new Rectangle(Point.Empty, new global::System.Drawing.Size(Int32.MaxValue, Int32.MaxValue));
        // The check glyph's own size, requested with an empty proposed size.
        global::System.Drawing.Size checkSize = CreateRenderState().GetPreferredSize(
            global::System.Drawing.Size.Empty);
        if (!Classic)
        {
            // Image and text are aligned independently inside the same area and may overlap, so
            // the content needs only the larger of each dimension: text 50x15 and image 16x16 give
            // 50x16.
            var stringSize = TextPainter.Measure(Text, Font, textFormat);
            var imageSize = (image != null) ? image.Size : global::System.Drawing.Size.Empty;
            var contentSize = new global::System.Drawing.Size(
                (stringSize.Width > imageSize.Width) ? stringSize.Width : imageSize.Width,
                (stringSize.Height > imageSize.Height) ? stringSize.Height : imageSize.Height);
            var contentRect = new Rectangle(Point.Empty, contentSize);
            var checkPadding = Padding.Empty;
            // The check takes room only on the side where RadioAlignment puts it: left or right
            // alignments add its width, a centered top or bottom alignment adds its height, and
            // centered middle adds nothing because the check overlaps the content. With a
            // 13-pixel-wide check on the left, 50x16 grows to 63x16 before Padding is added.
            switch (AlignmentHelper.TranslateToHorizontalAlignment(RadioAlignment))
            {
                case HorizontalAlignment.Left:
                    checkPadding.Left = checkSize.Width;
                    break;
                case HorizontalAlignment.Center:
                    switch (AlignmentHelper.TranslateToVerticalAlignment(RadioAlignment))
                    {
                        case VerticalAlignment.Middle: break;
                        case VerticalAlignment.Top:
                            checkPadding.Top = checkSize.Height; break;
                        case VerticalAlignment.Bottom:
                            checkPadding.Bottom = checkSize.Height; break;
                    }
                    break;
                case HorizontalAlignment.Right:
                    checkPadding.Right = checkSize.Width; break;
                default:
                    checkPadding.Left = checkSize.Width; break;
            }
            var prefferedRect = AlignmentHelper.InflateRectangle(AlignmentHelper.InflateRectangle(contentRect, checkPadding), Padding);
            return prefferedRect.Size;
        }

        // The classic layout starts the check at its RadioAlignment position inside the unbounded
        // area.
        var checkRect = AlignmentHelper.Align(maximumRectangle, new Rectangle(Point.Empty, checkSize), RadioAlignment);
        var stringRect = new Rectangle(Point.Empty, maximumRectangle.Size);
        var imageRect = new Rectangle(Point.Empty, (image == null) ? global::System.Drawing.Size.Empty : image.Size);
        Rectangle calculatedRectangle;
        if (image == null)
        {
            if (Text != null && Text != String.Empty)
            {
                // When the check sits beside the text, its width is taken from the text width
                // budget, floored at 0.
                if ((RadioAttachAlignment & AttachAlignment.Left) != 0 ||
                    (RadioAttachAlignment & AttachAlignment.Right) != 0)
                {
                    stringRect.Width -= checkRect.Width;
                    if (stringRect.Width < 0) stringRect.Width = 0;
                }
                stringRect.Size = TextPainter.Measure(Text, Font, textFormat);
                // Places text and check against each other by ContentAlignment and
                // RadioAttachAlignment with RadioImageTextSpace between them; both rectangles are
                // updated in place.
                AlignmentHelper.Align(maximumRectangle, ref stringRect, ref checkRect, ContentAlignment, RadioAttachAlignment,
                    RadioImageTextSpace);
            }
            else
            {
                // With neither text nor image, only the check is aligned.
                checkRect = AlignmentHelper.Align(maximumRectangle, checkRect, ContentAlignment);
            }
        }
        else
        {
            if (Text == null || Text == String.Empty)
            {
                // Image without text: image and check are placed against each other with no gap.
                AlignmentHelper.Align(maximumRectangle, ref imageRect, ref checkRect, ContentAlignment, RadioAttachAlignment, 0);
            }
            else
            {
                if ((RadioAttachAlignment & AttachAlignment.Left) != 0 ||
                    (RadioAttachAlignment & AttachAlignment.Right) != 0)
                {
                    stringRect.Width -= checkRect.Width;
                    if (stringRect.Width < 0) stringRect.Width = 0;
                }
                if ((TextAttachAlignment & AttachAlignment.Left) != 0 ||
                    (TextAttachAlignment & AttachAlignment.Right) != 0)
                {
                    stringRect.Width -= imageRect.Width;
                    if (stringRect.Width < 0) stringRect.Width = 0;
                }
                stringRect.Size = TextPainter.Measure(Text, Font, textFormat);
                // Three passes: image and text are placed against each other; their union is
                // placed as one block against the check, which can move that block; then image and
                // text are placed again inside the moved block so they follow it.
                AlignmentHelper.Align(maximumRectangle, ref imageRect, ref stringRect, ContentAlignment, TextAttachAlignment,
                    ImageTextSpace);
                var imageTextBigRect = Rectangle.Union(imageRect, stringRect);
                AlignmentHelper.Align(maximumRectangle, ref imageTextBigRect, ref checkRect, ContentAlignment, RadioAttachAlignment,
                    RadioImageTextSpace);
                AlignmentHelper.Align(imageTextBigRect, ref imageRect, ref stringRect, ContentAlignment, TextAttachAlignment,
                    ImageTextSpace);
            }
        }
        // The preferred size covers every part that exists, joined with Rectangle.Union.
        calculatedRectangle = Rectangle.Empty;
        if (image != null)
        {
            if (!String.IsNullOrEmpty(Text))
            {
                calculatedRectangle = Rectangle.Union(checkRect, Rectangle.Union(stringRect, imageRect));
            }
            else
            {
                calculatedRectangle = Rectangle.Union(checkRect, imageRect);
            }
        }
        else if (!String.IsNullOrEmpty(Text))
        {
            calculatedRectangle = Rectangle.Union(checkRect, stringRect);
        }
        else calculatedRectangle = checkRect;
        // Padding goes around the union, matching the deflate by Padding in OnPaintControl.
        var rectangle = AlignmentHelper.InflateRectangle(calculatedRectangle, Padding);
        return rectangle.Size;
    }
    protected override void OnClick(EventArgs e)
    {
        // The check state changes before base.OnClick runs.
        ModifyCheckState();
        base.OnClick(e);
    }
    /// <summary>
    /// With AutoCheck a click only ever sets Checked to true; it never clears it, and clicking an
    /// already checked box raises no CheckedChanged. Virtual, so derived types can change what a
    /// click does.
    /// </summary>
    protected virtual void ModifyCheckState()
    {
        if (AutoCheck)
        {
            Checked = true;
        }
    }
    protected override void OnKeyUp(KeyEventArgs e)
    {
        base.OnKeyUp(e);
        // Space and Return check the box after the base key handling; unlike a click they do not
        // go through ModifyCheckState, so an override of it does not affect keys.
        if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Return)
        {
            if (AutoCheck)
            {
                Checked = true;
            }
        }
    }
    /// <summary>
    /// Identity key for CheckedChanged in the Events list; one shared instance for all controls.
    /// </summary>
    private static readonly object s_checkedChangedEvent = new object();

    /// <summary>
    /// Builds a throwaway ButtonControl mirroring this control's look so Button appearance can
    /// reuse its sizing and painting; Checked is added as the ButtonState.Checked flag so the
    /// button shows the checked state.
    /// </summary>
    private ButtonControl CreateButtonButton()
    {
        var result = new ButtonControl();
        result.Size = Size;
        result.ButtonState = ButtonState;
        if (Checked)
        {
            result.ButtonState |= ButtonState.Checked;
        }
        result.BackColor = BackColor;
        result.BackgroundImage = this.BackgroundImage;
        result.BackgroundImageLayout = this.BackgroundImageLayout;
        if (Focused)
        {
            result.Focus();
        }
        result.Font = Font;
        result.ForeColor = ForeColor;
        result.BackColor = BackColor;
        result.Enabled = Enabled;
        result.FlatStyle = FlatStyle;
        result.Padding = Padding;
        result.Image = Image;
        result.ImageAlignment = ImageAlignment;
        result.ImageIndex = ImageIndex;
        result.ImageList = ImageList;
        result.ImageTextSpace = ImageTextSpace;
        result.Text = Text;
        result.TextAlignment = TextAlignment;
        result.ContentAlignment = ContentAlignment;
        result.TextAttachAlignment = TextAttachAlignment;
        result.UseMnemonic = UseMnemonic;
        result.UseVisualStyleBackColor = UseVisualStyleBackColor;
        result.Classic = Classic;
        result.UITheme = UITheme;
        result.AutoEllipsis = AutoEllipsis;
        result.TextEffect = TextEffect;
        return result;
    }

    protected override void OnPaintControl(ClipPaintEventArgs e)
    {
        // Button appearance paints the mirrored ButtonControl into the same context and skips the
        // check-box layout.
        if (Appearance == Appearance.Button)
        {
            ((IVisual)CreateButtonButton()).Paint(e.Context, e.ClipRectangle);
            return;
        }
        var clickRectangle = ClientRectangle;
        var radio = CreateRenderState();
        // Back color and background image cover the whole client area before Padding is removed,
        // so the padding band shows the background too.
        BoundsHelper.FillRectangle(e.Context.GdiplusGraphics, GetRenderedBackColor(), clickRectangle);
        ImageUtilities.Draw(e.Context.GdiplusGraphics, BackgroundImage, clickRectangle, BackgroundImageLayout);
        clickRectangle = AlignmentHelper.DeflateRectangle(clickRectangle, Padding);
        // Stops when Padding leaves no usable area.
        if (!BoundsHelper.IsValidBounds(clickRectangle)) return;
        Image image = Image;
        if (ImageList != null && ImageIndex >= 0 && ImageIndex < ImageList.Images.Count)
        {
            image = ImageList.Images[ImageIndex];
        }
        // A disabled control draws a grayed copy of the image.
        if (!Enabled && image != null)
        {
            image = ImageUtilities.GrayImage(image);
        }
        var textformat = CreateTextFormat();
        if (!Classic)
        {
            // Non-classic painting: the check is drawn first at its RadioAlignment position, then
            // the area is cut on that side by the check size, the same way GetPreferredSize adds
            // it.
            var checkRect = new Rectangle(Point.Empty, radio.GetPreferredSize(clickRectangle.Size));
            checkRect = AlignmentHelper.Align(clickRectangle, checkRect, RadioAlignment);
            radio.Draw(e.Context.GdiplusGraphics, checkRect);
            Padding checkPadding = Padding.Empty;
            switch (AlignmentHelper.TranslateToHorizontalAlignment(RadioAlignment))
            {
                case HorizontalAlignment.Left:
                    checkPadding.Left = radio.GetPreferredSize(clickRectangle.Size).Width;
                    break;
                case HorizontalAlignment.Center:
                    switch (AlignmentHelper.TranslateToVerticalAlignment(RadioAlignment))
                    {
                        case VerticalAlignment.Middle: break;
                        case VerticalAlignment.Top:
                            checkPadding.Top = radio.GetPreferredSize(clickRectangle.Size).Height; break;
                        case VerticalAlignment.Bottom:
                            checkPadding.Bottom = radio.GetPreferredSize(clickRectangle.Size).Height; break;
                    }
                    break;
                case HorizontalAlignment.Right:
                    checkPadding.Right = radio.GetPreferredSize(clickRectangle.Size).Width; break;
                default:
                    checkPadding.Left = radio.GetPreferredSize(clickRectangle.Size).Width; break;
            }
            clickRectangle = AlignmentHelper.DeflateRectangle(clickRectangle, checkPadding);
            if (!BoundsHelper.IsValidBounds(clickRectangle)) return;
            // Image and text are each aligned inside the remaining area by their own alignment, so
            // they may overlap.
            ImageUtilities.Draw(e.Context.GdiplusGraphics, image, clickRectangle, ImageAlignment, ImageSizeMode.Normal);
            TextPainter.Draw(e.Context.GdiplusGraphics, Text, Font, clickRectangle, TextAlignment, textformat,
                GetRenderedForeColor());
            if (ShowFocusRect && Focused)
            {
                // The focus rectangle is rebuilt from the measured text and the image size,
                // aligned as they were drawn, and covers both when there is an image.
                var textRectangle = AlignmentHelper.Align(clickRectangle,
                    new Rectangle(Point.Empty, TextPainter.Measure(Text, Font, textformat)), TextAlignment);
                var imageRectangle = (image != null)
                    ? AlignmentHelper.Align(clickRectangle, new Rectangle(Point.Empty, image.Size), ImageAlignment)
                    : Rectangle.Empty;
                var renderedFocusRectangle = (image != null)
                    ? Rectangle.Union(textRectangle, imageRectangle)
                    : textRectangle;
                var fr = new FocusRectPainter();
                fr.Draw(e.Context.GdiplusGraphics, renderedFocusRectangle);
            }
        }
        else
        {
            // Classic painting repeats the GetPreferredSize layout, but inside the real padded
            // client area and with the text measured against its width budget, so text can wrap
            // into the space left beside the check and image.
            var checkRect = new Rectangle(Point.Empty, radio.GetPreferredSize(clickRectangle.Size));
            var imageRect = new Rectangle(Point.Empty, (image == null) ? global::System.Drawing.Size.Empty : image.Size);
            var stringRect = new Rectangle(Point.Empty, clickRectangle.Size);
            // Stays empty when there is neither text nor image, which suppresses the focus
            // rectangle.
            var stringFocusRect = Rectangle.Empty;
            if (image == null)
            {
                if (Text != null && Text != String.Empty)
                {
                    if ((RadioAttachAlignment & AttachAlignment.Left) != 0 ||
                        (RadioAttachAlignment & AttachAlignment.Right) != 0)
                    {
                        stringRect.Width -= checkRect.Width;
                        if (stringRect.Width < 0) stringRect.Width = 0;
                    }
                    stringRect.Size = TextPainter.Measure(Text, Font, stringRect.Size, textformat);
                    AlignmentHelper.Align(clickRectangle, ref stringRect, ref checkRect, ContentAlignment, RadioAttachAlignment,
                        RadioImageTextSpace);
                    // The focus rectangle surrounds the text only.
                    stringFocusRect = stringRect;
                }
                else
                {
                    checkRect = AlignmentHelper.Align(clickRectangle, checkRect, ContentAlignment);
                }
            }
            else
            {
                if (Text == null || Text == String.Empty)
                {
                    AlignmentHelper.Align(clickRectangle, ref imageRect, ref checkRect, ContentAlignment, RadioAttachAlignment, 0);
                    // Without text the focus rectangle surrounds the image.
                    stringFocusRect = imageRect;
                }
                else
                {
                    if ((RadioAttachAlignment & AttachAlignment.Left) != 0 ||
                        (RadioAttachAlignment & AttachAlignment.Right) != 0)
                    {
                        stringRect.Width -= checkRect.Width;
                        if (stringRect.Width < 0) stringRect.Width = 0;
                    }
                    if ((TextAttachAlignment & AttachAlignment.Left) != 0 ||
                        (TextAttachAlignment & AttachAlignment.Right) != 0)
                    {
                        stringRect.Width -= imageRect.Width;
                        if (stringRect.Width < 0) stringRect.Width = 0;
                    }
                    stringRect.Size = TextPainter.Measure(Text, Font, stringRect.Size, textformat);
                    AlignmentHelper.Align(clickRectangle, ref imageRect, ref stringRect, ContentAlignment, TextAttachAlignment,
                        ImageTextSpace);
                    // Same three passes as in GetPreferredSize; here the union, once moved against
                    // the check, also serves as the focus rectangle.
                    stringFocusRect = Rectangle.Union(imageRect, stringRect);
                    AlignmentHelper.Align(clickRectangle, ref stringFocusRect, ref checkRect, ContentAlignment, RadioAttachAlignment,
                        RadioImageTextSpace);
                    AlignmentHelper.Align(stringFocusRect, ref imageRect, ref stringRect, ContentAlignment, TextAttachAlignment,
                        ImageTextSpace);
                }
            }
            // The previous clip is saved so it can be restored after drawing; parts placed outside
            // the padded area are cut off.
            var old = e.Context.GdiplusGraphics.Clip;
            e.Context.GdiplusGraphics.IntersectClip(clickRectangle);
            if (image != null)
            {
                e.Context.GdiplusGraphics.DrawImage(image, imageRect.Location);
            }
            if (Text != null && Text != String.Empty)
            {
                // stringRect is already positioned, so the text is drawn TopLeft inside it.
                TextPainter.Draw(e.Context.GdiplusGraphics, Text, Font, stringRect, ContentAlignment.TopLeft,
                    textformat, GetRenderedForeColor());
            }
            if (ShowFocusRect && Focused && !stringFocusRect.IsEmpty)
            {
                var fr = new FocusRectPainter();
                fr.Draw(e.Context.GdiplusGraphics, stringFocusRect);
            }
            // The check is drawn last, over the image, text and focus rectangle.
            radio.Draw(e.Context.GdiplusGraphics, checkRect);
            e.Context.GdiplusGraphics.Clip = old;
        }
    }
    /// <summary>
    /// Text options for painting; GetPreferredSize builds identical ones inline, and the two must
    /// stay the same.
    /// </summary>
    protected virtual TextRenderOptions CreateTextFormat()
    {
        TextRenderOptions textFormat = TextRenderOptions.Default;
        textFormat.HotkeyPrefix = (UseMnemonic) ? HotkeyPrefix.Show : HotkeyPrefix.None;
        textFormat.Multiline = true;
        textFormat.WordWrap = true;
        textFormat.AutoEllipsis = AutoEllipsis;
        textFormat.Effect = TextEffect;
        return textFormat;
    }
}
