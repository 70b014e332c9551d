// Box and CSS value contracts of the formatted-text layout, moved unchanged out of i.cs: they name
// LayoutBox, LineBox, IEdgeValue and CssRegexPatterns (the CSS DOM, not built yet) and come in with them.
using System;
using GrapeCity.QuaveRen.BarCodes;
using static GrapeCity.QuaveRen.BarCodes.BarEngine;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.FormattedText.Layout;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using System.Drawing;
using System.Xml;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  /// <summary>
  /// In the CSS cascade, conflicting declarations are ranked by origin and priority, then by
  /// specificity, then by order of appearance. The collector receives the first three for each
  /// property.
  /// </summary>
  internal interface ICssPropertyCollector
  {
    void CollectProperty(string name,
      int specificity, CssRegexPatterns cssValue, CssStyleSheetType origin, PropertyPriority priority);
  }

  // extends the element w/ style info
  internal interface IRectSides
  {
    /// <summary>
    /// Sides are declared Left, Bottom, Right, Top, not in CSS shorthand order, so read them by
    /// name rather than by position.
    /// </summary>
    IEdgeValue Left {get;}
    IEdgeValue Bottom {get;}
    IEdgeValue Right {get;}
    IEdgeValue Top {get;}
  }

  internal interface RgbColorValue
  {
    IEdgeValue Red {get;}
    IEdgeValue Green {get;}
    IEdgeValue Blue {get;}
    System.Drawing.Color Color { get; }
  }

  internal interface BlockBox : ContainerBox, BoxContainer
  {
    void Reset();

    LineBox RequestLineBox(LayoutBox box);
    /// <summary>
    /// ResizeLineBox returns a LineBox; pass the returned one to CommitLineBox, since it need not
    /// be the instance passed in.
    /// </summary>
    LineBox ResizeLineBox(LineBox linebox, LayoutBox box, SizeF size);
    void CommitLineBox(LineBox lineBox, bool isFullLine);
    IList<LineBox> Lines { get; }

    bool RequestFloatClearance(GrapeCity.QuaveRen.FormattedText.Layout.Clearance clearance);
    void EstablishFloatBox(LayoutBox box);
    IList<LayoutBox> Floats { get; }

    void EstablishPositionedBox(LayoutBox box);
    IList<LayoutBox> PositionedBoxes { get; }

    SizeF TopLeftOffset { get; }
    SizeF BottomRightOffset { get; }
  }

  internal interface BoxContainer
  {
    /// <summary>
    /// As with CSS orphans and widows: the fewest lines of a block left at the bottom of a page
    /// before a break, and carried to the top of the next page after it.
    /// </summary>
    int OrphanMinimum { get; }
    int WidowMinimum { get; }

    PageBreak PageBreakBefore { get; }
    PageBreak PageBreakAfter { get; }
    PageBreak PageBreakInside { get; }

    List<LayoutBox> SortedChildren { get; }
    bool ContentCanOverflow { get; }
  }

  internal interface ContainerBox
  {
    SizeF ChildSize { get; }
    SizeF MaxSize { get; }
    /// <summary>
    /// Parent is itself a ContainerBox, so following Parent walks up the chain of containers.
    /// </summary>
    ContainerBox Parent { get; }
    IList<LayoutBox> Children { get; }

    PointF CurrentOffset { get; }
  }
}
