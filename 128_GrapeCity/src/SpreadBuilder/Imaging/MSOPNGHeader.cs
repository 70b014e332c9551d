/*
 * Public fields only; SizeOf is a fixed constant.
 */
namespace GrapeCity.SpreadBuilder.Imaging
{
	#region Struct : MSOPNGHeader
	internal struct MSOPNGHeader
	{
		public byte[]		m_rgbUid;
		public byte		m_bTag;

		public static readonly int SizeOf = 17;
	}
	#endregion
}
