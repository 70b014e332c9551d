namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// .NET Framework lacks this attribute; the compiler honours it when the assembly defines it
    /// (the code marks methods whose locals need not be zeroed).
    /// </summary>
    [AttributeUsage(AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event, Inherited = false)]
    internal sealed class SkipLocalsInitAttribute : Attribute
    {
    }
}
