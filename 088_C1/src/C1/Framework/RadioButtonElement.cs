using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

#nullable enable
namespace C1.Framework
{
  /// <summary>
  /// Represents a radio button that allows a user
  /// to select one option from a group of choices.
  /// </summary>
  public class RadioButtonElement : CheckButtonElement
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="!:C1.Framework.RadioButtonElement" /> class.
    /// </summary>
    /// <param name="style">The Style of the component to match.</param>
    /// <param name="content">The content of the component.</param>
    public RadioButtonElement(Style style, params object[] content)
      : base(style, content)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="!:C1.Framework.RadioButtonElement" /> class.
    /// </summary>
    /// <param name="style">The Style of the component to match.</param>
    public RadioButtonElement(Style style)
      : this(style, (object[]) null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="!:C1.Framework.RadioButtonElement" /> class.
    /// </summary>
    /// <param name="content">The content of the component.</param>
    public RadioButtonElement(params object[] content)
      : this((Style) null, content)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="!:C1.Framework.RadioButtonElement" /> class.
    /// </summary>
    public RadioButtonElement()
      : this((Style) null, (object[]) null)
    {
    }

    /// <summary>Called when the value of the Checked is changed.</summary>
    protected override void OnCheckedChanged()
    {
      base.OnCheckedChanged();
      // Only a button that has just become checked clears its siblings, which stops the unchecking
      // from recursing.
      if (!this.Checked || this.Parent == null || !this.Parent.HasChildren)
        return;
      // The group is every RadioButtonElement that shares the same direct parent.
      foreach (object child in this.Parent.Children)
      {
        if (child is RadioButtonElement radioButtonElement)
          radioButtonElement.Checked = radioButtonElement == this;
      }
    }

    /// <summary>
    /// Gets the image of radiobuton according to its checked status.
    /// </summary>
    /// <param name="isChecked">True to return an image of radiobutton for checked status, otherwise false.</param>
    /// <returns>
    /// The image of radiobutton according to its checked status.
    /// </returns>
    public static Image GetRadioImage(bool isChecked)
    {
      return RadioButtonElement.GetImage(!isChecked ? RadioButtonState.UncheckedNormal : RadioButtonState.CheckedNormal);
    }

    /// <summary>
    /// Gets the image of radioButton according to the radioButton state.
    /// </summary>
    /// <param name="state">The state of the radioButton.</param>
    /// <returns>
    /// The image of the radioButton according to the radioButton state.
    /// </returns>
    public static Image GetImage(RadioButtonState state = RadioButtonState.CheckedNormal)
    {
      using (Graphics screen = Graphics.FromHwnd(System.IntPtr.Zero))
      {
        Size glyphSize = RadioButtonRenderer.GetGlyphSize(screen, state);
        // The caller owns the returned bitmap.
        Bitmap bitmap = new Bitmap(glyphSize.Width, glyphSize.Height);
        using (Graphics g = Graphics.FromImage((Image) bitmap))
          RadioButtonRenderer.DrawRadioButton(g, System.Drawing.Point.Empty, state);
        return (Image) bitmap;
      }
    }
  }
}
