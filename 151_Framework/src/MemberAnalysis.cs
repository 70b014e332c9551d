/*
 * Wraps one reflected field or property and lazily derives what serialization needs about it: its
 * attribute analysis, component-model property descriptor, type converter, effective type and
 * order. Type and Order both look at the member's content mapping first, then its element mapping,
 * then its XML attribute mapping. The attribute analysis is built once and reused by every other
 * property here.
 */
using System;
using System.ComponentModel;
using System.Reflection;

internal class MemberAnalysis
{
    private MemberInfo member;
    private MemberAttributeAnalysis attributeAnalysis;
    private PropertyDescriptor propertyDescriptor;
    private Type type;

    public MemberAnalysis(MemberInfo member) => this.member = member;

    public MemberInfo MemberInfo => member;

    public MemberAttributeAnalysis AttributeAnalysis
    {
        get
        {
            if (attributeAnalysis == null)
                attributeAnalysis = new MemberAttributeAnalysis(member);
            return attributeAnalysis;
        }
    }

    public PropertyDescriptor PropertyDescriptor
    {
        get
        {
            // Only properties get a descriptor, looked up by name among the declaring type's
            // descriptor properties. For a field the result stays null and the check is repeated
            // on every call.
            if (propertyDescriptor == null && member.MemberType == MemberTypes.Property)
                propertyDescriptor = TypeDescriptor.GetProperties(member.DeclaringType)[member.Name];
            return propertyDescriptor;
        }
    }

    public TypeConverter TypeConverter => AttributeAnalysis.TypeConverter;

    public Type Type
    {
        get
        {
            // Cached after the first call. The first mapping attribute present wins even when its
            // Type is null. Example: a content mapping without a Type plus an element mapping of
            // typeof(string) gives the declared member type, not string.
            if (type == null)
            {
                if (AttributeAnalysis.XmlContentAttribute != null)
                    type = AttributeAnalysis.XmlContentAttribute.Type;
                else if (AttributeAnalysis.XmlElementAttribute != null)
                    type = AttributeAnalysis.XmlElementAttribute.Type;
                else if (AttributeAnalysis.XmlAttributeAttribute != null)
                    type = AttributeAnalysis.XmlAttributeAttribute.Type;
                if (type == null)
                {
                    // Anything that is not a FieldInfo is cast to PropertyInfo.
                    // TypeAnalysis.MembersAnalysis only builds analyses for fields and properties.
                    if (member is FieldInfo)
                        type = (member as FieldInfo).FieldType;
                    else
                        type = (member as PropertyInfo).PropertyType;
                }
            }
            return type;
        }
    }

    public int Order
    {
        get
        {
            // Not cached. It uses the same precedence as Type and returns 0 when the member has no
            // mapping attribute.
            if (AttributeAnalysis.XmlContentAttribute != null)
                return AttributeAnalysis.XmlContentAttribute.Order;
            if (AttributeAnalysis.XmlElementAttribute != null)
                return AttributeAnalysis.XmlElementAttribute.Order;
            if (AttributeAnalysis.XmlAttributeAttribute != null)
                return AttributeAnalysis.XmlAttributeAttribute.Order;
            return 0;
        }
    }
}
