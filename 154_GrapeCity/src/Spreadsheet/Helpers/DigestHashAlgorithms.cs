using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The password hash algorithms of <see cref="ProtectionAlgorithm"/> that .NET does not ship (MD2, MD4, RIPEMD-128,
    /// WHIRLPOOL), as <see cref="HashAlgorithm"/>s over BouncyCastle's digests (Protections.GetHashAlgorithm).
    /// </summary>
    internal abstract class DigestHashAlgorithm : HashAlgorithm
    {
        readonly IDigest _digest;

        protected DigestHashAlgorithm(IDigest digest)
        {
            _digest = digest;
            HashSizeValue = digest.GetDigestSize() * 8;
        }

        public override void Initialize() => _digest.Reset();

        protected override void HashCore(byte[] array, int ibStart, int cbSize) => _digest.BlockUpdate(array, ibStart, cbSize);

        protected override byte[] HashFinal()
        {
            var result = new byte[_digest.GetDigestSize()];
            _digest.DoFinal(result, 0);
            return result;
        }
    }

    internal sealed class MD2Managed : DigestHashAlgorithm
    {
        public MD2Managed() : base(new MD2Digest()) { }
    }

    internal sealed class MD4Managed : DigestHashAlgorithm
    {
        public MD4Managed() : base(new MD4Digest()) { }
    }

    internal sealed class RIPEMD128Managed : DigestHashAlgorithm
    {
        public RIPEMD128Managed() : base(new RipeMD128Digest()) { }
    }

    internal sealed class WhirlpoolManaged : DigestHashAlgorithm
    {
        public WhirlpoolManaged() : base(new WhirlpoolDigest()) { }
    }
}
