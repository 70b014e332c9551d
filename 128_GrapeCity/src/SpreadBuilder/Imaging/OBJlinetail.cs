/*
 * Plain field holder; all six fields start at zero.
 */
namespace GrapeCity.SpreadBuilder.Imaging
{	
	internal class OBJlinetail
	{
		public byte icv = 0x00;
		public byte lns = 0x00;
		public byte lnw = 0x00;
		public byte fAuto = 0x00;
		public ushort es = 0x0000;
		public byte iqu = 0x00;
	}
}
