/*
 * Bundles four formatting parts, Fill, Line, Effect and Text, each stored through its own holder
 * object, which is created only when the property is first written. While a holder is missing, its
 * getter returns null without allocating. Otherwise the getter returns whatever the holder's
 * Anchor, Shape, Picture or Chart property gives back.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class ShapeFormat
  {
    /// <summary>
    /// The four holders are separate, so setting Fill does not make Line, Effect or Text non-null.
    /// </summary>
    private DrawingAnchorHolder fillHolder;
    private DrawingShapeHolder lineHolder;
    private DrawingPictureHolder effectHolder;
    private DrawingChartHolder textHolder;

    public FillFormat2 Fill
    {
      get
      {
        DrawingAnchorHolder holder = this.fillHolder;
        return holder != null ? holder.Anchor : (FillFormat2) null;
      }
      set
      {
        // The holder is created on the first write, including a null one.
        if (this.fillHolder == null)
          this.fillHolder = new DrawingAnchorHolder();
        this.fillHolder.Anchor = value;
      }
    }

    public LineFormat Line
    {
      get
      {
        DrawingShapeHolder holder = this.lineHolder;
        return holder != null ? holder.Shape : (LineFormat) null;
      }
      set
      {
        if (this.lineHolder == null)
          this.lineHolder = new DrawingShapeHolder();
        this.lineHolder.Shape = value;
      }
    }

    public EffectFormat Effect
    {
      get
      {
        DrawingPictureHolder holder = this.effectHolder;
        return holder != null ? holder.Picture : (EffectFormat) null;
      }
      set
      {
        if (this.effectHolder == null)
          this.effectHolder = new DrawingPictureHolder();
        this.effectHolder.Picture = value;
      }
    }

    public TextFormat2 Text
    {
      get
      {
        DrawingChartHolder holder = this.textHolder;
        return holder != null ? holder.Chart : (TextFormat2) null;
      }
      set
      {
        if (this.textHolder == null)
          this.textHolder = new DrawingChartHolder();
        this.textHolder.Chart = value;
      }
    }
  }
}
