/*
 * Declares the shared types of the theming library: enums for theme families, visual styles and
 * option values, flag bits for theme items, the serialization contracts, and the callback and
 * factory delegates. None of these types holds state or logic. Behavior lives in the classes that
 * use them.
 */
namespace C1.Win.C1Themes
{
    /// <summary>
    /// None is 0, so a field of this type that was never assigned reads as None.
    /// </summary>
    public enum ThemeFamily
    {
        None = 0,
        Material = 1,
        Office2007 = 2,
        Office2010 = 3,
        Office2013 = 4,
        Office2016 = 5,
        VS2013 = 6,
        Windows8 = 7,
    }
    /// <summary>
    /// The bits overlap. InitChildren is 3, which contains the FixedChildren bit 1, so a value of
    /// InitChildren also passes a HasFlag(FixedChildren) test. FixedTree uses the separate bit 4.
    /// </summary>
    [System.FlagsAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public enum ThemeItemAttrs
    {
        None = 0,
        InitChildren = 3,
        FixedChildren = 1,
        FixedTree = 4,
    }
    /// <summary>
    /// Receives one theme item plus caller-chosen data of type T, so a single callback signature
    /// can carry any context. The meaning of the returned bool is set by the code that invokes it.
    /// </summary>
    public delegate bool ThemeItemIterate<T>(ThemeItem themeItem, T callbackData);
    /// <summary>
    /// Custom is 0, the default for an unassigned value. Each member has an explicit number, so
    /// reordering the declarations does not change their numeric values.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public enum ThemeVisualStyle
    {
        Custom = 0,
        System = 1,
        Office2007Blue = 2,
        Office2007Black = 3,
        Office2007Silver = 4,
        Office2010Blue = 5,
        Office2010Black = 6,
        Office2010Silver = 7,
        Windows7 = 8,
        WinXPBlue = 9,
        WinXPSilver = 10,
        WinXPOlive = 11,
        Royale = 12,
        Yahoo = 13,
        Aero = 14,
        Office2003Blue = 15,
        Office2003Olive = 16,
        Office2003Silver = 17,
        OfficeXP = 18,
        Classic = 19,
        WindowsXP = 20,
    }
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public enum TreeViewBorderStyleEnum
    {
        ColumnsHeaderOnly = 0,
        None = 1,
        ColumnsLineOnly = 2,
        Full = 3,
    }
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public enum ValueSource
    {
        None = 0,
        Const = 1,
        Ref = 2,
        ParentRef = 3,
        Default = 4,
        DifferentSources = 5,
    }
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public enum WeekTabStyle
    {
        Office2007 = 0,
        Office2016 = 1,
    }
}
namespace C1.Win.C1Themes.Serialization
{
    /// <summary>
    /// Adds a settable Name to the ISerializable contract.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public interface INamedSerializable : C1.Win.C1Themes.Serialization.ISerializable
    {
        string Name { get; set; }
    }
    /// <summary>
    /// Each member receives the Serializer, so an implementation reads and writes its properties
    /// through that object. ReadProp is given a property name, its type and an object name on each
    /// call.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public interface ISerializable
    {
        void AfterDeserialization(C1.Win.C1Themes.Serialization.Serializer serializer);
        void ReadProp(C1.Win.C1Themes.Serialization.Serializer serializer, string propName, System.Type type, string objectName);
        void Reset();
        void Write(C1.Win.C1Themes.Serialization.Serializer serializer);
    }
    /// <summary>
    /// Converts a value to and from a single string, with the Serializer passed in both directions.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public interface ISerializableAsString
    {
        void FromString(C1.Win.C1Themes.Serialization.Serializer serializer, string value);
        string ToString(C1.Win.C1Themes.Serialization.Serializer serializer);
    }
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public delegate void ResolveReferenceDelegate(C1.Win.C1Themes.Serialization.Serializer serializer, C1.Win.C1Themes.Serialization.ResolveReferenceEventArgs e);
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public delegate void SetReferenceDelegate(C1.Win.C1Themes.Serialization.Serializer serializer, object reference);
}
namespace C1.Win.C1Themes.Utils
{
    /// <summary>
    /// Parameterless factory typed only as returning object, so callers must cast the result.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public delegate object CreateObjectDelegate();
}
namespace GrapeCity.Common.Resources
{
    internal enum ResourceCategory
    {
        General = 0,
        Strings2 = 1,
        Images = 2,
    }
    internal enum ResourceKind
    {
        Text = 0,
        Image = 1,
        Icon2 = 2,
        Font = 3,
        Sound = 4,
        Binary = 5,
    }
}
