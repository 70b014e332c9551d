/*
 * Encodes and draws a composite symbol component by passing a cleaned value to an InnerCCBCore
 * with L920 linkage. OnConvertCode must run first: it feeds the core and calls CodeConv.
 * OnCalculateSize and OnRender then read the core's Row count and DrawBar matrix. Encoding changes
 * are copied to the core.
 */
using System;
using System.Drawing;
using System.Text;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
  internal class InnerCCB : InnerBarCodeBase
  {
    private readonly InnerCCBCore _innerCCBBar;

    public InnerCCB(int column)
    {
      _innerCCBBar = new InnerCCBCore();
      _innerCCBBar.Column = column;
      _innerCCBBar.Encoding = Encoding;
    }

    public override Encoding Encoding
    {
      get => base.Encoding;
      set
      {
        base.Encoding = value;
        _innerCCBBar.Encoding = Encoding;
      }
    }

    public override bool HasFnc1Support => true;

    protected override string OnProcessValue(string value)
    {
      if (!string.IsNullOrEmpty(value))
        return value.Replace("\r", "").Replace('\n', '\u2000');
      return value;
    }

    protected override void OnConvertCode()
    {
      Linkage = true;
      base.OnConvertCode();
      _innerCCBBar.CCB_Value = OnProcessValue(Value);
      _innerCCBBar.LinkageStatus = GC.InnerMicroPDF417Core.Linkage.L920;
      _innerCCBBar.CodeConv();
    }

    protected override void CalculateAutoModuleSize()
    {
      throw new NotSupportedException();
    }

    protected override SizeF OnCalculateSize()
    {
      // Each symbol row is two modules tall.
      int row = _innerCCBBar.Row * 2;
      m_yModule = InnerModuleSize;
      // Example: module 3, DpiX 96, DpiY 192 gives 6; with Row 4 that is 6 × 8 = 48.
      if (DpiX != -1)
        m_yModule = m_yModule * DpiY / DpiX;
      if (m_yModule < 1)
        m_yModule = 1;

      double num = m_yModule * row;

      // Height only grows: a MinHeight below the computed value is raised to it, and a larger one
      // is kept.
      if (MinHeight == -1)
        MinHeight = num;

      if (MinHeight < num)
        MinHeight = num;

      return new SizeF(-1, (int)MinHeight);
    }

    protected override void OnRender(IDrawingDevice dc)
    {
      double barHeightSize = CalcBarRatio(InnerModuleSize * 2);

      double pointx = 0;
      double pointy = 0;

      var rc = _innerCCBBar.DrawBar();
      for (int row = 0; row < _innerCCBBar.Row; row++)
      {
        // Each row starts one module in from the left, and every matrix cell is one module wide.
        pointx = CalcBarRatio(InnerModuleSize);
        int count = _innerCCBBar.GetElementCount();

        for (int column = 0; column < count; column++)
        {
          if (rc[row, column])
            DrawBar(dc, pointx, pointy, pointx + CalcBarRatio(InnerModuleSize), pointy + barHeightSize);

          pointx += CalcBarRatio(InnerModuleSize);
        }
        // Row step uses barHeightSize directly, since it is already a scaled
        // value.
        pointy += barHeightSize;

      }
    }
  }
}
