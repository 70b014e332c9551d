/*
 * Class of public fields with no logic. Only m_ptSize has an explicit starting value, Point.Empty,
 * and SizeOf is a fixed constant.
 */
using System.Drawing;
using System.Drawing.Imaging;

using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder.Imaging
{
	#region Class : MSOMetaHeader
	internal class MSOMetaHeader
	{
		public byte[]	m_rgbUid;
		public int	m_cb;
		public Rectangle m_rcBounds;
		public Point m_ptSize = Point.Empty;
		public int m_cbSave;
		public MSOBLIPCOMPRESSION m_fCompression;
		public byte	m_fFilter;
		public static readonly int SizeOf = 50;
	}
	#endregion

}
