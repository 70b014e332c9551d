using GrapeCity.QuaveRen.Design.Internal;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using GrapeCity.QuaveRen.Document.Internal;
using GrapeCity.QuaveRen.Document;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
  /// <summary>
  /// Represents the circle type of <see cref="GrapeCity.QuaveRen.Document.Section.Annotations.Annotation"/> object.
  /// </summary>
  [ToolboxItem(false)]
  [ToolboxBitmap(typeof(GrapeCity.QuaveRen.Document.Internal.Resources), "Resources.AnnotationCircle.bmp")]
  [LocalizedDescription("Desc_AnnotationCircle")]  
  public sealed class AnnotationCircle : Annotation
  {
    #region ctor
    /// <summary>
    /// Instantiates a new circle annotation.
    /// </summary>
    public AnnotationCircle()
      : base(new BorderCircle())
    {
    }
    #endregion

    #region methods
    /// <summary>
    /// Renders the <see cref="GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationCircle"/> class.
    /// </summary>
    /// <param name="graphics"><see cref="System.Drawing.Graphics"/> class that provides a rendering surface</param>
    /// <param name="location">Location to render the annotation</param>
    /// <param name="printing">If <see langword="true"/> the render occurs at printing resolution, 
    /// otherwise it occurs at screen resolution</param>
    /// <param name="evaluation">Whether it is used with the evaluation version</param>   
    /// <internalonly/>
    internal override void Render(Graphics graphics, PointF location, bool printing, bool evaluation)
    {
      // Color.Empty means no fill. The ellipse is inscribed in the bounds, rounded to whole device
      // pixels.
      if (this.Color != Color.Empty)
      {
        using (SolidBrush brush = new SolidBrush(this.Color))
        {
          RectangleF rect = this.Bounds;
          rect.Offset(location);
          rect = RenderUtility.InchesToDevice(graphics, rect, printing);
          graphics.FillEllipse(brush, Rectangle.Round(rect));
        }
      }

      // The fill is drawn first so whatever base.Render draws lands on top of it.
      base.Render(graphics, location, printing, evaluation);
    }
    #endregion    
  }
}
