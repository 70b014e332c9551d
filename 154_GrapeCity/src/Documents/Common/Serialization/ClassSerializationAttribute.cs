using System;

namespace GrapeCity.Documents.Common.Serialization
{
    /// <summary>
    /// Marks a class whose instances may be written out field by field (for example log entries);
    /// the flag says whether the class takes part.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    internal sealed class ClassSerializationAttribute : Attribute
    {
        public ClassSerializationAttribute(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; }
    }
}
