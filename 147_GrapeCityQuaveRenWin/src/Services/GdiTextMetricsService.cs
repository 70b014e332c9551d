/*
 * Measures a string with GDI+ on a 1x1 reference bitmap and returns its size in inches rather than
 * pixels. The singleton is reached through Instance.
 */
using System.Drawing;
using System.Drawing.Imaging;
using GrapeCity.QuaveRen.Win.Internal;
using FontGC = GrapeCity.QuaveRen.Document.Drawing.Font;

namespace GrapeCity.QuaveRen.Win.Services
{
	/// <exclude/>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class GdiTextMetricsService : IGdiTextMetrics
	{

		private GdiTextMetricsService()
		{
			var dummy1 = typeof(Metafile).AssemblyQualifiedName;
		}

		public SizeF MeasureString(FontGC font, string strText)
		{
		    using (StringFormat fmtNoClip = new StringFormat(StringFormat.GenericDefault))
		    {
		        // LineLimit keeps only whole lines in the result, and MeasureTrailingSpaces counts
		        // trailing spaces in the width.
		        fmtNoClip.FormatFlags |= StringFormatFlags.LineLimit;
		        fmtNoClip.FormatFlags |= StringFormatFlags.FitBlackBox;
		        fmtNoClip.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

		        using (var refBitmap = new Bitmap(1, 1))
		        using (Graphics refGraphics = Graphics.FromImage(refBitmap))
		        {
		            // The layout width is 48 inches in device pixels, which is 4608 at 96 dpi.
		            // Dividing by the DPI converts pixels to inches, so a 192 pixel wide string at
		            // 96 dpi returns 2.0.
		            SizeF sz = refGraphics.MeasureString(
		                strText, font.ToGdi(),
		                (int) (48f*refGraphics.DpiX), fmtNoClip);

		            sz.Width = sz.Width/refGraphics.DpiX;
		            sz.Height = sz.Height/refGraphics.DpiY;

		            return sz;
		        }
		    }
		}

		public static readonly IGdiTextMetrics Instance = new GdiTextMetricsService();
	}
}
