namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// Marks a parameter whose argument is expected to be a constant (an analyzer hint, with no effect at run time);
    /// .NET Framework lacks this type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    internal sealed class ConstantExpectedAttribute : Attribute
    {
        public object Min { get; set; }
        public object Max { get; set; }
    }
}
