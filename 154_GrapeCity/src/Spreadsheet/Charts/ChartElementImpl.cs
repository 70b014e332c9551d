/*
 * Base class for chart elements whose position and size are read and set in chart pixels but
 * stored as a ManualLayout of fractions of the chart size. GetCustomBounds takes each layout
 * fraction that is set and falls back to the element's computed rectangle from GetElementRect for
 * the rest. The Left, Top, Width and Height setters route through SetLayout, which builds or
 * updates the layout, clamps it to the chart, stores it and repaints. Subclasses supply the
 * rectangle, the layout storage and whether resizing and moving are allowed.
 */
using System;
using System.Linq;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    internal abstract class ChartElementImpl
    {
    protected ChartElementImpl( ChartObject chartObject){_chartObject=chartObject;}
    /// <summary>
    /// Subclasses may override this to choose the target written into layouts that SetLayout
    /// creates.
    /// </summary>
    private protected virtual LayoutTarget LayoutTarget{get=>(LayoutTarget)(-1);}
    /// <summary>
    /// GetElementRect is called at most once, and only when there is no layout or some layout field
    /// is NaN. Example: in a 400×300 chart, _x=0.25 gives x=100. With _w=0.5, Factor mode gives
    /// r=200+100=300, while Edge mode gives r=200.
    /// </summary>
    private protected GrapeCity.Drawing.Rectangle GetCustomBounds()
    {
      var rect=GrapeCity.Drawing.Rectangle.Invalid;
      var ml=this.Layout;
      double x,y,r,b;
      if(ml != null && !double.IsNaN(ml._x))x=ml._x*_chartObject.Size.Width;
      else
      {
        if(rect.IsInvalid)
          rect=GetElementRect();
        x=rect.Left;
      }
      if(ml != null && !double.IsNaN(ml._y))y=ml._y*_chartObject.Size.Height;
      else
      {
        if(rect.IsInvalid)
          rect=GetElementRect();
        y=rect.Top;
      }
      if(ml != null && !double.IsNaN(ml._h))
      {
        // In Edge mode the height fraction locates the bottom edge itself; in Factor mode it is a
        // size measured from y, so y is added.
        b=ml._h*_chartObject.Size.Height;
        if(ml._hMode == LayoutMode.Factor)
          b+=y;
      }
      else
      {
        if(rect.IsInvalid)
          rect=GetElementRect();
        b=rect.Bottom;
      }
      if(ml != null && !double.IsNaN(ml._w))
      {
        r=ml._w*_chartObject.Size.Width;
        if(ml._wMode == LayoutMode.Factor)
          r+=x;
      }
      else
      {
        if(rect.IsInvalid)
          rect=GetElementRect();
        r=rect.Right;
      }
      return new GrapeCity.Drawing.Rectangle(x,y,r,b);
    }
    private protected abstract GrapeCity.Drawing.Rectangle GetElementRect();
    /// <summary>
    /// The size is taken from the same bounds as the edge properties. The method is virtual, so
    /// subclasses can override it.
    /// </summary>
    private protected virtual GrapeCity.Drawing.Size GetCustomSize(){return GetCustomBounds().Size;}
    private protected abstract bool IsSupportResize{get;}
    private protected virtual bool IsSupportMove{get=>true;}
    private protected abstract ManualLayout Layout{get;set;}
    /// <summary>
    /// The Height and Width setters do nothing when IsSupportResize is false. The Left and Top
    /// setters do nothing when IsSupportMove is false.
    /// </summary>
    public double Height
    {
      get=>GetCustomBounds().Height;
      set
      {
        if(IsSupportResize)
          SetLayout(null,null,null,value);
      }
    }
    public double Width
    {
      get=>GetCustomBounds().Width;
      set
      {
        if(IsSupportResize)
          SetLayout(null,null,value,null);
      }
    }
    public double Left
    {
      get=>GetCustomBounds().Left;
      set
      {
        if(IsSupportMove)
          SetLayout(null,value,null,null);
      }
    }
    public double Top
    {
      get=>GetCustomBounds().Top;
      set
      {
        if(IsSupportMove)
          SetLayout(value,null,null,null);
      }
    }
    /// <summary>
    /// All arguments are in chart pixels. Note the argument order: top, left, width, height.
    /// </summary>
    private protected void SetLayout(double? top,double? left,double? width,double? height)
    {
      ManualLayout newLayout=this.Layout;
      var bounds=GrapeCity.Drawing.Rectangle.Invalid;
      // With no layout yet, a new one is seeded from the current bounds. So setting only Top keeps
      // the existing x, and setting only Width keeps the existing height. Invalid bounds abort
      // without any change.
      if(newLayout == null)
      {
        bounds=GetCustomBounds();
        if(bounds.IsInvalid)
          return;
        var chartSize=_chartObject.Size;
        newLayout = new ManualLayout();
        newLayout.LayoutTarget=this.LayoutTarget;
        if(top.HasValue || left.HasValue)
        {
          newLayout._xMode = LayoutMode.Edge;
          newLayout._yMode = LayoutMode.Edge;
          newLayout._x = bounds.X / chartSize.Width;
          newLayout._y = bounds.Y / chartSize.Height;
        }
        if(this.IsSupportResize)
        {
          if(width.HasValue || height.HasValue)
          {
            newLayout._wMode = LayoutMode.Factor;
            newLayout._hMode = LayoutMode.Factor;
            newLayout._w = bounds.Width / chartSize.Width;
            newLayout._h = bounds.Height / chartSize.Height;
          }
        }
      }
      if(top.HasValue)
      {
        var chartSize=_chartObject.Size.Height;
        newLayout._yMode=LayoutMode.Edge;
        if(bounds.IsInvalid)
          bounds=GetCustomBounds();
        if(bounds.IsInvalid)
          return;
        // Top is clamped to the range 0 to (chart height minus element height) before it becomes a
        // fraction. Example: chart height 300, element height 100 and top 250 store 200/300.
        newLayout._y=Math.Min(Math.Max(top.Value,0d),chartSize - bounds.Height) / chartSize;
      }
      if(left.HasValue)
      {
        var chartSize=_chartObject.Size.Width;
        newLayout._xMode=LayoutMode.Edge;
        if(bounds.IsInvalid)
          bounds=GetCustomBounds();
        if(bounds.IsInvalid)
          return;
        newLayout._x=Math.Min(Math.Max(left.Value,0d),chartSize - bounds.Width) / chartSize;
      }
      if(width.HasValue)
      {
        var value = width.Value / _chartObject.Size.Width;
        newLayout._wMode=LayoutMode.Factor;
        // Width is capped so the right edge stays inside the chart. With _x=0.25, a requested
        // fraction of 0.9 becomes 0.75; an unset x counts as 0.
        newLayout._w=Math.Min(value,1d - (double.IsNaN(newLayout._x) ? 0 : newLayout._x));
      }
      if(height.HasValue)
      {
        var value = height.Value / _chartObject.Size.Height;
        newLayout._hMode=LayoutMode.Factor;
        newLayout._h=Math.Min(value,1d - (double.IsNaN(newLayout._y) ? 0 : newLayout._y));
      }
      // The layout is assigned back through the property so the subclass stores it, and then the
      // chart repaints.
      this.Layout=newLayout;
      NotifyUI();
    }
    internal void NotifyUI()
    {
      _chartObject.Repaint();
    }
    private protected ChartObject _chartObject;
    /// <summary>
    /// With a parent format, the parent's automatic format is composited with the parent's own
    /// ShapeProperties; if there is no automatic format, the raw properties are returned. Without a
    /// parent, the chart supplies the properties for autoElementFormat.
    /// </summary>
    internal static ShapeProperties GetAutoFormat(Theme theme,ChartObject chartObject,IChartFormatOwner parentFmt,ChartElement autoElementFormat,Chart chart=null)
    {
      if(parentFmt != null)
      {
        var sp=parentFmt.ShapeProperties;
        var autoFmt=parentFmt.GetAutoFormat(theme,chartObject);
        return autoFmt?.Composite(sp,false) ?? sp;
      }
      return chartObject.GetChartElementSpPr(autoElementFormat,chart,null);
    }
    }
}
