/*
 * Implements IChartFormat for a chart element by handing out format objects bound to the element's
 * owner. Fill, line and text frame work through a new ChartElementShapeWrapper over the owner, so
 * edits flow back through its update hooks. Glow, shadow, soft edge and picture formats work
 * directly on the owner's ShapeProperties. Each property access builds a new object.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing.Internals;

namespace GrapeCity.Spreadsheet.Charts
{
  using Drawing;
  using GrapeCity.Spreadsheet.Drawing;

  internal class ChartFormatImpl: IChartFormat
  {
    public ChartFormatImpl(IChartFormatOwner owner,ChartObject chartObject)
    {
      _owner=owner;
      _chartObject=chartObject;
    }
    private protected IChartFormatOwner _owner;
    private protected ChartObject _chartObject;
    /// <summary>
    /// Adjustments and ThreeD wrap only the ShapeProperties, without an owner, so the wrapper has
    /// no owner to sync back to.
    /// </summary>
    public IArray<double> Adjustments => ((IShapeBase)new ChartElementShapeWrapper(_owner.ShapeProperties,_chartObject)).Adjustments;
    public AutoShapeType AutoShapeType
    {
      get=>_owner.ShapeProperties._autoShapeType;
      set
      {
        // The change is ignored when the owner does not allow its shape type to change.
        if(_owner.CanChangeShapeType)
        {
          _owner.ChangeShapeType(value);
          NotifyUI();
        }
      }
    }

    public IFillFormat Fill
    {
      get=>new FillFormatImpl(new ChartElementShapeWrapper(_owner,_chartObject),_chartObject);
    }

    public IGlowFormat Glow => new GlowFormatImpl(_owner.ShapeProperties,_chartObject);

    public ILineFormat Line
    {
      get=>new LineFormatImpl(new ChartElementShapeWrapper(_owner,_chartObject),_chartObject);
    }

    public IPictureFormat PictureFormat
    {
      get
      {
        var sp=_owner.ShapeProperties;
        // Returns null unless the fill is an ImageBrush.
        if(sp == null || !(sp._fill is ImageBrush))
          return null;
        return new PictureFormatImpl(sp,_chartObject);
      }
    }

    public IShadowFormat Shadow => new ShadowFormatImpl(_owner.ShapeProperties,_chartObject);
    public ISoftEdgeFormat SoftEdge => new SoftEdgeFormatImpl(_owner.ShapeProperties,_chartObject);

    public virtual ITextFrame TextFrame => new TextFrameImpl(new ChartElementShapeWrapper(_owner,_chartObject),_chartObject);
    public IThreeDFormat ThreeD=>new ChartElementShapeWrapper(_owner.ShapeProperties,_chartObject);
    private void NotifyUI()
    {
      _chartObject.Repaint();
    }
  }
}
