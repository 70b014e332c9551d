using C1.Framework;
using C1.Win.Accessibility.Items;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

#nullable enable
namespace C1.Framework
{
  /// <summary>
  /// Represents a generic button in the Ribbon.
  /// </summary>
  public class ButtonElement : StackPanel, IToolTipElement, IUiaButton, IInvokeProvider
  {
    [System.CLSCompliant(false)]
    protected string _toolTipText;

    /// <summary>Occurs when the <see cref="P:C1.Framework.ButtonElement.Text" />, <see cref="P:C1.Framework.ButtonElement.Image" /> is clicked.</summary>
    public event EventHandler Click;

    /// <summary>Called when clicked.</summary>
    /// <remarks>Raises the clicked event.</remarks>
    protected virtual void OnClick()
    {
      // The null check keeps a button with no subscribers from throwing when clicked by mouse,
      // keyboard or automation.
      if (Click == null)
        return;
      Click((object) this, EventArgs.Empty);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:C1.Framework.ButtonElement" /> class.
    /// </summary>
    /// <param name="style">The <b>Style</b> object used to format the button.</param>
    /// <param name="content">An array that contains the content of this button, it could be image, text or <see cref="T:C1.Framework.C1FontIcon" />.</param>
    public ButtonElement(Style style, params object[] content)
    {
      this.HitTestable = true;
      this.Style = style;
      this.Orientation = Orientation.Horizontal;
      if (content == null)
        return;
      // Each content item becomes one child: an Element is added as is, an Image is wrapped in an
      // ImageElement, and any other non-null value is shown through its ToString text. Null items
      // are skipped.
      foreach (object obj in content)
      {
        Element child = obj as Element;
        if (child == null && obj is Image)
          child = (Element) new ImageElement((Image) obj);
        if (child == null && obj != null)
          child = (Element) new TextElement(obj.ToString());
        if (child != null)
          this.Children.Add((object) child);
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:C1.Framework.ButtonElement" /> class.
    /// </summary>
    /// <param name="style">The <b>Style</b> object used to format the button.</param>
    public ButtonElement(Style style)
      : this(style, (object[]) null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:C1.Framework.ButtonElement" /> class.
    /// </summary>
    /// <param name="content">An array that contains the content of this button, it could be image, text or <see cref="T:C1.Framework.C1FontIcon" />.</param>
    public ButtonElement(params object[] content)
      : this((Style) null, content)
    {
    }

    /// <summary>Initializes a new instance of the <see cref="T:C1.Framework.ButtonElement" /> class.</summary>
    public ButtonElement()
      : this((Style) null, (object[]) null)
    {
    }

    /// <summary>Gets or sets the button's text.</summary>
    /// <returns>
    /// The text displayed on the button, or null if the button has no text element.
    /// </returns>
    public string Text
    {
      get
      {
        TextElement textElement = this.GetTextElement();
        return textElement != null ? textElement.Text : (string) null;
      }
      // Setting the text creates a TextElement when none exists, so assigning null still adds an
      // empty text child.
      set => this.GetTextElement(true).Text = value;
    }

    /// <summary>Gets or sets the image that is displayed on a button control.</summary>
    /// <returns>
    /// The image that is displayed on a button control.
    /// </returns>
    public Image Image
    {
      get
      {
        ImageElement imageElement = this.GetImageElement();
        return imageElement != null ? imageElement.Image : (Image) null;
      }
      // Setting the image creates an ImageElement when none exists, even when the value is null.
      set => this.GetImageElement(true).Image = value;
    }

    /// <summary>
    /// Gets the <see cref="T:C1.Framework.TextElement" /> used for displaying <see cref="P:C1.Framework.ButtonElement.Text" /> in this button.
    /// </summary>
    /// <returns>
    /// The <b>TextElement</b> used for displaying <see cref="P:C1.Framework.ButtonElement.Text" /> in this button.
    /// </returns>
    public TextElement GetTextElement() => this.GetTextElement(false);

    /// <summary>
    /// Gets the <see cref="T:C1.Framework.TextElement" /> used for displaying <see cref="P:C1.Framework.ButtonElement.Text" /> in this button.
    /// </summary>
    /// <param name="force">True to force creation of <b>TextElement</b> if it doesn't exist.</param>
    /// <returns>
    /// The <see cref="T:C1.Framework.TextElement" /> used for displaying <see cref="P:C1.Framework.ButtonElement.Text" /> in this button.
    /// </returns>
    public virtual TextElement GetTextElement(bool force)
    {
      // Only the first TextElement child is used; any later ones are ignored by Text.
      foreach (object child in this.Children)
      {
        TextElement textElement = child as TextElement;
        if (textElement != null)
          return textElement;
      }
      if (!force)
        return (TextElement) null;
      TextElement element = new TextElement();
      // A text element created here goes last, after any image or other content.
      this.Children.Add((object) element);
      return element;
    }

    /// <summary>
    /// Gets the <see cref="T:C1.Framework.ImageElement" /> used for displaying <see cref="P:C1.Framework.ButtonElement.Image" /> in this button.
    /// </summary>
    /// <returns>
    /// The <see cref="T:C1.Framework.ImageElement" /> used for displaying <see cref="P:C1.Framework.ButtonElement.Image" /> in this button.
    /// </returns>
    public ImageElement GetImageElement() => this.GetImageElement(false);

    /// <summary>
    /// Gets the <see cref="T:C1.Framework.ImageElement" /> used for displaying <see cref="P:C1.Framework.ButtonElement.Image" /> in this button.
    /// </summary>
    /// <param name="force">True to force creation of <b>ImageElement</b> if it doesn't exist.</param>
    /// <returns>
    /// The <b>ImageElement</b> used for displaying <see cref="P:C1.Framework.ButtonElement.Image" /> in this button.
    /// </returns>
    public ImageElement GetImageElement(bool force)
    {
      foreach (object child in this.Children)
      {
        ImageElement imageElement = child as ImageElement;
        if (imageElement != null)
          return imageElement;
      }
      if (!force)
        return (ImageElement) null;
      ImageElement element = new ImageElement();
      // A created image goes first, so it sits before the text in the horizontal layout.
      this.Children.Insert(0, (object) element);
      return element;
    }

    /// <summary>Gets or sets the tooltip text.</summary>
    public virtual string ToolTipText
    {
      get => this._toolTipText;
      set => this._toolTipText = value;
    }

    /// <summary>Performs click action.</summary>
    public void PerformClick() => this.OnClick();

    /// <summary>
    /// Gets the image of the button with the specified size and states.
    /// </summary>
    /// <param name="sz">The Size of the button.</param>
    /// <param name="text">The  Button Text of the button.</param>
    /// <param name="font">The Font of the text.</param>
    /// <param name="focused">Is button on focus </param>
    /// <param name="state">The visual state of the button.</param>
    /// <returns>
    /// The image of button with given states according to the size.
    /// </returns>
    public static Image GetPushImage(
      Size sz,
      string text,
      Font font,
      bool focused = false,
      PushButtonState state = PushButtonState.Default)
    {
      // The screen Graphics is opened and disposed without being used for drawing.
      using (Graphics.FromHwnd(IntPtr.Zero))
      {
        // The caller owns the returned bitmap and must dispose it. A zero or negative size makes
        // the Bitmap constructor throw.
        Bitmap bitmap = new Bitmap(sz.Width, sz.Height);
        Rectangle bounds = new Rectangle(0, 0, sz.Width, sz.Height);
        using (Graphics g = Graphics.FromImage((Image) bitmap))
        {
          ButtonRenderer.DrawButton(g, bounds, text, font, focused, state);
        }
        return (Image) bitmap;
      }
    }

    /// <summary>
    /// Gets the image of the button with the specified states.
    /// </summary>
    /// <param name="img">The background image of the button.</param>
    /// <param name="focused">The state of the button. If focused or not.</param>
    /// <param name="state">The visual state of the button.</param>
    /// <returns>
    /// The image of the button with the specific background image and states.
    /// </returns>
    public static Image GetPushImage(
      Image img,
      bool focused = false,
      PushButtonState state = PushButtonState.Default)
    {
      using (Graphics.FromHwnd(IntPtr.Zero))
      {
        // The bitmap takes the source image's size, and the image is drawn over the whole button
        // face.
        Bitmap bitmap = new Bitmap(img.Width, img.Height);
        Rectangle bounds = new Rectangle(0, 0, img.Width, img.Height);
        using (Graphics g = Graphics.FromImage((Image) bitmap))
        {
          ButtonRenderer.DrawButton(g, bounds, img, bounds, focused, state);
        }
        return (Image) bitmap;
      }
    }

    /// <summary>
    /// Gets the image of the button without text, images and  with the specific size.
    /// </summary>
    /// <param name="sz">The Size of the button.</param>
    /// <param name="state">Show other state than the normal.</param>
    /// <returns>
    /// The image of the button with specific size and no text or image.
    /// </returns>
    public static Image GetDropDownButton(Size sz, ComboBoxState state = ComboBoxState.Normal)
    {
      using (Graphics lhwnd = Graphics.FromHwnd(IntPtr.Zero))
      {
        // The caller owns the returned bitmap and must dispose it.
        Bitmap bitmap = new Bitmap(sz.Width, sz.Height);
        Rectangle bounds = new Rectangle(0, 0, sz.Width, sz.Height);
        using (Graphics image = Graphics.FromImage((Image) bitmap))
          ComboBoxRenderer.DrawDropDownButton(image, bounds, state);
        return (Image) bitmap;
      }
    }

    /// <summary>
    /// Called when a key is pressed while the button has the focus.
    /// </summary>
    /// <remarks>
    /// Enter clicks the button; Space puts it into the pressed state.
    /// </remarks>
    public override void OnKeyDown(KeyEventArgs e)
    {
      Keys keyCode1 = e.KeyCode;
      // Enter clicks right away. Space only presses the button, and the click comes on key up, as
      // with a standard button.
      if (keyCode1 == Keys.Enter && !e.Handled)
      {
        this.OnClick();
        e.Handled = true;
      }
      Keys keyCode2 = e.KeyCode;
      // Handled is checked again because Enter may already have been consumed above.
      if (keyCode2 == Keys.Space && !e.Handled)
      {
        this.IsPressed = true;
        e.Handled = true;
      }
      base.OnKeyDown(e);
    }

    /// <summary>
    /// Called when a key is released while the button has the focus.
    /// </summary>
    /// <remarks>
    /// Releasing Space on a pressed button clicks it; Escape cancels the pressed state.
    /// </remarks>
    public override void OnKeyUp(KeyEventArgs e)
    {
      Keys keyCode1 = e.KeyCode;
      // The click fires only if this button saw the Space press. A Space release that started
      // elsewhere does nothing.
      if (keyCode1 == Keys.Space && !e.Handled && this.IsPressed)
      {
        this.OnClick();
        this.IsPressed = false;
        e.Handled = true;
      }
      Keys keyCode2 = e.KeyCode;
      // Escape drops the pressed state without clicking.
      if (keyCode2 == Keys.Escape && !e.Handled)
      {
        this.IsPressed = false;
        e.Handled = true;
      }
      base.OnKeyUp(e);
    }

    /// <summary>
    /// Called when the mouse key is released.
    /// </summary>
    /// <param name="e">The arguments of the mouse up event</param>
    public override void OnMouseUp(MouseEventArgs e)
    {
      // A release with no earlier press on this element, or with a button other than the left one,
      // does not click.
      if (!this.IsPressed || e.Button != MouseButtons.Left)
        return;
      this.OnClick();
      this.IsPressed = false;
    }

    /// <summary>
    /// The automation name is the button text, so a button with only an image has no name.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override string UiaName => this.Text;

    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public virtual string AcceleratorKey => string.Empty;

    /// <summary>
    /// UI Automation Invoke takes the same path as a user click.
    /// </summary>
    void IInvokeProvider.Invoke() => this.PerformClick();
  }
}
