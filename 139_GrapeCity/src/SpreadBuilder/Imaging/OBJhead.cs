/*
 * Common header of a drawing object: type (OT), id, option flags in grbit, and anchor cells
 * colL/rwT to colR/rwB with their offsets.
 */
using System.Resources;
using GrapeCity.SpreadBuilder;

namespace GrapeCity.SpreadBuilder.Imaging
{
	/// <summary>
	/// Summary description for OBJhead.
	/// </summary>
	internal class OBJhead
	{
		public OBJhead()
		{
		}
		
		public OBJ_grbit grbit = new OBJ_grbit();
		public uint cObj;
		public ushort OT;
		public ushort id;
		public int colL;
		public short dxL;
		public int rwT;
		public short dyT;
		public int colR;
		public short dxR;
		public int rwB;
		public short dyB;
		public ushort cbMacro;
	}
}
