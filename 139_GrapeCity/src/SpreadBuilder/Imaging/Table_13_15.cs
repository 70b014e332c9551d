//structures that are used


using System.Resources;
using GrapeCity.SpreadBuilder;
using System;

namespace GrapeCity.SpreadBuilder.Imaging
{
	using System;
	

	#region Table 14.

	/// <summary>
	/// Arrowhead settings for the two ends of a line, read by OBJ_line.hasstartAH and hasendAH;
	/// being a struct, default(AHendstyles) has every field zero or false without going through the
	/// setters.
	/// </summary>
	internal  struct AHendstyles
	{
		public bool hasstart;
		public bool hasend;
		
		private byte m_startstyle;
		public byte startstyle 
		{
			get
			{
				return m_startstyle;
			}
			// Styles take values 0 through 7 (three bits); anything larger throws
			// ArgumentOutOfRangeException and leaves the stored value unchanged.
			set
			{
				if(value > 0x07 || value <0)
					throw new System.ArgumentOutOfRangeException("startStyle",value,Resources.VALUEMUSTFIT3);
				m_startstyle = value;
			}
		}

		private byte m_endstyle;
		public byte endstyle 
		{
			get
			{
				return m_endstyle;
			}
			set
			{
				if(value > 0x07 || value <0)
					throw new System.ArgumentOutOfRangeException("endstyle",value,Resources.VALUEMUSTFIT3);
				m_endstyle = value;
			}
		}


		private byte m_startwidth;									
		public byte startwidth 
		{
			get
			{
				return m_startwidth;
			}
			// Widths and lengths take 0 through 3 (two bits); the same check guards startlength,
			// endwidth and endlength.
			set
			{
				if(value > 0x03 || value <0)
					throw new System.ArgumentOutOfRangeException("startwidth",value,Resources.VALUEMUSTFIT2);
				m_startwidth = value;
			}
		}

		private byte m_startlength;
		public byte startlength  
		{
			get
			{
				return m_startlength;
			}
			set
			{
				if(value > 0x03 || value <0)
					throw new System.ArgumentOutOfRangeException("startlength",value,Resources.VALUEMUSTFIT2);
				m_startlength = value;
			}
		}

		private byte m_endwidth;
		public byte endwidth  
		{
			get
			{
				return m_endwidth;
			}
			set
			{
				if(value > 0x03 || value <0)
					throw new System.ArgumentOutOfRangeException("endwidth",value,Resources.VALUEMUSTFIT2);
				m_endwidth = value;
			}
		}

		
		private byte m_endlength;
		public byte endlength  
		{
			get
			{
				return m_endlength;
			}
			set
			{
				if(value > 0x03 || value <0)
					throw new System.ArgumentOutOfRangeException("endlength",value,Resources.VALUEMUSTFIT2);
				m_endlength = value;
			}
		}

	}
	#endregion
	#region Table 13 - Property Table Entry (FOPTE)

	/// <summary>
	/// One property table entry: pid is limited to 14 bits, fBid and fComplex are separate flags,
	/// and op holds the 32-bit value.
	/// </summary>
	internal  struct  FOPTE
	{
		
		private ushort m_pid;
		public ushort pid 
		{
			get
			{
				return m_pid;
			}
			// The largest accepted pid is 0x3FFF (16383); 0x4000 throws.
			set
			{
				if(value > 0x3FFF || value <0)
					throw new System.ArgumentOutOfRangeException("pid",value,Resources.VALUEMUSTFIT14);
				m_pid = value;
			}
		}
		
		public bool fBid;
		public bool fComplex;
		public uint op;
		
	}
	#endregion
	#region Table 15 - Shape Drawing

	/// <summary>
	/// Record header: ver is limited to 4 bits and inst to 12 bits, which together fill 16 bits;
	/// with fbt (16 bits) and cbLength (32 bits) that gives the 8 bytes in SizeOf.
	/// </summary>
	internal struct MSOFBH
	{
		private byte m_ver;		
		public byte ver 
		{
			get
			{
				return m_ver;
			}
			set
			{
				if(value > 0xF || value <0)
					throw new System.ArgumentOutOfRangeException("ver",value,Resources.VALUEMUSTFIT4);
				m_ver = value;
			}
		}
		
		private ushort m_inst;
		public ushort inst 
		{
			get
			{
				return m_inst;
			}
			set
			{
				if(value > 0xFFF || value <0)
					throw new System.ArgumentOutOfRangeException("inst",value,Resources.VALUEMUSTFIT12);
				m_inst = value;
			}
		}
		public ushort fbt;
		public uint cbLength;
		public  const int SizeOf=8;
	}
	#endregion
}
