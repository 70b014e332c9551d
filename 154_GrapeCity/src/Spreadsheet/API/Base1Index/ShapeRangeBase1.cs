/*
 * Adapts a range of shapes for callers that count from one, forwarding nearly every property and
 * command to the inner range. Integer lookup shifts the index down by one, and ZOrderPosition
 * shifts up by one. Sizes, positions, rotation and increments are passed without change. Shapes,
 * groups, group items, nodes and other ranges are returned in new ShapeBase1, GroupShapeBase1,
 * GroupShapesBase1, ShapeNodesBase1 or ShapeRangeBase1 wrappers. Format objects such as Fill, Line
 * and Shadow come back as the inner range returns them. Parent, ParentGroup, Group, Regroup and
 * Ungroup return null when the inner call does.
 */
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.API.Base1Index;

internal sealed class ShapeRangeBase1 : IShapeRange, IShapeBase
{
    /// <summary>
    /// The zero-based shape range behind this adapter; it is set once in the constructor and used
    /// by every member.
    /// </summary>
    private IShapeRange _shapeRange;

    public ShapeRangeBase1(IShapeRange shapeRange)
    {
        _shapeRange = shapeRange;
    }

    /// <summary>
    /// Index n returns inner shape n - 1 wrapped in a new ShapeBase1, so valid indexes run from 1
    /// to Count, and each read yields a distinct wrapper object.
    /// </summary>
    public IShape this[int index]
    {
        get
        {
            return new ShapeBase1(_shapeRange[index - 1]);
        }
    }

    /// <summary>
    /// Name lookup needs no index shift; the name is passed as given, and the result is wrapped the
    /// same way.
    /// </summary>
    public IShape this[string name]
    {
        get
        {
            return new ShapeBase1(_shapeRange[name]);
        }
    }

    public int Count
    {
        get
        {
            return _shapeRange.Count;
        }
    }

    /// <summary>
    /// Adjustments is returned from the inner range with no index translation in this class.
    /// </summary>
    public IArray<double> Adjustments
    {
        get
        {
            return _shapeRange.Adjustments;
        }
    }

    public string AlternativeText
    {
        get
        {
            return _shapeRange.AlternativeText;
        }

        set
        {
            _shapeRange.AlternativeText = value;
        }
    }

    public AutoShapeType AutoShapeType
    {
        get
        {
            return _shapeRange.AutoShapeType;
        }

        set
        {
            _shapeRange.AutoShapeType = value;
        }
    }

    public ICalloutFormat Callout
    {
        get
        {
            return _shapeRange.Callout;
        }
    }

    public bool Child
    {
        get
        {
            return _shapeRange.Child;
        }
    }

    public int ConnectionSiteCount
    {
        get
        {
            return _shapeRange.ConnectionSiteCount;
        }
    }

    public bool Connector
    {
        get
        {
            return _shapeRange.Connector;
        }
    }

    public IConnectorFormat ConnectorFormat
    {
        get
        {
            return _shapeRange.ConnectorFormat;
        }
    }

    public IFillFormat Fill
    {
        get
        {
            return _shapeRange.Fill;
        }
    }

    public IGlowFormat Glow
    {
        get
        {
            return _shapeRange.Glow;
        }
    }

    /// <summary>
    /// Each read wraps the inner group items in a new GroupShapesBase1.
    /// </summary>
    public IGroupShapes GroupItems
    {
        get
        {
            return new GroupShapesBase1(_shapeRange.GroupItems);
        }
    }

    public double Height
    {
        get
        {
            return _shapeRange.Height;
        }

        set
        {
            _shapeRange.Height = value;
        }
    }

    public bool HorizontalFlip
    {
        get
        {
            return _shapeRange.HorizontalFlip;
        }
    }

    public int ID
    {
        get
        {
            return _shapeRange.ID;
        }
    }

    public double Left
    {
        get
        {
            return _shapeRange.Left;
        }

        set
        {
            _shapeRange.Left = value;
        }
    }

    public ILineFormat Line
    {
        get
        {
            return _shapeRange.Line;
        }
    }

