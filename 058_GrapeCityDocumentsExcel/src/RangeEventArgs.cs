using System;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// The range a change or selection-change event is about.
  /// </summary>
  public class RangeEventArgs : EventArgs
  {
    public RangeEventArgs(IRange range) => this.Range = range;

    public IRange Range { get; }
  }
}
