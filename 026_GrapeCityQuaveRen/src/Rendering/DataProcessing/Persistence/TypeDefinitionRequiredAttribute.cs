/*
 * Marker attribute: classes carrying it get a "$type" name from TypeNameJsonConverter.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class TypeDefinitionRequiredAttribute : Attribute
    {
    }
}
