/*
 * Exposes one border colour and line style across one or more chart format owners, and repaints
 * the chart after each change. Reads merge the owners' line pens into one common pen through
 * GetCommonPen, so a read reports what the owners have in common. Writes walk every owner, create
 * any missing ShapeProperties and Pen, and then set the brush or apply the style.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
  using GrapeCity.Spreadsheet.Drawing;
  using GrapeCity.Spreadsheet.Drawing.Internals;

  internal sealed class ChartBorder: IBorder
  {
    /// <summary>
    /// A single border object can cover several owners, so every read and write spans the whole
    /// array; the array reference is stored as passed.
    /// </summary>
    public ChartBorder(IChartFormatOwner[] owners,ChartObject chartObject)
    {
      _owners=owners;
      _chartObject=chartObject;
    }

    /// <summary>
    /// The single-owner form wraps the owner in a one-element array, so the rest of the class has
    /// just one code path.
    /// </summary>
    public ChartBorder(IChartFormatOwner owner,ChartObject chartObject)
    {
      _owners=new IChartFormatOwner[] { owner };
      _chartObject=chartObject;
    }

    private IChartFormatOwner[] _owners;
    private ChartObject _chartObject;
    private void NotifyUI()
    {
      _chartObject.Repaint();
    }
    /// <summary>
    /// Returns null only when no owner with ShapeProperties has a pen. With one owner, the result
    /// is just that owner's pen.
    /// </summary>
    private Pen GetCommonPen()
    {
      Pen pen=null;
      for(var i=0;i < _owners.Length;i++)
      {
        var sp=_owners[i].ShapeProperties;
        if(sp != null)
        {
          // The first pen seen is taken as is and later pens are merged into it with GetCommon; owners
          // without properties are skipped.
          if(pen == null)
            pen=sp._lineProperties;
          else if(sp._lineProperties != null)
            pen=pen.GetCommon(sp._lineProperties);
        }
      }
      return pen;
    }
    
    public Color Color
    {
      get
      {
        // The colour comes from the common pen's brush. Color.Empty means no owner has a pen.
        var pen=GetCommonPen();
        if(pen != null)
          return Color.FromArgb(pen.Brush.GetColor().GetUintColor());
        return Color.Empty;
      }
      set
      {
        // Each owner gets its own new SolidColorBrush, built from the scheme colour resolved
        // against the chart's workbook.
        for(var i=0;i < _owners.Length;i++)
        {
          if(_owners[i].ShapeProperties == null)
            _owners[i].ShapeProperties=new ShapeProperties(false);
          var sp=_owners[i].ShapeProperties;
          if(sp == null)
            _owners[i].ShapeProperties=sp=new ShapeProperties(false);
          if(sp._lineProperties == null)
            sp._lineProperties=new Pen();
          sp._lineProperties.Brush=new SolidColorBrush(value.ToSchemeColor(_chartObject.Worksheet.Workbook,false));
        }
        NotifyUI();
      }
    }

    public BorderLineStyle LineStyle
    {
      get
      {
        var pen=GetCommonPen();
        // Unset is reported only when no owner has a pen at all.
        if(pen == null)
          return BorderLineStyle.Unset;
        // Several dash styles collapse onto one border style; for example, both LargeDash and
        // RoundDash read as MediumDashed. Any dash style not listed here reads as Thin.
        switch(pen.DashStyle)
        {
          case DashStyle.Dash: return BorderLineStyle.Dashed;
          case DashStyle.DashDot: return BorderLineStyle.DashDot;
          case DashStyle.Dot: return BorderLineStyle.Dotted;
          case DashStyle.LargeDash:
          case DashStyle.RoundDash: return BorderLineStyle.MediumDashed;
          case DashStyle.LargeDashDot:
          case DashStyle.RoundDashDot: return BorderLineStyle.MediumDashDot;
          case DashStyle.LargeDashDotDot:
          case DashStyle.RoundDashDotDot: return BorderLineStyle.DashDotDot;
          default: return BorderLineStyle.Thin;
        }
      }
      set
      {
        // A missing ShapeProperties or Pen is created for each owner before Styles.ApplyStyle
        // receives the pen by reference.
        for(var i=0;i < _owners.Length;i++)
        {
          if(_owners[i].ShapeProperties == null)
            _owners[i].ShapeProperties=new ShapeProperties(false);
          var sp=_owners[i].ShapeProperties;
          if(sp._lineProperties == null)
            sp._lineProperties=new Pen();
          var p=sp._lineProperties;
          Styles.ApplyStyle(ref p,value);
        }
        NotifyUI();
      }
    }
  }
}
