/*
 * Tail fields of a picture object: colors, fill and line bytes plus cf and reserved; OBJImage's
 * constructor sets their default values.
 */
using System.Resources;
using GrapeCity.SpreadBuilder;

namespace GrapeCity.SpreadBuilder.Imaging
{
	/// <summary>
	/// Summary description for OBJmetafiletail.
	/// </summary>
	internal class OBJmetafiletail
	{
		public OBJmetafiletail()
		{
		}
		private OBJ_MFtail_grbit grbit = new OBJ_MFtail_grbit();
		public byte			icvBack;
		public byte			icvFore;
		public byte			fls;
		public byte			fAutofill;
		public byte			icv;
		public byte			lns;
		public byte			lnw;
		public short			cf;
		public int	reserved;
	}
}
