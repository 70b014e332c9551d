/*
 * Flag fields for a picture object's tail; the reserved setter throws ArgumentOutOfRangeException
 * for values above 31.
 */
using System.Resources;
using GrapeCity.SpreadBuilder;
using System;

namespace GrapeCity.SpreadBuilder.Imaging
{
	using System;
	/// <summary>
	/// Summary description for OBJ_MFtail_grbit.
	/// </summary>
	internal class OBJ_MFtail_grbit
	{
		public bool  fAutoPict;
		public bool  fDde;
		public bool  fIcon;
		private byte  m_reserved;
		internal byte Reserved2
		{
			get
			{
				return reserved2;
			}
		}
		byte reserved2 = 0;
		
		public byte reserved 
		{
			get
			{
				return m_reserved;
			}
			set
			{
				// The accepted range is 0 through 31, the range of five bits.
				if( value>31 || value<0 )
					throw new ArgumentOutOfRangeException("reserved",value,Resources.RESERVEDVALUE);
				m_reserved=0;
			}
		}
	}
}
