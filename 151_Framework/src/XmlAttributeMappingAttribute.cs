/*
 * Attribute for properties and fields holding an XML attribute name, namespace, Type and Order.
 * MemberAnalysis reads its Type and Order only when the member has neither a content mapping nor
 * an element mapping. If its Type is null, the declared member type is used.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
internal class XmlAttributeMappingAttribute : Attribute
{
    private string attributeName;
    private string namespaceName;
    private Type type;
    private int order;

    public XmlAttributeMappingAttribute()
    {
    }

    public XmlAttributeMappingAttribute(string attributeName) => this.attributeName = attributeName;

    public XmlAttributeMappingAttribute(Type type) => this.type = type;

    public XmlAttributeMappingAttribute(string attributeName, Type type)
    {
        this.attributeName = attributeName;
        this.type = type;
    }

    public string AttributeName
    {
        get => attributeName;
        set => attributeName = value;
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
}
