namespace GrapeCity.Documents.DataMatrix
{
  /// <summary>
  /// The Data Matrix (ECC 200) error codewords of a block: Reed-Solomon over GF(256) with the
  /// field polynomial 301 and generator roots a^1 .. a^n, computed by <see cref="ReedSolomonEncoder2"/>.
  /// </summary>
  internal static class ReedSolomonEncoder
  {
    /// <summary>
    /// The errorLength error codewords of the count data codewords from offset, highest-order first.
    /// </summary>
    public static byte[] a(byte[] data, int offset, int count, int errorLength)
    {
      var encoder = new ReedSolomonEncoder2();
      encoder.InitGaloisField(301);
      encoder.BuildGenerator(errorLength, 1);
      var values = new int[count];
      for (int i = 0; i < count; i++)
        values[i] = data[offset + i];
      encoder.Encode(count, values);
      var result = new byte[errorLength];
      for (int i = 0; i < errorLength; i++)
        result[i] = (byte)encoder.GetRemainderAt(errorLength - 1 - i);
      return result;
    }
  }
}
