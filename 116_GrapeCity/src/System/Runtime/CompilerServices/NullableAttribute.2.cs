#if NETSTANDARD2_0 || NET45 || NET461 || NET462 || NET47 || NET472 || NETCOREAPP2_0
namespace System.Runtime.CompilerServices
{
    using Microsoft.CodeAnalysis;
    using static System.AttributeTargets;

    [AttributeUsage(Class | Property | Field | Event | Parameter | ReturnValue | GenericParameter, AllowMultiple = false, Inherited = false)]
    [Embedded]
    internal partial class NullableAttribute : Attribute
    {
        public NullableAttribute(byte[] flags)
        {
            NullableFlags = flags;
        }
    }
}
#endif
