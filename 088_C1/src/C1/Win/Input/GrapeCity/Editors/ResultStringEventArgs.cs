/*
 * Event data pairing the control a string was read from with that string; both are fixed at
 * construction and exposed read-only.
 */
using System;
using System.Windows.Forms;

namespace C1.Win.Input.GrapeCity.Editors
{
  internal class ResultStringEventArgs : EventArgs
  {
    private string a;
    private Control b;

    public Control SourceControl => this.b;

    public string ReadString => this.a;

    public ResultStringEventArgs(Control sourceControl, string readString)
    {
      this.b = sourceControl;
      this.a = readString;
    }
  }
}
