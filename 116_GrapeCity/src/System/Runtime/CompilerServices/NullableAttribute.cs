#if NETSTANDARD2_0 || NET45 || NET461 || NET462 || NET47 || NET472 || NETCOREAPP2_0
namespace System.Runtime.CompilerServices
{
    internal sealed partial class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte flag)
        {
            NullableFlags = new byte[] { flag };
        }
    }
}
#endif
