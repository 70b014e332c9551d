/*
 * Value type with four header fields. ver and inst are range-checked: ver above 15 or inst above
 * 4095 throws ArgumentOutOfRangeException. fbt and cbLength accept any value.
 */
using System;
using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder.Imaging
{
	#region Struct : MSOFBH
	internal struct MSOFBH
	{
		private byte	m_ver;
		private ushort		m_inst;
		public ushort	fbt;
		public uint	cbLength;

		/// <summary>
		/// A fixed constant, not derived from the field sizes.
		/// </summary>
		public static readonly int SizeOf = 8;

		public byte ver
		{
			get { return this.m_ver; }
			set
			{
				if (value < 0 || 15 < value )
					throw new ArgumentOutOfRangeException(
						"ver", value, Resources.VALUEMUSTFIT4);
				this.m_ver = value;
			}
		}
		public ushort inst
		{
			get { return this.m_inst; }
			set
			{
				if ( value < 0 || 4095 < value )
					throw new ArgumentOutOfRangeException(
						"inst", value, Resources.VALUEMUSTFIT12);
				this.m_inst = value;
			}
		}
	}
	#endregion
}
