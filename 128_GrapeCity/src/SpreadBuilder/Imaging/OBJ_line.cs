/*
 * Holds the header, tail, color, weight, style and arrowhead settings of one line drawing object,
 * plus its option bytes and a separately stored size.
 */
using System;

using GrapeCity.QuaveRen.Export.Excel.AR;
using GrapeCity.SpreadBuilder.Style;

namespace GrapeCity.SpreadBuilder.Imaging
{
	internal class OBJ_line
	{
		public OBJhead head = new OBJhead();
		public OBJlinetail tail = new OBJlinetail();
		public COLORREF biff8linecolor;

		public int biff8lineweight;
		public int biff8linestyle;

		public ushort colorIndex;

		public AHendstyles ah;

		internal OBJ_line() { }

		private byte[] m_pmsofbtOPT;
		private int m_lmsofbtOPT;
		public byte[] MsofbtOPT
		{
			// Throws until option bytes are assigned, whereas OBJImage returns null in that case.
			get
			{
				if (m_pmsofbtOPT == null)
				{
					throw new System.ApplicationException(Resources.MSOFBTOPT);
				}
				return m_pmsofbtOPT;
			}
			set { m_pmsofbtOPT = value; }
		}
		/// <summary>
		/// Stored apart from the array; this class does not keep it in step with MsofbtOPT's
		/// length.
		/// </summary>
		public int MsofbtOPTSize
		{
			get { return m_lmsofbtOPT; }
			set { m_lmsofbtOPT = value; }
		}

		public bool hasstartAH()
		{
			return ah.hasstart;
		}
		public bool hasendAH()
		{
			return ah.hasend;
		}
	}
}
