namespace GrapeCity.Documents.OpenType
{
    /// <summary>An RSA public key as big-endian bytes, for <see cref="RsaPublicEngine.LoadKey"/>.</summary>
    internal class RsaKeyParameters
    {
        public byte[] Exponent;
        public byte[] Modulus;
    }
}
