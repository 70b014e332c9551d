/*
 * Names the ObjectSerializer type to use for a type or a member, kept as a type-name string that
 * SerializationOptions resolves and instantiates on demand.
 */
using System;

[AttributeUsage(
    AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum |
    AttributeTargets.Property | AttributeTargets.Field)]
internal class SerializerTypeAttribute : Attribute
{
    private string serializerTypeName;

    public SerializerTypeAttribute()
    {
    }

    public SerializerTypeAttribute(string xmlSerializerTypeName) => serializerTypeName = xmlSerializerTypeName;

    /// <summary>
    /// Stores the assembly-qualified name so that Type.GetType can resolve it outside the calling
    /// assembly. A null type leaves the name unset.
    /// </summary>
    public SerializerTypeAttribute(Type serializerType)
    {
        if (serializerType == null)
            return;
        serializerTypeName = serializerType.AssemblyQualifiedName;
    }

    public string XmlSerializerTypeName
    {
        get
        {
            // A null or empty name falls back to ObjectSerializer itself.
            if (serializerTypeName == null || serializerTypeName == string.Empty)
                return typeof(ObjectSerializer).AssemblyQualifiedName;
            return serializerTypeName;
        }
    }
}
