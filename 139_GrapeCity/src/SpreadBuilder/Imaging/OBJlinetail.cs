/*
 * Tail bytes of a line object; EscherGlobals derives the horizontal and vertical flip flags from
 * iqu.
 */
using System.Resources;
using GrapeCity.SpreadBuilder;

namespace GrapeCity.SpreadBuilder.Imaging
{
	/// <summary>
	/// Summary description for OBJlinetail.
	/// </summary>
	internal class OBJlinetail
	{
		public OBJlinetail()
		{
		}
		public byte icv;
		public byte lns;
		public byte lnw;
		public byte fAuto;
		public ushort es;
		public byte iqu;

	}
}
