using System;
using System.Collections.Generic;
using DynamicProperty = GrapeCity.Framework.Spread.InputMan.CellType.Dynamic.DynamicProperty;
using DynamicTypeInfo = GrapeCity.Framework.Spread.InputMan.CellType.Dynamic.DynamicType;

/// <summary>
/// The objects an element carries beside itself (a dynamic property store, element-specific
/// services), which IChaos.Query searches from the last added. Attachable ones are told when
/// they join or leave an element.
/// </summary>
internal interface SpecialityCollectionBase
{
    int Count { get; }

    object this[int index] { get; }

    bool IsReadOnly { get; }

    void Add(object speciality);

    void Remove(object speciality);

    void RemoveAt(int index);

    void Clear();

    bool Contains(object speciality);

    int IndexOf(object speciality);
}

/// <summary>A speciality that is told when it is added to an element and removed from it.</summary>
internal interface IAttachable
{
    void Attach(GrapeCity.Framework.Views.IElement element);

    void Detach(GrapeCity.Framework.Views.IElement element);
}

/// <summary>Values kept by numeric id (an environment variable's Id); an id never set reads null.</summary>
internal sealed class IdIndexedStore
{
    private object[] _values = new object[0];

    public object this[int id]
    {
        get { return id < _values.Length ? _values[id] : null; }
        set
        {
            if (id >= _values.Length)
                Array.Resize(ref _values, Math.Max(id + 1, _values.Length * 2));
            _values[id] = value;
        }
    }
}

/// <summary>
/// The dynamic property values an element holds. A property that was never set reads its
/// declared default.
/// </summary>
internal class DynamicPropertyStore
{
    public static readonly DynamicTypeInfo bup = DynamicTypeInfo.Declare(typeof(DynamicPropertyStore));

    private readonly Dictionary<DynamicProperty, object> _values = new Dictionary<DynamicProperty, object>();

    public virtual DynamicTypeInfo GetDynamicType()
    {
        return bup;
    }

    public object this[DynamicProperty property]
    {
        get
        {
            object value;
            return _values.TryGetValue(property, out value) ? value : property.GetPropertyMetadata(GetDynamicType()).DefaultValue;
        }
        set { _values[property] = value; }
    }
}

/// <summary>A set of on/off states of an element or editor, one bit each.</summary>
internal struct FlagSet
{
    [Flags]
    internal enum EditorFlag : uint
    {
        a = 1u << 0,
        Visible2 = 1u << 1,
        InLayout = 1u << 2,
        HideSelection = 1u << 3,
        UseSystemPasswordChar = 1u << 4,
        InTextChanging = 1u << 5,
        AllowTab = 1u << 6,
        SkipMouseDown = 1u << 7,
        ResetUndo = 1u << 8,
        ReadOnly = 1u << 9,
        Modified = 1u << 10,
        LengthAsByte = 1u << 11,
        HighlightText = 1u << 12,
    }

    private EditorFlag _value;

    public FlagSet(EditorFlag initial)
    {
        _value = initial;
    }

    public bool this[EditorFlag flag]
    {
        get { return (_value & flag) == flag; }
        set { _value = value ? _value | flag : _value & ~flag; }
    }
}

/// <summary>An element (or its speciality) that carries out the commands routed to it.</summary>
internal interface ICommandTarget
{
    void PreviewExecuteElementCommand(CommandEventArgs e, RoutingContext context);

    void ExecuteElementCommand(CommandEventArgs e, RoutingContext context);
}

/// <summary>An element that finds the element under a point itself (VisualElement.HitTest asks for it first).</summary>
internal interface HitTester
{
    GrapeCity.Framework.Views.IElement HitTest(System.Drawing.Point point);
}

/// <summary>An element container that is a window: the control that hosts it.</summary>
internal interface IHostControl
{
    System.Windows.Forms.Control Control { get; }
}
