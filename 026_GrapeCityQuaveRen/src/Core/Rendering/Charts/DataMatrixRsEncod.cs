using ZXing.Common.ReedSolomon;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// The Reed-Solomon error correction of a Data Matrix (ECC 200) block, over GF(256) with the
	/// polynomial 0x12D (ZXing.Net's encoder).
	/// </summary>
	internal static class DataMatrixRsEncod
	{
		/// <summary>The <paramref name="eccLength"/> error correction codewords of count data codewords from offset.</summary>
		public static byte[] Encode(byte[] data, int offset, int count, int eccLength)
		{
			var words = new int[count + eccLength];
			for (int i = 0; i < count; i++)
				words[i] = data[offset + i];
			new ReedSolomonEncoder(GenericGF.DATA_MATRIX_FIELD_256).encode(words, eccLength);
			var ecc = new byte[eccLength];
			for (int i = 0; i < eccLength; i++)
				ecc[i] = (byte)words[count + i];
			return ecc;
		}
	}
}
