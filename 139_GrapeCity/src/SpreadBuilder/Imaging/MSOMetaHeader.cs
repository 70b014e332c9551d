/*
 * Fields of a blip's metafile header: id bytes, sizes, bounds, compression and filter; SizeOf
 * gives the header's length as 50 bytes.
 */
using System.Drawing;
using System.Resources;
using GrapeCity.SpreadBuilder;

namespace GrapeCity.SpreadBuilder.Imaging
{
	using System.Drawing;

 
	/// <summary>
	/// Metafile header
	/// </summary>
	internal class MSOMetaHeader
	{
		public byte[] m_rgbUid;
		public  int		m_cb;
		public Rectangle m_rcBounds;
		public Point	m_ptSize=Point.Empty;
		public  int		m_cbSave;
		public  MSOBLIPCOMPRESSION	m_fCompression;
		public  byte		m_fFilter;
		public  const int	SizeOf=50;
	}
}
