/*
 * Plain holder of image header fields with no logic. m_ptSize starts as Point.Empty (0,0), and the
 * other fields keep their defaults until a caller sets them.
 */
using System.Drawing;
using GrapeCity.SpreadBuilder.Imaging;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal class BlipHeader
	{
		public byte[] m_rgbUid;

		public int m_cb;

		public Rectangle m_rcBounds;

		public int m_cbSave;

		public MSOBLIPCOMPRESSION m_fCompression;

		public byte m_fFilter;

		public const int SizeOf = 50;

		public Point m_ptSize = Point.Empty;
	}
}
