using System;

namespace GrapeCity.Documents.Common
{
    /// <summary>
    /// Marks an enum as part of a library's public API.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum)]
    internal sealed class GcPublicEnumAttribute : Attribute
    {
    }
}