    public bool LockAspectRatio
    {
        get
        {
            return _shapeRange.LockAspectRatio;
        }

        set
        {
            _shapeRange.LockAspectRatio = value;
        }
    }

    /// <summary>
    /// Nodes are wrapped in a fresh ShapeNodesBase1 on each read.
    /// </summary>
    public IShapeNodes Nodes
    {
        get
        {
            return new ShapeNodesBase1(_shapeRange.Nodes);
        }
    }

    public IShape Parent
    {
        get
        {
            // The null check makes a shape with no parent report null instead of a wrapper around
            // null, so callers can test the result directly.
            IShape parent = _shapeRange.Parent;
            if (parent != null)
            {
                return new ShapeBase1(parent);
            }

            return null;
        }
    }

    public IGroupShape ParentGroup
    {
        get
        {
            // Uses the same null handling as Parent, with a GroupShapeBase1 wrapper.
            IGroupShape parentGroup = _shapeRange.ParentGroup;
            if (parentGroup != null)
            {
                return new GroupShapeBase1(parentGroup);
            }

            return null;
        }
    }

    public IReflectionFormat Reflection
    {
        get
        {
            return _shapeRange.Reflection;
        }
    }

    public double Rotation
    {
        get
        {
            return _shapeRange.Rotation;
        }

        set
        {
            _shapeRange.Rotation = value;
        }
    }

    public IShadowFormat Shadow
    {
        get
        {
            return _shapeRange.Shadow;
        }
    }

    public ShapeStyle ShapeStyle
    {
        get
        {
            return _shapeRange.ShapeStyle;
        }

        set
        {
            _shapeRange.ShapeStyle = value;
        }
    }

    public ISoftEdgeFormat SoftEdge
    {
        get
        {
            return _shapeRange.SoftEdge;
        }
    }

    public string Title
    {
        get
        {
            return _shapeRange.Title;
        }

        set
        {
            _shapeRange.Title = value;
        }
    }

    public double Top
    {
        get
        {
            return _shapeRange.Top;
        }

        set
        {
            _shapeRange.Top = value;
        }
    }

    public ShapeType Type
    {
        get
        {
            return _shapeRange.Type;
        }
    }

    public bool VerticalFlip
    {
        get
        {
            return _shapeRange.VerticalFlip;
        }
    }

    public bool Visible
    {
        get
        {
            return _shapeRange.Visible;
        }

        set
        {
            _shapeRange.Visible = value;
        }
    }

    public double Width
    {
        get
        {
            return _shapeRange.Width;
        }

        set
        {
            _shapeRange.Width = value;
        }
    }

    /// <summary>
    /// Read-only and offset by one: a shape at inner position 0 reports 1. The inner value is read
    /// on every call, so z-order changes show up without any cached state here.
    /// </summary>
    public int ZOrderPosition
    {
        get
        {
            return _shapeRange.ZOrderPosition + 1;
        }
    }

    public ITextEffectFormat TextEffect
    {
        get
        {
            return _shapeRange.TextEffect;
        }
    }

    public ITextFrame TextFrame
    {
        get
        {
            return _shapeRange.TextFrame;
        }
    }

    public IBindings Bindings
    {
        get
        {
            return _shapeRange.Bindings;
        }
    }

    public bool Regroupable
    {
        get
        {
            return _shapeRange.Regroupable;
        }
    }

    public Moving CanMove
    {
        get
        {
            return _shapeRange.CanMove;
        }

        set
        {
            _shapeRange.CanMove = value;
        }
    }

    public Sizing CanSize
    {
        get
        {
            return _shapeRange.CanSize;
        }

        set
        {
            _shapeRange.CanSize = value;
        }
    }

    public bool CanRotate
    {
        get
        {
            return _shapeRange.CanRotate;
        }

        set
        {
            _shapeRange.CanRotate = value;
        }
    }

    public IControlFormat ControlFormat
    {
        get
        {
            return _shapeRange.ControlFormat;
        }
    }

    public IPictureFormat PictureFormat
    {
        get
        {
            return _shapeRange.PictureFormat;
        }
    }

    /// <summary>
    /// Align and Distribute hand their arguments straight to the inner range.
    /// </summary>
    public void Align(AlignCommand alignCmd)
    {
        _shapeRange.Align(alignCmd);
    }

