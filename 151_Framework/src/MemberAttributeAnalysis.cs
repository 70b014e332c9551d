/*
 * Gathers a field's or property's custom attributes, inherited ones included, and keeps the first
 * instance of each mapping, ignore, include and designer-visibility attribute. The base
 * SerializationOptions constructor stores the array and calls the overridden Initialize, so all
 * selection happens once, during construction.
 */
using System.ComponentModel;
using System.Reflection;

internal class MemberAttributeAnalysis : SerializationOptions
{
    private XmlAttributeMappingAttribute attributeMapping;
    private ElementMappingAttribute elementMapping;
    private ContentMappingAttribute contentMapping;
    private IgnoreMemberAttribute ignoreAttribute;
    private IncludeMemberAttribute includeAttribute;
    private DesignerSerializationVisibilityAttribute _designerSerializationVisibilityAttribute;

    /// <summary>
    /// GetCustomAttributes(true) also requests inherited attributes. The base stores the array
    /// before calling Initialize.
    /// </summary>
    public MemberAttributeAnalysis(MemberInfo member)
      : base(member.GetCustomAttributes(true))
    {
    }

    /// <summary>
    /// Runs from the base constructor, before any constructor body of this class, so it may rely
    /// only on Attributes. Calling base.Initialize keeps the serializer and type-converter
    /// selection. SelectFirst keeps the first match in array order, so duplicates of one kind after
    /// the first are ignored.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        attributeMapping = (XmlAttributeMappingAttribute)TypeAnalysis.SelectFirst(Attributes, typeof(XmlAttributeMappingAttribute));
        elementMapping = (ElementMappingAttribute)TypeAnalysis.SelectFirst(Attributes, typeof(ElementMappingAttribute));
        contentMapping = (ContentMappingAttribute)TypeAnalysis.SelectFirst(Attributes, typeof(ContentMappingAttribute));
        ignoreAttribute = (IgnoreMemberAttribute)TypeAnalysis.SelectFirst(Attributes, typeof(IgnoreMemberAttribute));
        includeAttribute = (IncludeMemberAttribute)TypeAnalysis.SelectFirst(Attributes, typeof(IncludeMemberAttribute));
        _designerSerializationVisibilityAttribute = (DesignerSerializationVisibilityAttribute)TypeAnalysis.SelectFirst(Attributes, typeof(DesignerSerializationVisibilityAttribute));
    }

    public XmlAttributeMappingAttribute XmlAttributeAttribute => attributeMapping;

    public ElementMappingAttribute XmlElementAttribute => elementMapping;

    public ContentMappingAttribute XmlContentAttribute => contentMapping;

    public IgnoreMemberAttribute XmlIgnoreAttribute => ignoreAttribute;

    public IncludeMemberAttribute XmlIncludeAttribute => includeAttribute;

    public DesignerSerializationVisibilityAttribute DesignerSerializationVisibilityAttribute => _designerSerializationVisibilityAttribute;
}
