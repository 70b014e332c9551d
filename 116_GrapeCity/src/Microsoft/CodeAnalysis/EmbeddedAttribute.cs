#if NETSTANDARD2_0 || NET45 || NET461 || NET462 || NET47 || NET472 || NETCOREAPP2_0
// ReSharper disable once CheckNamespace
#pragma warning disable IDE0160 // Convert to file-scoped namespace

namespace Microsoft.CodeAnalysis
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Indicated that the specified declaration should be be embedded into the compiled assembly.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1019:DefineAccessorsForAttributeArguments",
        Justification = "The attribute usage does not require accessors because there are no parameters.")]
    [SuppressMessage("Microsoft.Performance", "CA1813:AvoidUnsealedAttributes",
        Justification = "Inherited by derived attributes.")]
    [Embedded]
    internal sealed class EmbeddedAttribute : Attribute
    {}
}
#endif
