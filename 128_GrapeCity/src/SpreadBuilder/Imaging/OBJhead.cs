/*
 * Field holders with zero starting values. OBJhead holds a count, two identifiers, column and row
 * positions each paired with an offset, a macro length and a flags object. OBJ_grbit holds eight
 * flags, all false by default.
 */
namespace GrapeCity.SpreadBuilder.Imaging
{
	internal class OBJhead
	{
		public	uint  cObj		=	0x00000000;
		public	ushort	OT		=	0x0000;
		public	ushort	id		=	0x0000;
		public	int		colL	=	0x00000000;
		public	short	dxL		=	0x0000;
		public	int		rwT		=	0x00000000;
		public	short	dyT		=	0x0000;
		public	int		colR	=	0x00000000;
		public	short	dxR		=	0x0000;
		public	int		rwB		=	0x00000000;
		public	short	dyB		=	0x0000;

		public	ushort  cbMacro =	0x0000;
		public	OBJ_grbit grbit	=	new OBJ_grbit();
	}


	#region Class : OBJ_grbit
	internal class OBJ_grbit
	{
		public bool fSel;
		public bool fAutoSize;
		public bool fMove;
		public bool fLocked;
		public bool fGrouped;
		public bool fHidden;
		public bool fVisible;
		public bool fPrint;
	}
	#endregion
}
