/*
 * Caches per-Type reflection results used for serialization: the type's attribute analysis, its
 * serializable members, its TypeConverter and whether it can be created without arguments. Static
 * helpers filter attribute arrays by type, and resolve an attribute or an ObjectSerializer by
 * checking member-level options first and then the type. Each result is computed on first access
 * and kept in the instance. GetTypeAnalysis shares instances through a static dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

internal class TypeAnalysis
{
    private Type type;
    private TypeAttributeAnalysis attributeAnalysis;
    private MemberAnalysis[] membersAnalysis;
    private TypeConverter typeConverter;
    /// <summary>
    /// 0 means not yet checked, 1 means the type can be created without arguments, -1 means it
    /// cannot.
    /// </summary>
    private int defaultConstructorState;
    /// <summary>
    /// Keyed by Type. GetTypeAnalysis adds one entry per distinct type and nothing here removes
    /// entries.
    /// </summary>
    private static Dictionary<Type, TypeAnalysis> cache = new Dictionary<Type, TypeAnalysis>();

    public static TypeAnalysis GetTypeAnalysis(Type type)
    {
        TypeAnalysis analysis;
        if (!cache.TryGetValue(type, out analysis))
        {
            analysis = new TypeAnalysis(type);
            cache.Add(type, analysis);
        }
        return analysis;
    }

    /// <summary>
    /// Returns every element that is an instance of the filter type, subclasses included, in array
    /// order. Null or empty input gives an empty array rather than null.
    /// </summary>
    public static object[] Select(object[] attributes, Type typeFilterBy)
    {
        if (typeFilterBy == null || attributes == null || attributes.Length == 0)
            return new object[0];
        List<object> result = new List<object>();
        for (int index = 0; index < attributes.Length; ++index)
        {
            if (typeFilterBy.IsInstanceOfType(attributes[index]))
                result.Add(attributes[index]);
        }
        return result.ToArray();
    }

    /// <summary>
    /// Same instance test, but returns the first match or null. The attribute analyses use it, so
    /// among several attributes of one kind the first in GetCustomAttributes order is kept.
    /// </summary>
    public static object SelectFirst(object[] attributes, Type typeFilterBy)
    {
        if (typeFilterBy == null || attributes == null || attributes.Length == 0)
            return null;
        for (int index = 0; index < attributes.Length; ++index)
        {
            if (typeFilterBy.IsInstanceOfType(attributes[index]))
                return attributes[index];
        }
        return null;
    }

    /// <summary>
    /// Member-level attributes win over type-level ones. If the member options hold an attribute of
    /// the requested type, it is returned even when the member's type carries another. Otherwise
    /// the type's own and inherited attributes are searched, and null means none was found.
    /// </summary>
    public static object GetAttribute(Type type, TypeAnalysis typeAnalysis, SerializationOptions memberAttributesObj)
    {
        object[] found;
        if (memberAttributesObj != null)
        {
            found = Select(memberAttributesObj.Attributes, type);
            if (found != null && found.Length != 0)
                return found[0];
        }
        found = typeAnalysis.Type.GetCustomAttributes(type, true);
        if (found != null && found.Length != 0)
            return found[0];
        return null;
    }

    /// <summary>
    /// A serializer named on the member overrides the type's. Either one may be null, so the result
    /// can be null.
    /// </summary>
    public static ObjectSerializer GetXmlSerializer(TypeAnalysis typeAnalysis, SerializationOptions memberAnalysis)
    {
        if (memberAnalysis != null && memberAnalysis.XmlSerializer != null)
            return memberAnalysis.XmlSerializer;
        return typeAnalysis.XmlSerializer;
    }

    public TypeAnalysis(Type type) => this.type = type;

    public Type Type => type;

    public TypeAttributeAnalysis AttributeAnalysis
    {
        get
        {
            if (attributeAnalysis == null)
                attributeAnalysis = new TypeAttributeAnalysis(type);
            return attributeAnalysis;
        }
    }

    public MemberAnalysis[] MembersAnalysis
    {
        get
        {
            if (membersAnalysis == null)
            {
                // Collects the public instance members of the type, including those it inherits.
                MemberInfo[] members = type.GetMembers(
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetField | 
                    BindingFlags.SetField | BindingFlags.GetProperty | BindingFlags.SetProperty);
                List<MemberAnalysis> list = new List<MemberAnalysis>();
                for (int index = 0; index < members.Length; ++index)
                {
                    MemberInfo member = members[index];
                    // Only properties and fields are members to serialize.
                    if (! (member is PropertyInfo) && ! (member is FieldInfo))
                        continue;
                    // Keeps properties only when they are not special-name and take no index
                    // parameters, so indexers are skipped. Fields are kept unless they are
                    // special-name.
                    if (! (member is PropertyInfo) || 
                        (! (member as PropertyInfo).IsSpecialName && (member as PropertyInfo).GetIndexParameters().Length == 0))
                    {
                        if (! (member is FieldInfo) || ! (member as FieldInfo).IsSpecialName)
                            list.Add(new MemberAnalysis(member));
                    }
                }
                // Sorting by name puts same-named members, such as a property redeclared in a
                // derived class, next to each other so the loop below can remove duplicates.
                list.Sort((x, y) => string.Compare(x.MemberInfo.Name, y.MemberInfo.Name));
                for (int position = 1; position < list.Count; ++position)
                {
                    if (list[position - 1].MemberInfo.Name == list[position].MemberInfo.Name)
                    {
                        // Of two same-named members, the one on the more derived type survives. If
                        // the earlier one's declaring type is a base of the later one's, the
                        // earlier is removed; otherwise the later is removed. Decrementing
                        // position compares the survivor with its new neighbour, so a run of three
                        // collapses to one.
                        if (list[position - 1].MemberInfo.DeclaringType.IsAssignableFrom(list[position].MemberInfo.DeclaringType))
                            list.RemoveAt(position - 1);
                        else
                            list.RemoveAt(position);
                        --position;
                    }
                }
                // The result has unique names and is ordered by name, not by declaration order or
                // Order.
                membersAnalysis = list.ToArray();
            }
            return membersAnalysis;
        }
    }

    public TypeConverter TypeConverter
    {
        get
        {
            if (typeConverter == null)
            {
                // A converter named by a TypeConverterAttribute on the type comes first. Otherwise
                // TypeDescriptor supplies the converter for the type.
                typeConverter = AttributeAnalysis.TypeConverter;
                if (typeConverter == null)
                    typeConverter = TypeDescriptor.GetConverter(Type);
            }
            return typeConverter;
        }
    }

    public ObjectSerializer XmlSerializer => AttributeAnalysis.XmlSerializer;

    public bool HasDefaultConstructor
    {
        get
        {
            if (defaultConstructorState == 0)
            {
                // Value types always count as constructible. Reference types need a public
                // parameterless constructor, which is all that GetConstructor with an empty type
                // array finds.
                if (type.IsValueType || type.GetConstructor(new Type[0]) != null)
                    defaultConstructorState = 1;
                else
                    defaultConstructorState = -1;
            }
            return defaultConstructorState == 1;
        }
    }
}
