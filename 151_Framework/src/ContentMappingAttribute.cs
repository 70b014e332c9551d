/*
 * Attribute for properties and fields holding an optional Type and Order. MemberAnalysis checks it
 * first, before any element or XML attribute mapping.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
internal class ContentMappingAttribute : Attribute
{
    private Type type;
    private int order;

    public ContentMappingAttribute()
    {
    }

    public ContentMappingAttribute(Type type) => this.type = type;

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
