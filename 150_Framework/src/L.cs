/*
 * Defines attributes that mark types and members for a serializer, reflection caches that read
 * those attributes, and a naming scope that hands out unique names during one pass.
 * TypeDescriptorInfo.GetCached keeps one descriptor per Type in a static dictionary. The
 * descriptor's Metadata (a TypeMetadata) and its Properties (MemberInfoWrapper entries, each with
 * its own MemberMetadata) are built on first use. Each metadata object reads its custom attributes
 * once, through AttributeHolder.LoadAttributes, which the base constructor calls. ResolveAttribute
 * and ResolveProvider look on the member first and fall back to the type. NameScope keeps object,
 * export and type name tables per scope and asks its parent scope before it creates a new name.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Type-level marker with an alternative name, a description, a target type and a mode; the
/// one-argument constructor stores its argument as Name. NameScope.AssignTypeName reads Name only
/// when TargetType is also set.
/// </summary>
[AttributeUsageAttribute(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
class TypeAttribute : Attribute
{
    private string m_ValAlterProp;
    private string m_strFrdPptDsrt;
    private Type m_tpFrdPpt;
    private AttributeMode _ValBnry_;
    public TypeAttribute() : base() { }
    public TypeAttribute(string strAlternativeProperty) : base() { m_ValAlterProp = strAlternativeProperty; }
    public string Description { get { return m_strFrdPptDsrt; } set { m_strFrdPptDsrt = value; } }


    public string Name { get { return m_ValAlterProp; } set { m_ValAlterProp = value; } }
    public Type TargetType { get { return m_tpFrdPpt; } set { m_tpFrdPpt = value; } }
    /// <summary>
    /// The attribute usage at the end of this line declares IgnoreAttribute, a data-less
    /// field/property marker that MemberMetadata.LoadAttributes finds and exposes as Ignore.
    /// </summary>
    public AttributeMode Mode { get { return _ValBnry_; } set { _ValBnry_ = value; } }}[AttributeUsageAttribute(AttributeTargets.Property | AttributeTargets.Field)]
class IgnoreAttribute : Attribute
{
    public IgnoreAttribute() : base()	{}
}
/// <summary>
/// Data-less marker that MemberMetadata exposes as Required.
/// </summary>
[AttributeUsageAttribute(AttributeTargets.Property | AttributeTargets.Field)]
class RequiredAttribute : Attribute
{
    public RequiredAttribute() : base()	{}
}
/// <summary>
/// Member-level attribute whose ValueType and Order are consulted by MemberInfoWrapper only when
/// neither a ReferenceAttribute nor an ExtendedElementAttribute is present on the member.
/// </summary>
[AttributeUsageAttribute(AttributeTargets.Property | AttributeTargets.Field)]
class ElementAttribute : Attribute
{
    private string m_ValDft;
    private string m_strShhr;
    private Type m_tpTpName;
    private int _ValOrdrNbr_;
    public ElementAttribute() : base() { }
    /// <summary>
    /// The string constructors fill Name and the Type constructors fill ValueType; Alias and Order
    /// are set only as named arguments.
    /// </summary>
    public ElementAttribute(string strDefault) : base() { m_ValDft = strDefault; }
    public ElementAttribute(Type tpTypeGetDefault) : base() { m_tpTpName = tpTypeGetDefault; }
    public ElementAttribute(string strDefault, Type tpTypeGetDefault) : base() { m_ValDft = strDefault; m_tpTpName = tpTypeGetDefault; }
    public string Name { get { return m_ValDft; } set { m_ValDft = value; } }
    public string Alias { get { return m_strShhr; } set { m_strShhr = value; } }
    public Type ValueType { get { return m_tpTpName; } set { m_tpTpName = value; } }
    /// <summary>
    /// The attribute usage at the end of this line declares ExtendedElementAttribute, whose
    /// ItemType and Order outrank ElementAttribute's in MemberInfoWrapper but lose to
    /// ReferenceAttribute's.
    /// </summary>
    public int Order { get { return _ValOrdrNbr_; } set { _ValOrdrNbr_ = value; } }}[AttributeUsageAttribute(AttributeTargets.Property | AttributeTargets.Field)]
class ExtendedElementAttribute : Attribute
{
    private string m_ValDft;
    private string m_strShhr;
    private Type m_tpTpName;
    private int _ValOrdrNbr_;
    private AttributeMode _ValBnry_;
    private bool _ValFgBln_;
    public ExtendedElementAttribute() : base() { }
    public ExtendedElementAttribute(string strDefault) : base() { m_ValDft = strDefault; }
    public ExtendedElementAttribute(Type tpTypeGetDefault) : base() { m_tpTpName = tpTypeGetDefault; }
    public ExtendedElementAttribute(string strDefault, Type tpTypeGetDefault) : base() { m_ValDft = strDefault; m_tpTpName = tpTypeGetDefault; }
    public string Name { get { return m_ValDft; } set { m_ValDft = value; } }
    public string Label { get { return m_strShhr; } set { m_strShhr = value; } }
    public Type ItemType { get { return m_tpTpName; } set { m_tpTpName = value; } }
    public int Order { get { return _ValOrdrNbr_; } set { _ValOrdrNbr_ = value; } }
    public AttributeMode Kind { get { return _ValBnry_; } set { _ValBnry_ = value; } }
    /// <summary>
    /// The attribute usage at the end of this line declares ReferenceAttribute; its ReferenceType
    /// and Depth are the first choice for MemberInfoWrapper.ValueType and Order.
    /// </summary>
    public bool Required { get { return _ValFgBln_; } set { _ValFgBln_ = value; } }}[AttributeUsageAttribute(AttributeTargets.Property | AttributeTargets.Field)]
class ReferenceAttribute : Attribute
{
    private Type _ValTp_;
    private int _ValOrdrNbr_;
    public ReferenceAttribute() : base() { }
    public ReferenceAttribute(Type tpTypeToSerialize) : base() { _ValTp_ = tpTypeToSerialize; }
    public Type ReferenceType { get { return _ValTp_; } set { _ValTp_ = value; } }
    /// <summary>
    /// The attribute usage at the end of this line declares ProviderAttribute, which names the
    /// serializer type by its assembly-qualified name and may sit on a type or on a member.
    /// </summary>
    public int Depth { get { return _ValOrdrNbr_; } set { _ValOrdrNbr_ = value; } }}[AttributeUsageAttribute(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Field)]
class ProviderAttribute : Attribute
{
    private string m_strHndlr;
    public ProviderAttribute() : base() { }
    public ProviderAttribute(string strQualifiedName) : base() { m_strHndlr = strQualifiedName; }
    /// <summary>
    /// A null type leaves the stored name null, so the getter below falls back to the default
    /// serializer.
    /// </summary>
    public ProviderAttribute(Type tpHandlerType) : base() { if (tpHandlerType != null) m_strHndlr = tpHandlerType.AssemblyQualifiedName; }
    public string ProviderTypeName
    {
        get
        {
            // A missing or empty name falls back to ObjectSerializer's own name, so even a bare
            // [Provider] yields a type name that AttributeHolder.Provider can resolve and
            // instantiate.
            if (m_strHndlr == null || m_strHndlr == string.Empty)
            {
                return typeof(ObjectSerializer).AssemblyQualifiedName;
            }
            return m_strHndlr;
        }
    }
}
/// <summary>
/// Per-type cache of reflection results; every expensive value is computed on first access and then
/// kept for the life of the process.
/// </summary>
class TypeDescriptorInfo
{
    private Type _ValTpsl_;
    private TypeMetadata _ValMlwn_;
    private MemberInfoWrapper[] _Valmswn_;
    private TypeConverter _ValTypeConverter_;
    private int constructibleState;
    /// <summary>
    /// The first call for a Type builds and stores a descriptor; later calls return that same
    /// instance, so its lazily filled state is shared by every caller. A null type makes the
    /// dictionary lookup throw ArgumentNullException.
    /// </summary>
    public static TypeDescriptorInfo GetCached(Type tpType)
    {
        TypeDescriptorInfo _ValTpd_;
        if (!_ValRnd_.TryGetValue(tpType, out _ValTpd_))
        {
            _ValTpd_ = new TypeDescriptorInfo(tpType);
            _ValRnd_.Add(tpType, _ValTpd_);
        }
        return _ValTpd_;
    }
    /// <summary>
    /// Keeps every element that is an instance of tpType, subclasses included, in its original
    /// order. Null or empty input, or no match, yields an empty array rather than null.
    /// </summary>
    public static object[] FilterAttributes(object[] vlAttributes, Type tpType)
    {
        if (tpType == null || vlAttributes == null || vlAttributes.Length == 0)
        {
            return new object[0];
        }
        List<object> lResult = new List<object>();
        for (int i = 0; i < vlAttributes.Length; i++)
        {
            if (tpType.IsInstanceOfType(vlAttributes[i]))
                lResult.Add(vlAttributes[i]);
        }
        return lResult.ToArray();
    }
    /// <summary>
    /// Returns the first match or null; because LoadAttributes uses this, only the first of several
    /// attributes of one kind is ever seen.
    /// </summary>
    public static object FindAttribute(object[] vlAttributes, Type tpType)
    {
        if (tpType == null || vlAttributes == null || vlAttributes.Length == 0)
        {
            return null;
        }
        for (int i = 0; i < vlAttributes.Length; i++)
        {
            if (tpType.IsInstanceOfType(vlAttributes[i]))
                return vlAttributes[i];
        }
        return null;
    }
    /// <summary>
    /// Member attributes win over type attributes. For example, a ProviderAttribute on both a
    /// member and its class resolves to the member's. The type lookup passes inherit true, so
    /// attributes on base classes count; clsTypeWrapper must not be null.
    /// </summary>
    public static object ResolveAttribute(Type tpType, TypeDescriptorInfo clsTypeWrapper, AttributeHolder clsFieldPropertyWrapper)
    {
        object[] ret;
        if (clsFieldPropertyWrapper != null)
        {
            ret = TypeDescriptorInfo.FilterAttributes(clsFieldPropertyWrapper.Attributes, tpType);
            if (ret != null && ret.Length > 0) return ret[0];
        }
        ret = clsTypeWrapper.ComponentType.GetCustomAttributes(tpType, true);
        if (ret != null && ret.Length > 0) return ret[0];
        return null;
    }
    /// <summary>
    /// Uses the member's serializer instance if it has a ProviderAttribute, otherwise the type's
    /// DefaultProvider, which is null when the type has no ProviderAttribute either.
    /// </summary>
    public static ObjectSerializer ResolveProvider(TypeDescriptorInfo clsTypeWrapper, AttributeHolder clsFieldPropertyWrapper)
    {
        if (clsFieldPropertyWrapper != null && clsFieldPropertyWrapper.Provider != null)
        {
            return clsFieldPropertyWrapper.Provider;
        }
        return clsTypeWrapper.DefaultProvider;
    }
    public TypeDescriptorInfo(Type tpType)
    {
        _ValTpsl_ = tpType;
    }
    public Type ComponentType { get { return _ValTpsl_; } }
    public TypeMetadata Metadata
    {
        get
        {
            if (_ValMlwn_ == null)
            {
                _ValMlwn_ = new TypeMetadata(_ValTpsl_);
            }
            return _ValMlwn_;
        }
    }
    public MemberInfoWrapper[] Properties
    {
        get
        {
            if (_Valmswn_ == null)
            {
                // Only public instance members are included. GetMembers also returns methods,
                // constructors and events, and those are dropped by the filters below.
                MemberInfo[] members = _ValTpsl_.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetField | BindingFlags.SetField | BindingFlags.GetProperty | BindingFlags.SetProperty);
                List<MemberInfoWrapper> fieldPropertyWrappers = new List<MemberInfoWrapper>();
                // The outer test passes fields and properties that are neither special-name nor
                // indexed; the inner test then keeps only properties and non-special-name fields.
                // For example, an indexer this[int] has one index parameter and is dropped.
                for (int i = 0; i < members.Length; i++)
                {
                    MemberInfo member = members[i];
                    if (!(member is PropertyInfo) || (!(member as PropertyInfo).IsSpecialName && (member as PropertyInfo).GetIndexParameters().Length == 0))
                    {
                        if ((member is PropertyInfo) || ((member is FieldInfo) && !(member as FieldInfo).IsSpecialName))
                        {
                            MemberInfoWrapper fieldPropertyWrapper = new MemberInfoWrapper(member);
                            fieldPropertyWrappers.Add(fieldPropertyWrapper);
                        }
                    }
                }
                // Sorting by name places members of the same name next to each other, such as a
                // base property hidden by a derived one, so the next pass can compare neighbours.
                // It also makes Properties come out in name order.
                fieldPropertyWrappers.Sort(delegate (MemberInfoWrapper a, MemberInfoWrapper b) { return string.Compare(a.Member.Name, b.Member.Name); });
                // For each pair of neighbours with one name, the member declared on the more basic
                // type is dropped. For example, with Base.Value and Derived.Value, Base is
                // assignable from Derived, so Base.Value goes. The i-- makes the loop compare the
                // survivor with its new neighbour, so three members of one name also collapse to
                // one.
                for (int i = 1; i < fieldPropertyWrappers.Count; i++)
                {
                    if (fieldPropertyWrappers[i - 1].Member.Name == fieldPropertyWrappers[i].Member.Name)
                    {
                        if (fieldPropertyWrappers[i - 1].Member.DeclaringType.IsAssignableFrom(fieldPropertyWrappers[i].Member.DeclaringType))
                        {
                            fieldPropertyWrappers.RemoveAt(i - 1);
                        }
                        else
                        {
                            fieldPropertyWrappers.RemoveAt(i);
                        }
                        i--;
                    }
                }
                _Valmswn_ = fieldPropertyWrappers.ToArray();
            }
            return _Valmswn_;
        }
    }
    /// <summary>
    /// A TypeConverterAttribute on the type is preferred; otherwise TypeDescriptor.GetConverter
    /// supplies one. The result is cached once it is non-null.
    /// </summary>
    public TypeConverter Converter
    {
        get
        {
            if (_ValTypeConverter_ == null)
            {
                _ValTypeConverter_ = this.Metadata.Converter;
                if (_ValTypeConverter_ == null)
                {
                    _ValTypeConverter_ = TypeDescriptor.GetConverter(this.ComponentType);
                }
            }
            return _ValTypeConverter_;
        }
    }
    /// <summary>
    /// Not cached here, but Metadata caches the serializer instance, so repeated calls return the
    /// same object.
    /// </summary>
    public ObjectSerializer DefaultProvider
    {
        get
        {
            return this.Metadata.Provider;
        }
    }
    /// <summary>
    /// The field caches three states: 0 means not yet checked, 1 means constructible and -1 means
    /// not constructible. A value type always counts as constructible; a reference type needs a
    /// public parameterless constructor, which is what GetConstructor(Type.EmptyTypes) looks for.
    /// </summary>
    public bool IsConstructible
    {
        get
        {
            if (constructibleState == 0)
            {
                if (!_ValTpsl_.IsValueType && _ValTpsl_.GetConstructor(Type.EmptyTypes) == null)
                {
                    constructibleState = -1;
                }
                else
                {
                    constructibleState = 1;
                }
            }
            return constructibleState == 1;
        }
    }
    /// <summary>
    /// The cache is static, shared by all callers and never shrinks.
    /// </summary>
    private static Dictionary<Type, TypeDescriptorInfo> _ValRnd_ = new Dictionary<Type, TypeDescriptorInfo>();
}
/// <summary>
/// Wraps one field or property from TypeDescriptorInfo.Properties and caches its metadata,
/// descriptor and effective value type.
/// </summary>
class MemberInfoWrapper
{
    private MemberInfo m_ValMmr;
    private MemberMetadata m_ValFdPptWp;
    private PropertyDescriptor m_ValPptDscr;
    private Type m_tpTpCached;
    public MemberInfoWrapper(MemberInfo mmr)
    {
        m_ValMmr = mmr;
    }
    public MemberInfo Member
    {
        get
        {
            return m_ValMmr;
        }
    }
    public MemberMetadata Metadata
    {
        get
        {
            if (m_ValFdPptWp == null)
            {
                m_ValFdPptWp = new MemberMetadata(m_ValMmr);
            }
            return m_ValFdPptWp;
        }
    }
    /// <summary>
    /// Only properties get a descriptor; a field always returns null. The lookup is by name in the
    /// declaring type's property collection, and a null result is retried on the next access.
    /// </summary>
    public PropertyDescriptor Descriptor
    {
        get
        {
            if ((m_ValPptDscr == null) && (m_ValMmr.MemberType == MemberTypes.Property))
            {
                m_ValPptDscr = TypeDescriptor.GetProperties(m_ValMmr.DeclaringType)[m_ValMmr.Name];
            }
            return m_ValPptDscr;
        }
    }
    public TypeConverter Converter
    {
        get
        {
            return this.Metadata.Converter;
        }
    }
    /// <summary>
    /// Only the highest-ranked attribute present is consulted: Reference, then ExtendedElement,
    /// then Element. If that attribute's type is null, the declared type is used. For example, a
    /// member with a ReferenceAttribute that has no type and an ExtendedElementAttribute with
    /// ItemType set still gets its declared type, because the ExtendedElementAttribute is never
    /// looked at.
    /// </summary>
    public Type ValueType
    {
        get
        {
            if (m_tpTpCached == null)
            {
                if (this.Metadata.Reference != null)
                {
                    m_tpTpCached = this.Metadata.Reference.ReferenceType;
                }
                else if (this.Metadata.Member != null)
                {
                    m_tpTpCached = this.Metadata.Member.ItemType;
                }
                else if (this.Metadata.Element != null)
                {
                    m_tpTpCached = this.Metadata.Element.ValueType;
                }
                if (m_tpTpCached == null)
                {
                    if (m_ValMmr is FieldInfo)
                    {
                        m_tpTpCached = (m_ValMmr as FieldInfo).FieldType;
                    }
                    else
                    {
                        // Any member that is not a field is cast as a property; Properties only
                        // ever wraps fields and properties.
                        m_tpTpCached = (m_ValMmr as PropertyInfo).PropertyType;
                    }
                }
            }
            return m_tpTpCached;
        }
    }
    /// <summary>
    /// Uses the same attribute ranking as ValueType and is recomputed on every call; it is 0 when
    /// none of the three attributes is present.
    /// </summary>
    public int Order
    {
        get
        {
            if (this.Metadata.Reference != null)
            {
                return this.Metadata.Reference.Depth;
            }
            else if (this.Metadata.Member != null)
            {
                return this.Metadata.Member.Order;
            }
            else if (this.Metadata.Element != null)
            {
                return this.Metadata.Element.Order;
            }
            return 0;
        }
    }
}
/// <summary>
/// Holds a raw attribute array plus the converter and serializer attributes picked from it, and
/// creates their instances on demand.
/// </summary>
class AttributeHolder
{
    private object[] m_vlAts;
    private ProviderAttribute m_ValObjHndlr;
    private TypeConverterAttribute m_ValTpCvtrAttr;
    private ObjectSerializer m_ValObjHndlrNs;
    private TypeConverter m_ValTpCvtr;
    public AttributeHolder(object[] vlAttributes)
    {
        m_vlAts = vlAttributes;
        // This virtual call runs the derived override before the derived constructor body, so a
        // subclass has to fill its own attribute fields inside LoadAttributes.
        LoadAttributes();
    }
    protected virtual void LoadAttributes()
    {
        m_ValObjHndlr = (ProviderAttribute)TypeDescriptorInfo.FindAttribute(m_vlAts, typeof(ProviderAttribute));
        m_ValTpCvtrAttr = (TypeConverterAttribute)TypeDescriptorInfo.FindAttribute(m_vlAts, typeof(TypeConverterAttribute));
    }
    public object[] Attributes
    {
        get
        {
            return m_vlAts;
        }
    }
    public TypeConverterAttribute ConverterAttribute
    {
        get
        {
            return m_ValTpCvtrAttr;
        }
    }
    public ProviderAttribute ProviderAttribute
    {
        get
        {
            return m_ValObjHndlr;
        }
    }
    public TypeConverter Converter
    {
        get
        {
            // The converter type is resolved from its name with Type.GetType; a name that cannot
            // be resolved gives null, and Activator.CreateInstance then throws. The instance is
            // created once per holder.
            if (m_ValTpCvtr == null && m_ValTpCvtrAttr != null)
            {
                m_ValTpCvtr = (TypeConverter)Activator.CreateInstance(Type.GetType(m_ValTpCvtrAttr.ConverterTypeName));
            }
            return m_ValTpCvtr;
        }
    }

    public ObjectSerializer Provider
    {
        get
        {
            // Same pattern as Converter. Each holder creates its own serializer, but because
            // descriptors are cached per type, a type-level serializer is reused by every caller.
            if (m_ValObjHndlrNs == null && m_ValObjHndlr != null)
            {
                m_ValObjHndlrNs = (ObjectSerializer)Activator.CreateInstance(Type.GetType(m_ValObjHndlr.ProviderTypeName));
            }
            return m_ValObjHndlrNs;
        }
    }
}
/// <summary>
/// Metadata for a whole type, built from its custom attributes with inherit true, so base-class
/// attributes are included.
/// </summary>
class TypeMetadata : AttributeHolder
{
    public TypeMetadata(Type tpType)
        : base(tpType.GetCustomAttributes(true))
    {
    }
    private TypeAttribute m_ValFnm;
    protected override void LoadAttributes()
    {
        base.LoadAttributes();
        m_ValFnm = (TypeAttribute)TypeDescriptorInfo.FindAttribute(this.Attributes, typeof(TypeAttribute));
    }
    /// <summary>
    /// The TypeAttribute found here may come from a base class. MemberMetadata, which begins at the
    /// end of this line, reads one member's attributes, including inherited ones, and keeps the
    /// first of each kind.
    /// </summary>
    public TypeAttribute TypeAttribute { get { return m_ValFnm; } }}class MemberMetadata : AttributeHolder
{
    private ElementAttribute m_DfVl;
    private ExtendedElementAttribute m_PrpVl;
    private ReferenceAttribute m_ErlzVl;
    private IgnoreAttribute m_SrlzVl;
    private RequiredAttribute m_IgnrSerlz;
    private System.ComponentModel.DesignerSerializationVisibilityAttribute m_DesSrlVsl;
    public MemberMetadata(MemberInfo mmr)
        : base(mmr.GetCustomAttributes(true))
    {

    }
    protected override void LoadAttributes()
    {
        base.LoadAttributes();
        m_DfVl = (ElementAttribute)TypeDescriptorInfo.FindAttribute(this.Attributes, typeof(ElementAttribute));
        m_PrpVl = (ExtendedElementAttribute)TypeDescriptorInfo.FindAttribute(this.Attributes, typeof(ExtendedElementAttribute));
        m_ErlzVl = (ReferenceAttribute)TypeDescriptorInfo.FindAttribute(this.Attributes, typeof(ReferenceAttribute));
        m_SrlzVl = (IgnoreAttribute)TypeDescriptorInfo.FindAttribute(this.Attributes, typeof(IgnoreAttribute));
        m_IgnrSerlz = (RequiredAttribute)TypeDescriptorInfo.FindAttribute(this.Attributes, typeof(RequiredAttribute));
        m_DesSrlVsl = (System.ComponentModel.DesignerSerializationVisibilityAttribute)TypeDescriptorInfo.FindAttribute(this.Attributes, typeof(System.ComponentModel.DesignerSerializationVisibilityAttribute));
    }
    public ElementAttribute Element { get { return m_DfVl; } }    public ExtendedElementAttribute Member { get { return m_PrpVl; } }    public ReferenceAttribute Reference { get { return m_ErlzVl; } }    public IgnoreAttribute Ignore { get { return m_SrlzVl; } }    public RequiredAttribute Required { get { return m_IgnrSerlz; } }    public System.ComponentModel.DesignerSerializationVisibilityAttribute DesignerSerializationVisibilityAttribute { get { return m_DesSrlVsl; } }
}
/// <summary>
/// Naming tables for one serialization scope. A child scope asks its parent before creating a name,
/// so objects and types already named in an outer scope keep their names.
/// </summary>
internal sealed class NameScope
{
    private NameScope m_SrlzCntxt;
    private Dictionary<string, int> m_dctVlTpNmCnt = new Dictionary<string, int>();
    private Dictionary<object, string> m_dctVlGrfNmTbl = new Dictionary<object, string>();
    private List<object> m_lstVlPndngTm = new List<object>();
    private Dictionary<Type, string> m_dctTpTpNmTbl = new Dictionary<Type, string>();
    private List<Type> m_lstTpThssSrlzd = new List<Type>();
    private Dictionary<object, string> m_ExprtObjNmTbl = new Dictionary<object, string>();
    public bool EmitTypeInfo;
    public bool EnableReferences = true;
    public string NamePrefix = "gc";
    private NamingOptions _ValSrlzPrm_;
    private SerializationContext _ValSrlzVrn_;
    public NameScope() : base() { }
    public NameScope(NameScope cntxt) : base() { m_SrlzCntxt = cntxt; }
    /// <summary>
    /// The name comes from this scope, then from the parent chain; otherwise it is built from the
    /// runtime type name and a per-scope counter. For example, the first Point gives "Point1" and a
    /// second, unequal Point gives "Point2". Lookups use the object's Equals, and a null val
    /// throws. The counter is shared with AssignExportName. Each new object is also queued for
    /// EnumerateReferencedObjects.
    /// </summary>
    public string AssignObjectName(object val)
    {
        if (m_dctVlGrfNmTbl.ContainsKey(val))
        {
            return m_dctVlGrfNmTbl[val];
        }
        else if ((m_SrlzCntxt != null) && (m_SrlzCntxt.IsObjectReferenced(val)))
        {
            return m_SrlzCntxt.GetObjectName(val);
        }
        else
        {
            string name = val.GetType().Name;
            int num = 0;
            if (m_dctVlTpNmCnt.ContainsKey(name))
            {
                num = m_dctVlTpNmCnt[name];
            }
            num++;
            m_dctVlTpNmCnt[name] = num;
            name = name + num.ToString();
            m_dctVlGrfNmTbl.Add(val, name);
            m_lstVlPndngTm.Add(val);
            return name;
        }
    }
    /// <summary>
    /// Checks this scope and then each parent in turn.
    /// </summary>
    public bool IsObjectReferenced(object val)
    {
        if (m_dctVlGrfNmTbl.ContainsKey(val))
        {
            return true;
        }
        else if (m_SrlzCntxt != null)
        {
            return m_SrlzCntxt.IsObjectReferenced(val);
        }
        return false;
    }
    /// <summary>
    /// Throws ArgumentException when no scope in the chain has named the object.
    /// </summary>
    public string GetObjectName(object val)
    {
        if (m_dctVlGrfNmTbl.ContainsKey(val))
        {
            return m_dctVlGrfNmTbl[val];
        }
        else if (m_SrlzCntxt != null)
        {
            return m_SrlzCntxt.GetObjectName(val);
        }
        throw new ArgumentException("Is not a referenced object.");
    }
    /// <summary>
    /// If nothing is pending, all of this scope's named objects are queued again, so a second call
    /// revisits them. The queue is then drained in rounds. Objects that the callback names through
    /// AssignObjectName join the queue and are handled in the next round, until a round adds
    /// nothing. For example, if visiting A names B, B is visited in round two. The snapshot array
    /// lets the callback add to the list while it is drained. Parent-scope objects are not visited.
    /// </summary>
    public void EnumerateReferencedObjects(Action<object> act)
    {
        if ((m_dctVlGrfNmTbl.Count == 0) || (act == null))
        {
            return;
        }
        if (m_lstVlPndngTm.Count == 0)
        {
            foreach (object val in m_dctVlGrfNmTbl.Keys)
            {
                m_lstVlPndngTm.Add(val);
            }
        }
        while (m_lstVlPndngTm.Count > 0)
        {
            object[] objs = m_lstVlPndngTm.ToArray();
            m_lstVlPndngTm.Clear();
            foreach (object obj in objs)
            {
                act.Invoke(obj);
            }
        }
    }
    /// <summary>
    /// Works like AssignObjectName and uses the same counter, but appends a non-empty file name
    /// after a dot, so "Image" plus the file name "logo" gives "Image1.logo". Exported objects are
    /// not queued for EnumerateReferencedObjects.
    /// </summary>
    public string AssignExportName(object val, string strFileName)
    {
        if (m_ExprtObjNmTbl.ContainsKey(val))
        {
            return m_ExprtObjNmTbl[val];
        }
        else if ((m_SrlzCntxt != null) && (m_SrlzCntxt.IsExported(val)))
        {
            return m_SrlzCntxt.GetExportedName(val);
        }
        else
        {
            string name = val.GetType().Name;
            int num = 0;
            if (m_dctVlTpNmCnt.ContainsKey(name))
            {
                num = m_dctVlTpNmCnt[name];
            }
            num++;
            m_dctVlTpNmCnt[name] = num;
            name = name + num.ToString();
            if ((strFileName != null) && (strFileName != string.Empty))
                name = name + "." + strFileName;
            m_ExprtObjNmTbl.Add(val, name);
            return name;
        }
    }
    public bool IsExported(object val)
    {
        if (m_ExprtObjNmTbl.ContainsKey(val))
        {
            return true;
        }
        if (m_SrlzCntxt != null)
        {
            return m_SrlzCntxt.IsExported(val);
        }
        return false;
    }
    public string GetExportedName(object val)
    {
        if (m_ExprtObjNmTbl.ContainsKey(val))
        {
            return m_ExprtObjNmTbl[val];
        }
        if (m_SrlzCntxt != null)
        {
            return m_SrlzCntxt.GetExportedName(val);
        }
        throw new Exception("Is not a exported file.");
    }
    /// <summary>
    /// Visits only this scope's exported objects, in dictionary order.
    /// </summary>
    public void EnumerateExportedFileObjects(Action<object> act)
    {
        if (act == null)
        {
            return;
        }
        foreach (KeyValuePair<object, string> pr in m_ExprtObjNmTbl)
        {
            act.Invoke(pr.Key);
        }
    }
    /// <summary>
    /// The attribute is read without inheritance and is used only when its TargetType is set; a
    /// non-empty Name then wins over TargetType.Name. On a clash with a name already used in this
    /// scope, the counter is appended to the CLR type name, not to the attribute name. For example,
    /// two types called Item get "Item" and then "Item1". Names used in parent scopes are not
    /// checked.
    /// </summary>
    public string AssignTypeName(Type tpType)
    {
        if (m_dctTpTpNmTbl.ContainsKey(tpType))
        {
            return m_dctTpTpNmTbl[tpType];
        }
        else if ((m_SrlzCntxt != null) && (m_SrlzCntxt.IsTypeImported(tpType)))
        {
            return m_SrlzCntxt.GetTypeName(tpType);
        }
        else
        {
            string name = tpType.Name;
            {
                object[] atts = tpType.GetCustomAttributes(typeof(TypeAttribute), false);
                if (atts != null && atts.Length > 0 && (atts[0] as TypeAttribute).TargetType != null)
                {
                    if (((atts[0] as TypeAttribute).Name != null) && ((atts[0] as TypeAttribute).Name != string.Empty))
                    {
                        name = (atts[0] as TypeAttribute).Name;
                    }
                    else
                    {
                        name = (atts[0] as TypeAttribute).TargetType.Name;
                    }
                }
            }
            int num = 0;
            while (m_dctTpTpNmTbl.ContainsValue(name))
            {
                num++;
                name = tpType.Name + num.ToString();
            }
            m_dctTpTpNmTbl.Add(tpType, name);
            // The list keeps registration order for EnumerateImportedTypes, which dictionary
            // enumeration does not promise.
            m_lstTpThssSrlzd.Add(tpType);
            return name;
        }
    }
    public bool IsTypeImported(Type tpType)
    {
        if (m_dctTpTpNmTbl.ContainsKey(tpType))
        {
            return true;
        }
        if (m_SrlzCntxt != null)
        {
            return m_SrlzCntxt.IsTypeImported(tpType);
        }
        return false;
    }

    public string GetTypeName(Type tpType)
    {
        if (m_dctTpTpNmTbl.ContainsKey(tpType))
        {
            return m_dctTpTpNmTbl[tpType];
        }
        else if (m_SrlzCntxt != null)
        {
            return m_SrlzCntxt.GetTypeName(tpType);
        }
        throw new ArgumentException("Is not a imported type.");
    }
    public void EnumerateImportedTypes(Action<Type> act)
    {
        if (act == null)
        {
            return;
        }
        for (int i = 0; i < m_lstTpThssSrlzd.Count; i++)
        {
            act.Invoke(m_lstTpThssSrlzd[i]);
        }
    }
    /// <summary>
    /// An unset child returns its parent's options without storing them, so it follows the parent;
    /// only the root scope creates and keeps its own instance. Assigning a value here overrides the
    /// parent for this scope.
    /// </summary>
    public NamingOptions Options
    {
        get
        {
            if (_ValSrlzPrm_ == null)
            {
                if (m_SrlzCntxt != null)
                {
                    return m_SrlzCntxt.Options;
                }
                _ValSrlzPrm_ = new NamingOptions();
            }
            return _ValSrlzPrm_;
        }
        set
        {
            _ValSrlzPrm_ = value;
        }
    }
    /// <summary>
    /// Resolved through the parent chain in the same way as Options.
    /// </summary>
    public SerializationContext Context
    {
        get
        {
            if (_ValSrlzVrn_ == null)
            {
                if (m_SrlzCntxt != null)
                {
                    return m_SrlzCntxt.Context;
                }
                _ValSrlzVrn_ = new SerializationContext();
            }
            return _ValSrlzVrn_;
        }
        set
        {
            _ValSrlzVrn_ = value;
        }
    }
}
