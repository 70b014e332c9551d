/*
 * Attribute for properties and fields holding an element name, a namespace, a Type, an Order, a
 * SerializationIndicator and a read-only flag, all settable through named properties.
 * MemberAnalysis reads its Type and Order only when the member has no ContentMappingAttribute.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
internal class ElementMappingAttribute : Attribute
{
    private string elementName;
    private string namespaceName;
    private Type type;
    private int order;
    private SerializationIndicator indicator;
    private bool forceAsReadOnly;

    public ElementMappingAttribute()
    {
    }

    public ElementMappingAttribute(string elementName) => this.elementName = elementName;

    /// <summary>
    /// A null Type here makes MemberAnalysis.Type use the member's declared type. It does not go on
    /// to an XML attribute mapping.
    /// </summary>
    public ElementMappingAttribute(Type type) => this.type = type;

    public ElementMappingAttribute(string elementName, Type type)
    {
        this.elementName = elementName;
        this.type = type;
    }

    public string ElementName
    {
        get => elementName;
        set => elementName = value;
    }

    public string Namespace
    {
        get => namespaceName;
        set => namespaceName = value;
    }

    public Type Type
    {
        get => type;
        set => type = value;
    }

    public int Order
    {
        get => order;
        set => order = value;
    }

    public SerializationIndicator Indicator
    {
        get => indicator;
        set => indicator = value;
    }

    public bool ForceAsReadOnly
    {
        get => forceAsReadOnly;
        set => forceAsReadOnly = value;
    }
}
