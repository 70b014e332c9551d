namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// Marks a parameter (here a ref one) that must not be null on input (a nullable-analysis hint, with no effect at run
    /// time); .NET Framework lacks this type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property, Inherited = false)]
    internal sealed class DisallowNullAttribute : Attribute
    {
    }
}