    public void Apply()
    {
        _shapeRange.Apply();
    }

    public void Delete()
    {
        _shapeRange.Delete();
    }

    public void Distribute(bool horizontal = true)
    {
        _shapeRange.Distribute(horizontal);
    }

    /// <summary>
    /// The copy is returned as a new ShapeRangeBase1, so it is indexed from one like this range.
    /// </summary>
    public IShapeRange Duplicate()
    {
        return new ShapeRangeBase1(_shapeRange.Duplicate());
    }

    public void Flip(bool horizontal = true)
    {
        // Flip, ScaleHeight, ScaleWidth and Select call through IShapeBase, which reaches the
        // member whether the inner range implements it implicitly or explicitly.
        IShapeRange shapeRange = _shapeRange;
        ((IShapeBase)shapeRange).Flip(horizontal);
    }

    public IGroupShape Group(bool rtlReposition = false)
    {
        // A null from the inner Group is passed on as null; otherwise the new group is wrapped in
        // a GroupShapeBase1.
        IGroupShape groupShape = _shapeRange.Group(rtlReposition);
        if (groupShape != null)
        {
            return new GroupShapeBase1(groupShape);
        }

        return null;
    }

    /// <summary>
    /// Increments are forwarded as given; a negative value is passed on unchanged, and its effect
    /// is decided by the inner range.
    /// </summary>
    public void IncrementLeft(int increment)
    {
        _shapeRange.IncrementLeft(increment);
    }

    public void IncrementRotation(double increment)
    {
        _shapeRange.IncrementRotation(increment);
    }

    public void IncrementTop(int increment)
    {
        _shapeRange.IncrementTop(increment);
    }

    public void PickUp()
    {
        _shapeRange.PickUp();
    }

    public IShapeRange Regroup(bool rtlReposition = false)
    {
        // A null result from the inner Regroup is returned as null; any other range is wrapped in
        // a new ShapeRangeBase1.
        IShapeRange shapeRange = _shapeRange.Regroup(rtlReposition);
        if (shapeRange != null)
        {
            return new ShapeRangeBase1(shapeRange);
        }

        return null;
    }

    public void RerouteConnections()
    {
        _shapeRange.RerouteConnections();
    }

    /// <summary>
    /// The factor, relativeToOriginalSize flag and anchor are forwarded untouched; when no anchor
    /// is given, ScaleFrom.TopLeft is used.
    /// </summary>
    public void ScaleHeight(double factor, bool relativeToOriginalSize, ScaleFrom scale = ScaleFrom.TopLeft)
    {
        IShapeRange shapeRange = _shapeRange;
        ((IShapeBase)shapeRange).ScaleHeight(factor, relativeToOriginalSize, scale);
    }

    public void ScaleWidth(double factor, bool relativeToOriginalSize, ScaleFrom scale = ScaleFrom.TopLeft)
    {
        IShapeRange shapeRange = _shapeRange;
        ((IShapeBase)shapeRange).ScaleWidth(factor, relativeToOriginalSize, scale);
    }

    public void Select(bool replace = true)
    {
        IShapeRange shapeRange = _shapeRange;
        ((IShapeBase)shapeRange).Select(replace);
    }

    public void SetShapesDefaultProperties()
    {
        _shapeRange.SetShapesDefaultProperties();
    }

    public IShapeRange Ungroup(bool rtlReposition = false)
    {
        // Ungroup is reached through IShapeBase; null is returned as null, and a non-null range
        // gets a new ShapeRangeBase1.
        IShapeRange shapeRange = ((IShapeBase)_shapeRange).Ungroup(rtlReposition);
        if (shapeRange != null)
        {
            return new ShapeRangeBase1(shapeRange);
        }

        return null;
    }

    public void Unselect()
    {
        _shapeRange.Unselect();
    }

    /// <summary>
    /// The command is forwarded as given; ZOrderPosition reads the inner position on each call, so
    /// no value needs updating here.
    /// </summary>
    public void ZOrder(ZOrderCommand zOrderCmd)
    {
        _shapeRange.ZOrder(zOrderCmd);
    }
}
