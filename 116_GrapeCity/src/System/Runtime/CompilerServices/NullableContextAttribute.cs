#if NETSTANDARD2_0 || NET45 || NET461 || NET462 || NET47 || NET472 || NETCOREAPP2_0
namespace System.Runtime.CompilerServices
{
    using Microsoft.CodeAnalysis;
    using static System.AttributeTargets;

    [AttributeUsage(Class | Struct | Delegate | Method | Interface, AllowMultiple = false, Inherited = false)]
    [Embedded]
    internal sealed class NullableContextAttribute : Attribute
    {
        // This attribute is used to indicate the nullability of reference types in method signatures.
        public readonly byte Flag;

        public NullableContextAttribute(byte flag)
        {
            Flag = flag;
        }
    }
}
#endif
