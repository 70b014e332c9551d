/*
 * Value type with flag fields, a value field and a range-checked pid. Setting pid above 16383
 * throws ArgumentOutOfRangeException; a default instance has pid 0.
 */
using System;
using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder.Imaging
{
	#region Struct : FOPTE
	internal struct FOPTE
	{
		private ushort m_pid;
		public bool fBid;
		public bool fComplex;
		public uint op;

		public ushort pid 
		{
			get { return this.m_pid; }
			set
			{
				if ( value < 0 || 16383 < value )
					throw new ArgumentOutOfRangeException(
						"pid", value, Resources.VALUEMUSTFIT14);
				this.m_pid = value;
			}
		}
	}
	#endregion
}
