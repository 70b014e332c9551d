/*
 * Keeps one InnerCCBCore in step with this bar code's column count and Encoding, and gives it the
 * converted Data with L920 linkage. Each row of the core's cell matrix is then sized and drawn two
 * modules tall.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
  internal class InnerCCB : InnerBarCodeBase
  {
    private readonly InnerCCBCore _innerCCBBar;

    public InnerCCB(int column)
    {
      _innerCCBBar = new InnerCCBCore
      {
        Column = column,
        Encoding = Encoding
      };
    }

    public override System.Text.Encoding Encoding
    {
      get { return base.Encoding; }
      set
      {
        base.Encoding = value;
        _innerCCBBar.Encoding = base.Encoding;
      }
    }

    public override bool HasFnc1Support
    {
      get
      {
        return true;
      }
    }

    protected override string OnProcessValue(string value)
    {
      // Carriage returns are dropped and each line feed becomes '\x2000', the FNC1 marker that
      // CCB_Value accepts. Null or empty input is returned unchanged.
      if (!string.IsNullOrEmpty(value))
        return value.Replace("\r", "").Replace('\n', '\x2000');
      return value;
    }

    protected override void OnConvertCode()
    {
      // Data is only read after the base conversion has run, and the core needs its value and
      // linkage set before CodeConv.
      Linkage = true;
      base.OnConvertCode();
      _innerCCBBar.CCB_Value = Data;
      _innerCCBBar.LinkageStatus = InnerMicroPDF417Core.Linkage.L920;
      _innerCCBBar.CodeConv();
    }

    protected override void CalculateAutoModuleSize()
    {
      throw new System.NotSupportedException();
    }

    protected override SizeF OnCalculateSize()
    {
      int nRow = _innerCCBBar.Row * 2;

      // Module height is scaled by DpiY/DpiX and kept at least 1. For example, module 2 at DpiX 96
      // and DpiY 192 gives 4, so 11 rows give 4 × 22 = 88. MinHeight only ever grows.
      m_yModule = InnerModuleSize;
      if (DpiX != -1)
      {
        m_yModule = (m_yModule * DpiY) / DpiX;
      }

      if (m_yModule < 1)
        m_yModule = 1;

      double height = m_yModule * nRow;

      if (MinHeight == -1)
        MinHeight = height;

      if (MinHeight < height)
        MinHeight = height;

      return new SizeF((float)-1, (int)MinHeight);
    }

    protected override void OnRender(IDrawingDevice dc)
    {
      double dHeight = CalcBarRatio(InnerModuleSize * 2);
      int nRow = _innerCCBBar.Row;
      double hStart = 0;
      double vRatio = 0;
      bool[,] arrCCB = _innerCCBBar.DrawBar();
      for (int y = 0; y < nRow; y++)
      {
        // Each row starts one module in from the left edge.
        double hRatio = hStart + CalcBarRatio(InnerModuleSize);
        double stop = _innerCCBBar.GetElementCount();
        for (int x = 0; x < stop; x++)
        {
          if (arrCCB[y, x])
          {
            double start = hRatio;
            DrawBar(dc, start, vRatio, start + CalcBarRatio(InnerModuleSize), vRatio + dHeight);
          }
          hRatio += CalcBarRatio(InnerModuleSize);
        }
        vRatio += dHeight;
      }
    }
  }
}
