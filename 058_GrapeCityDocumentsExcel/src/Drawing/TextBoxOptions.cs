/*
 * Holds a text box's wrap mode and its auto-size, word-wrap and locked flags, which are all false
 * by default. Clone is a member copy, which copies fully because the fields are bools and a
 * string.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
  internal class TextBoxOptions
  {
    public string WrapMode
    {
      get { return wrapMode; }
      set { wrapMode = value; }
    }

    private bool autoSize = false;
    public bool AutoSize
    {
      get { return this.autoSize; }
      set { this.autoSize = value; }
    }
    private bool wordWrap = false;
    public bool WordWrap
    {
      get { return this.wordWrap; }
      set { this.wordWrap = value; }
    }
    private bool locked = false;
    public bool Locked
    {
      get { return this.locked; }
      set { this.locked = value; }
    }
    public TextBoxOptions Clone()
    {
      return (TextBoxOptions)MemberwiseClone();
    }

    private string wrapMode;
  }
}
