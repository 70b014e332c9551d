/*
 * Line-shape object data: header, line tail, BIFF8 line attributes and arrowhead settings in ah.
 */
using System.Resources;
using GrapeCity.SpreadBuilder;
using System;

namespace GrapeCity.SpreadBuilder.Imaging
{
	/// <summary>
	/// Summary description for OBJ_line.
	/// </summary>
	internal class OBJ_line
	{
		internal OBJ_line()
		{
			
		}
		private  byte[]	m_pmsofbtOPT;
		private	int		m_lmsofbtOPT;
		
		public  byte[] MsofbtOPT
		{
			// Reading before a value is assigned throws ApplicationException, so callers must set
			// MsofbtOPT first.
			get
			{
				if (m_pmsofbtOPT == null)
					throw new ApplicationException(Resources.MSOFBTOPT);
				return m_pmsofbtOPT;
			}
			set
			{
				m_pmsofbtOPT = value;
			}
		}

		/// <summary>
		/// Stored separately and not derived from the MsofbtOPT array, so the caller must keep the
		/// two in step.
		/// </summary>
		public  int MsofbtOPTSize
		{
			get
			{
				return m_lmsofbtOPT;
			}
			set
			{
				m_lmsofbtOPT = value;
			}
		}
	
		public OBJhead head = new OBJhead();
		public OBJlinetail tail = new OBJlinetail();
		// additional parameters
		public GrapeCity.SpreadBuilder.Style.COLORREF biff8linecolor;
		public int biff8lineweight;
		public int biff8linestyle;
		public ushort colorIndex;
		public AHendstyles ah;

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
