/*
 * Attribute for classes, structs and enums holding a type name, namespace, Type and
 * SerializationIndicator. TypeAttributeAnalysis exposes the first one found on a type as
 * XmlTypeAttribute.
 */
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
internal class SerializationTypeAttribute : Attribute
{
    private string typeName;
    private string namespaceName;
    private Type type;
    private SerializationIndicator indicator;

    public SerializationTypeAttribute()
    {
    }

    /// <summary>
    /// Only the type name is set here. Namespace, Type and Indicator come from named arguments.
    /// </summary>
    public SerializationTypeAttribute(string typeName) => this.typeName = typeName;

    public string Namespace
    {
        get => namespaceName;
        set => namespaceName = value;
    }

    public string TypeName
    {
        get => typeName;
        set => typeName = value;
    }

    public Type Type
    {
        get => type;
        set => type = value;
    }

    public SerializationIndicator Indicator
    {
        get => indicator;
        set => indicator = value;
    }
}
