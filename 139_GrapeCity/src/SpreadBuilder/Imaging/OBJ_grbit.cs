/*
 * Option flags of an object header; EscherGlobals reads fAutoSize and fMove to choose the BIFF8
 * move value 0, 2 or 3.
 */
using System.Resources;
using GrapeCity.SpreadBuilder;

namespace GrapeCity.SpreadBuilder.Imaging
{
	/// <summary>
	/// Summary description for OBJ_grbit.
	/// </summary>
	internal class OBJ_grbit
	{
		public bool  fSel;
		public bool  fAutoSize;
		public bool  fMove;
		public bool  fLocked;
		public bool  fGrouped;
		public bool  fHidden;
		public bool  fVisible;
		public bool  fPrint;
	}
}
