/*
 * Places one report item at a given rectangle as a layout area. The constructor fills only the
 * bounds and the content range, so the other members keep their default values, and HitTest throws
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Dashboard.Design
{
  internal sealed class LayoutArea : ILayoutArea
  {
    public float Left { get; private set; }

    public float Top { get; private set; }

    public float Width { get; private set; }

    public float Height { get; private set; }

    public IContentRange ContentRange { get; private set; }

    public IReportItem ReportItem
    {
      // Returns the content range itself when it is also a report item, and otherwise the owner it
      // wraps. Either way, the item passed to the constructor comes back here.
      get { return (ContentRange as IReportItem) ?? ContentRange.Owner; }
    }

    public bool IsFirstHorizontally { get; private set; }

    public bool IsLastHorizontally { get; private set; }

    public bool IsFirstVertically { get; private set; }

    public bool IsLastVertically { get; private set; }

    public IMetadataDictionary MetadataDictionary { get; private set; }

    public HitTestInfo HitTest(PointF point)
    {
      throw new NotSupportedException();
    }

    public IReadOnlyList<ILayoutArea> Children { get; private set; }

    public ILayoutPage Page { get; private set; }

    public ILayoutArea Parent { get; private set; }

    public string Name { get; private set; }

    public IList<InteractiveArea> InteractivityAreas { get; private set; }

    public LayoutArea(IReportItem item, RectangleF bounds)
    {
      // An item that already is a content range is used directly. Any other item, null included,
      // is wrapped, so ContentRange is never null.
      ContentRange = (item as IContentRange) ?? new ReportItemContentRange(item);

      Left = bounds.X;
      Top = bounds.Y;
      Width = bounds.Width;
      Height = bounds.Height;
    }

    private class ReportItemContentRange : IContentRange
    {
      public ReportItemContentRange(IReportItem item)
      {
        Owner = item;
      }

      public IReportItem Owner { get; private set; }
    }
  }
}
