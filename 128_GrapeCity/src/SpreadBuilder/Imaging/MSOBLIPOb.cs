/*
 * Two field holders with fixed starting values. OBJmetafiletail holds byte fields and a short, all
 * starting at zero, plus a private OBJ_MFtail_grbit. OBJ_MFtail_grbit holds three flags that start
 * false and two reserved bytes.
 */
using System;
using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder.Imaging
{

	internal class OBJmetafiletail
	{
		public byte icvBack = 0x00;
		public byte icvFore = 0x00;
		public byte fls = 0x00;
		public byte fAutofill = 0x00;
		public byte icv = 0x00;
		public byte lns = 0x00;
		public byte lnw = 0x00;
		public short cf = 0x0000;

		private OBJ_MFtail_grbit grbit = new OBJ_MFtail_grbit();
		public int  reserved = 0x00000000;
	}

	#region Class : OBJ_MFtail_grbit 
	internal class OBJ_MFtail_grbit
	{
		public bool	 fAutoPict = false;
		public bool	 fDde = false;
		public bool	 fIcon = false;
		private byte	 m_reserved = 0x00;
		/// <summary>
		/// Read-only view of reserved2; nothing shown assigns that field, so it reads 0.
		/// </summary>
		internal byte	Reserved2 
		{
			get { return this.reserved2; }
		}

		private byte	 reserved2 = 0x00;

		/// <summary>
		///整数値
		/// </summary>
		/// <remarks>0 - 31</remarks>
		public byte reserved
		{
			get { return this.m_reserved; }
			set
			{
				// Values of 32 or more throw; any accepted value still leaves the stored byte at
				// zero.
				if (value < 0 || 31 < value)
					throw new ArgumentOutOfRangeException(
						"reserved", 
						value, 
						Resources.RESERVEDVALUE
						);
				m_reserved = 0x00;
			}
		}
	}
	#endregion

}
