#if NETSTANDARD2_0 || NET45 || NET461 || NET462 || NET47 || NET472 || NETCOREAPP2_0
namespace System.Runtime.CompilerServices
{
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.CodeAnalysis;

    [SuppressMessage("Microsoft.Design", "CA1019:DefineAccessorsForAttributeArguments",
        Justification = "The attribute usage does not require accessors because there are no parameters.")]
    [SuppressMessage("Microsoft.Performance", "CA1813:AvoidUnsealedAttributes",
        Justification = "Inherited by derived attributes.")]
    [Embedded]
    internal sealed class IsReadOnlyAttribute : Attribute
    {}
}
#endif
