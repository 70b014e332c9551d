/*
 * Encodes Value into a ZXing Aztec bit matrix, then sizes and draws that matrix as a square grid
 * of modules. OnConvertCode must run first, because it sets the matrix that
 * CalculateAutoModuleSize, OnCalculateSize and OnRender all read through Dimension. The horizontal
 * module size is InnerModuleSize, and the vertical one, m_yModule, is derived from it in
 * OnCalculateSize and reused by OnRender.
 */
using ZXing;
using ZXing.Common;
using ZXing.Aztec;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using System.Drawing;

namespace GrapeCity.QuaveRen.BarCodes.GC.BarCodes
{
	internal class InnerAztec : InnerBarCodeBase
	{
		/// <summary>
		/// Passed as the ERROR_CORRECTION hint to the ZXing Aztec writer.
		/// </summary>
		public int? ErrorCorrection = 25;
		/// <summary>
		/// Passed as the AZTEC_LAYERS hint to the writer.
		/// </summary>
		public int? Layers = 0;
    private BitMatrix matrix;
		private const double MinModuleSize = 250;

    /// <summary>
    /// Raises the module size to at least MinModuleSize and applies any DPI conversion. When a clip
    /// width is set, it then grows the size so the grid fills it; for example, a width of 6000 and
    /// a dimension of 15 give at least 400.
    /// </summary>
    protected override void CalculateAutoModuleSize()
    {
        double dim = this.matrix.Dimension;
        this.InnerModuleSize = System.Math.Max(this.InnerModuleSize, MinModuleSize);

        if (this.DpiX != -1)
            this.ConvertModuleSize();

        if (this.ClipSize.Width > 0)
            this.InnerModuleSize = System.Math.Max(this.ClipSize.Width/dim, this.InnerModuleSize);
    }

    protected override System.Drawing.SizeF OnCalculateSize()
    {
        double dim = this.matrix.Dimension;

        // Scales the vertical module by DpiY/DpiX so modules stay square on devices whose DPI
        // differs by axis, and never lets it fall below 1.
        m_yModule = this.InnerModuleSize;
        if (DpiX != -1) 
        {
					m_yModule = m_yModule * DpiY / DpiX;
        }
        if (m_yModule < 1) 
        {
            m_yModule = 1;
        }
        m_DataWidth = System.Math.Round(dim * InnerModuleSize);
        return new SizeF((float)m_DataWidth, (float)System.Math.Round(dim * m_yModule));
    }
    protected override void OnConvertCode()
    {
        base.OnConvertCode();
        // The character set hint takes the name of the component's Encoding, so non-ASCII text is
        // encoded in that charset.
        this.matrix = new global::ZXing.Aztec.AztecWriter().encode(this.Value,
        new Dictionary<EncodeHintType, object>()
        {
            { EncodeHintType.AZTEC_LAYERS, Layers },
            { EncodeHintType.ERROR_CORRECTION, ErrorCorrection },
            { EncodeHintType.CHARACTER_SET, this.Encoding.BodyName }
        });
    }

		protected override void OnRender(IDrawingDevice dc)
		{
            int dimension = this.matrix.Dimension;
            double y = 0;
            for (int i = 0; i < dimension; i++)
            {
                double x = 0;
                for (int j = 0; j < dimension; j++)
                {
                    // The matrix is indexed as column j, row i, so x moves with j and y moves with
                    // i.
                    if (this.matrix[j, i])
                    {
                        int barCodeX = (int)x;
                        int barCodeY = (int)y;
                        int barcodeX2 = (int)(x + InnerModuleSize);
                        int barcodeY2 = (int)(y + m_yModule);
                        // Casting each edge to int can leave the last cell short of the total
                        // size. Cells in the last column or row therefore extend to the rounded
                        // full width or height that OnCalculateSize reported.
                        if (j == dimension - 1)
                        {
                            barcodeX2 = (int)System.Math.Round(dimension * InnerModuleSize);
                        }
                        if (i == dimension - 1)
                        {
                            barcodeY2 = (int)System.Math.Round(dimension * m_yModule);
                        }
                        this.DrawBar(dc, barCodeX, barCodeY, barcodeX2, barcodeY2);
                    }
                    x += InnerModuleSize;
                }
                y += m_yModule;
            }
		}
	}
}
