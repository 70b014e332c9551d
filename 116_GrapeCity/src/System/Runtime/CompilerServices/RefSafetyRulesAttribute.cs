#if NETSTANDARD2_0 || NET45 || NET461 || NET462 || NET47 || NET472 || NETCOREAPP2_0
namespace System.Runtime.CompilerServices
{
    using Microsoft.CodeAnalysis;
    using static System.AttributeTargets;

    [AttributeUsage(Module, AllowMultiple = false, Inherited = false)]
    [Embedded]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        public readonly int Version;

        public RefSafetyRulesAttribute(int version)
        {
            Version = version;
        }
    }
}
#endif
