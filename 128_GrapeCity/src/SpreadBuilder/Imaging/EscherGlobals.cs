/*
 * Holds two record-length constants and static helpers that map image orientation codes and object
 * header flags to the numeric codes written out.
 */
using System.Drawing.Imaging;

using DataDynamics.ZLib;

using GrapeCity.QuaveRen.Export.Excel.AR;
using GrapeCity.SpreadBuilder.Style;

namespace GrapeCity.SpreadBuilder.Imaging
{
	internal class EscherGlobals
	{
		#region Public Constructor
		public EscherGlobals()
		{

		}
		#endregion

		#region Public Constants
		public static readonly int LMSODRAWINGMH = 138;
		public static readonly int LMSODRAWING = 58;
		#endregion

		#region Static Functions
		/// <summary>
		/// Only iqu values 1 and 2 give false; 0 and any value of 3 or more give true.
		/// </summary>
		public static bool map_iqu_to_fFlipH(byte iqu)
		{
			switch (iqu)
			{
				case (byte)2:
					return false;
				case (byte)1:
					return false;/*no flip*/
				default:
					return true;
			}
		}
		/// <summary>
		/// True only for iqu 0 or 1.
		/// </summary>
		public static bool map_iqu_to_fFlipV(byte iqu)
		{
			if (iqu > 1)
				return false;
			return true;
		}
		#endregion


		//still we should calculate the correct value,
		//excel doesn't check automatically when open a file
		public static ushort transform_fmove_tobiff8(OBJImage pmeta)
		{
			// The checks run in order, so fAutoSize outranks fMove: both set gives 0, only fMove
			// gives 2, neither gives 3.
			if (pmeta.head.grbit.fAutoSize)
				return 0;
			if (pmeta.head.grbit.fMove)
				return 2;
			return 3;

		}

		/// <summary>
		/// Same mapping as the OBJImage overload, applied to a line object's header flags.
		/// </summary>
		public static ushort transform_fmove_tobiff8(OBJ_line pline)
		{
			if (pline.head.grbit.fAutoSize)
				return 0;
			if (pline.head.grbit.fMove)
				return 2;
			return 3;
		}
	}

}
