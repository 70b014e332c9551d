using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

#nullable enable
namespace C1.Framework
{
  /// <summary>
  /// Represents a check button that can be switched on or off in the Ribbon.
  /// </summary>
  public class CheckButtonElement : ButtonElement
  {
    private System.Windows.Forms.CheckState _checkState;
    private int _checkboxIndex = -1;

    /// <summary>
    /// Initializes a new instance of the <see cref="!:C1.Framework.CheckButtonElement" /> class.
    /// </summary>
    /// <param name="style">The Style of the component to match.</param>
    /// <param name="content">The content of the component.</param>
    public CheckButtonElement(Style style, params object[] content)
      : base(style, content)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="!:C1.Framework.CheckButtonElement" /> class.
    /// </summary>
    /// <param name="style">The Style of the component to match.</param>
    public CheckButtonElement(Style style)
      : this(style, (object[]) null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="!:C1.Framework.CheckButtonElement" /> class.
    /// </summary>
    /// <param name="content">The content of the component.</param>
    public CheckButtonElement(params object[] content)
      : this((Style) null, content)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="!:C1.Framework.CheckButtonElement" /> class.
    /// </summary>
    public CheckButtonElement()
      : this((Style) null, (object[]) null)
    {
    }

    /// <summary>
    /// Gets the element used to draw the checkbox symbol.
    /// </summary>
    /// <value>
    /// The <see cref="T:C1.Framework.Element" /> that shows the checkbox image, or null if there is none.
    /// </value>
    public Element CheckboxImageElement
    {
      // The checkbox element is looked up by index, so inserting or removing other children can
      // leave the index pointing at the wrong child.
      get => this._checkboxIndex >= 0 ? this.Children[this._checkboxIndex] : (Element) null;
    }

    /// <summary>
    /// Gets or sets the index of the checkbox <see cref="P:C1.Framework.CheckButtonElement.CheckboxImageElement" />.
    /// </summary>
    /// <value>
    /// the index of <see cref="P:C1.Framework.CheckButtonElement.CheckboxImageElement" />.
    /// </value>
    public int CheckBoxIndex
    {
      get => this._checkboxIndex;
      set
      {
        if (this._checkboxIndex == value)
          return;
        // The old checkbox child is removed before the new one is inserted at the new index.
        if (this._checkboxIndex >= 0)
          this.Children.RemoveAt(this._checkboxIndex);
        this._checkboxIndex = value;
        // A negative value is stored and no checkbox child is inserted.
        if (value >= 0)
          this.Children.Insert(value, (Element) new CheckButtonElement.CheckboxImageContent());
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the check box is in the checked state.
    /// </summary>
    /// <value>True if the check box is in the checked state; otherwise, false.</value>
    public bool Checked
    {
      // Indeterminate counts as checked, because any state other than Unchecked is treated as
      // true.
      get => this.CheckState != 0;
      set
      {
        if (value == this.Checked)
          return;
        // Setting Checked from Indeterminate to true changes nothing, because the getter already
        // returns true.
        this.CheckState = value ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the control is checked.
    /// </summary>
    /// <value>
    /// One of the <see cref="T:System.Windows.Forms.CheckState" /> values. The default is Unchecked.
    /// </value>
    public System.Windows.Forms.CheckState CheckState
    {
      get => this._checkState;
      set
      {
        if (value == this._checkState)
          return;
        this._checkState = value;
        this.OnCheckedChanged();
      }
    }

    /// <summary>Gets image of the checkbox.</summary>
    /// <param name="state">The state of the check box.</param>
    /// <returns>The image of checkbox.</returns>
    public virtual Image? GetCheckboxImage(CheckBoxState state) => (Image) null;

    /// <summary>Gets the checkbox image.</summary>
    /// <returns>The image of the checkbox according to its states.</returns>
    protected virtual Image? GetCheckboxImage()
    {
      CheckBoxState state = CheckBoxState.UncheckedNormal;
      // Disabled takes precedence over hot and pressed. Pressed is shown only while the left mouse
      // button is down over a hot element.
      if (!this.IsEnabled)
        state = CheckBoxState.UncheckedDisabled;
      else if (this.IsHot)
        state = (Control.MouseButtons & MouseButtons.Left) != MouseButtons.None ? CheckBoxState.UncheckedPressed : CheckBoxState.UncheckedHot;
      // This depends on each Checked CheckBoxState value being 4 above its matching Unchecked
      // value, for example UncheckedHot 2 becomes CheckedHot 6.
      if (this.Checked)
        state += 4;
      return this.GetCheckboxImage(state);
    }

    /// <summary>
    /// Called when the mouse pointer leaves the control's hover area.
    /// </summary>
    /// <param name="e">The arguments of the event.</param>
    public override void OnMouseLeaveHover(EventArgs e) => this.IsPressed = this.Checked;

    /// <summary>Called when mouse key has been released.</summary>
    /// <param name="e">The mouse event.</param>
    public override void OnMouseUp(MouseEventArgs e)
    {
      if (!this.IsPressed || e.Button != MouseButtons.Left)
        return;
      // Unlike the base class, IsPressed is not cleared here, because OnClick sets it to match the
      // new checked state.
      this.OnClick();
    }

    /// <summary>Called when the focus has been released.</summary>
    /// <param name="e">The arguments of the event.</param>
    public override void OnLostFocus(EventArgs e)
    {
      // The base focus handler is not called, only the lost-focus event is raised.
      this.RaiseLostFocus(e);
      this.IsHot = false;
    }

    /// <summary>
    /// Called when the key of component has been released.
    /// </summary>
    /// <param name="e">The arguments of the event.</param>
    public override void OnKeyUp(KeyEventArgs e)
    {
      Keys keyCode1 = e.KeyCode;
      // A Space release toggles the button even without a prior press, because the base Space
      // handling is skipped.
      if (keyCode1 == Keys.Space && !e.Handled)
      {
        this.OnClick();
        e.Handled = true;
      }
      Keys keyCode2 = e.KeyCode;
      if (keyCode2 == Keys.Escape && !e.Handled)
      {
        this.IsHot = false;
        e.Handled = true;
      }
      base.OnKeyUp(e);
    }

    /// <summary>Called when the button is clicked.</summary>
    protected override void OnClick()
    {
      // The new checked value and the pressed look are set together, so a checked button is drawn
      // as pressed.
      this.Checked = this.IsPressed = !this.Checked;
      base.OnClick();
    }

    /// <summary>Called when the value of the Checked is changed.</summary>
    protected virtual void OnCheckedChanged()
    {
      // Only a full Checked state is shown as pressed; Indeterminate is not.
      this.IsPressed = this._checkState == System.Windows.Forms.CheckState.Checked;
      this.UpdateRenderers();
    }

    /// <summary>Called when the state of the element is changed.</summary>
    /// <param name="oldFlags">The old state.</param>
    protected override void OnStateChanged(Element.ElementFlags oldFlags)
    {
      base.OnStateChanged(oldFlags);
      this.UpdateRenderers();
    }

    /// <summary>Called when the mouse button is pressed.</summary>
    /// <param name="e">The mouse event.</param>
    public override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      this.UpdateRenderers();
    }

    private void UpdateRenderers()
    {
      // When there is no checkbox child, there is nothing to redraw.
      if (this._checkboxIndex <= -1)
        return;
      this.Children[this._checkboxIndex].Invalidate();
    }

    /// <summary>
    /// Gets the image of checkbox according to its checked status.
    /// </summary>
    /// <param name="isChecked">True to return an image of checkbox for checked status, otherwise false.</param>
    /// <returns>
    /// The image of checkbox according to its checked property.
    /// </returns>
    public static Image? GetCheckedImage(bool isChecked)
    {
      return CheckButtonElement.GetImage(!isChecked ? CheckBoxState.UncheckedNormal : CheckBoxState.CheckedNormal);
    }

    /// <summary>
    /// Gets the image of checkbox according to the checkbox state.
    /// </summary>
    /// <param name="state">The state of the checkbox.</param>
    /// <returns>
    /// The image of the checkbox according to the check box state.
    /// </returns>
    public static Image? GetImage(CheckBoxState state = CheckBoxState.CheckedNormal)
    {
      using (Graphics screen = Graphics.FromHwnd(IntPtr.Zero))
      {
        Size glyphSize = CheckBoxRenderer.GetGlyphSize(screen, state);
        // The caller owns the returned bitmap, which is sized to the current theme's glyph.
        Bitmap bitmap = new Bitmap(glyphSize.Width, glyphSize.Height);
        using (Graphics g = Graphics.FromImage((Image) bitmap))
          CheckBoxRenderer.DrawCheckBox(g, System.Drawing.Point.Empty, state);
        return (Image) bitmap;
      }
    }

    /// <summary>
    /// A child whose content is fetched from the parent's checkbox image each time it is asked, so
    /// it always shows the current state. The parent must be a CheckButtonElement.
    /// </summary>
    private class CheckboxImageContent : ContentElement
    {
      public override object? GetValue()
      {
        // The cast throws if this content is placed under another kind of parent.
        return ((CheckButtonElement) this.Parent).GetCheckboxImage();
      }
    }
  }
}
