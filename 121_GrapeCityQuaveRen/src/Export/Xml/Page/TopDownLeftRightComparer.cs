/*
 * Compares report items by Top, then by Left, giving a top-down, left-to-right order.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Xml.Page
{
  internal sealed class TopDownLeftRightComparer : IComparer<IReportItem>
  {
    public static readonly TopDownLeftRightComparer Default = new TopDownLeftRightComparer();

    int IComparer<IReportItem>.Compare(IReportItem x, IReportItem y)
    {
      // An equal Top falls through to Left; equal Top and equal Left return 0.
      var result = x.Top.CompareTo(y.Top);
      if (result != 0)
        return result;
      result = x.Left.CompareTo(y.Left);
      return result;
    }
  }
}
