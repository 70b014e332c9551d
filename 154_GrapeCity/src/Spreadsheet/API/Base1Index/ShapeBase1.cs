using System;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.API.Base1Index;

/// <summary>
/// One-based view of a shape. Shapes, groups, ranges, nodes and cells reached through it are
/// rewrapped so they stay one-based, and ZOrderPosition is shifted by one; formatting objects and
/// geometry pass straight through.
/// </summary>
internal class ShapeBase1 : IShape
{
    private protected IShape _shape;

    public ShapeBase1(IShape shape)
    {
        _shape = shape;
    }

    public IRange BottomRightCell
    {
        get
        {
            IRange cell = _shape.BottomRightCell;
            return cell != null ? new RangeBase1(cell) : null;
        }
    }

    public IRange TopLeftCell
    {
        get
        {
            IRange cell = _shape.TopLeftCell;
            return cell != null ? new RangeBase1(cell) : null;
        }
    }

    public double Top { get => _shape.Top; set => _shape.Top = value; }
    public double Left { get => _shape.Left; set => _shape.Left = value; }
    public double Width { get => _shape.Width; set => _shape.Width = value; }
    public double Height { get => _shape.Height; set => _shape.Height = value; }
    public bool Visible { get => _shape.Visible; set => _shape.Visible = value; }
    public bool Locked { get => _shape.Locked; set => _shape.Locked = value; }
    public bool PrintObject { get => _shape.PrintObject; set => _shape.PrintObject = value; }
    public Placement Placement { get => _shape.Placement; set => _shape.Placement = value; }
    public int ZOrderPosition => _shape.ZOrderPosition + 1;
    public string Name { get => _shape.Name; set => _shape.Name = value; }

    public IArray<double> Adjustments => _shape.Adjustments;
    public string AlternativeText { get => _shape.AlternativeText; set => _shape.AlternativeText = value; }
    public AutoShapeType AutoShapeType { get => _shape.AutoShapeType; set => _shape.AutoShapeType = value; }
    public ICalloutFormat Callout => _shape.Callout;
    public bool Child => _shape.Child;
    public int ConnectionSiteCount => _shape.ConnectionSiteCount;
    public bool Connector => _shape.Connector;
    public IConnectorFormat ConnectorFormat => _shape.ConnectorFormat;
    public IFillFormat Fill => _shape.Fill;
    public IGlowFormat Glow => _shape.Glow;
    public IGroupShapes GroupItems => new GroupShapesBase1(_shape.GroupItems);
    public bool HorizontalFlip => _shape.HorizontalFlip;
    public int ID => _shape.ID;
    public ILineFormat Line => _shape.Line;
    public bool LockAspectRatio { get => _shape.LockAspectRatio; set => _shape.LockAspectRatio = value; }
    public IShapeNodes Nodes => new ShapeNodesBase1(_shape.Nodes);

    public IShape Parent
    {
        get
        {
            IShape parent = _shape.Parent;
            return parent != null ? new ShapeBase1(parent) : null;
        }
    }

    public IGroupShape ParentGroup
    {
        get
        {
            IGroupShape parentGroup = _shape.ParentGroup;
            return parentGroup != null ? new GroupShapeBase1(parentGroup) : null;
        }
    }

    public IPictureFormat PictureFormat => _shape.PictureFormat;
    public IReflectionFormat Reflection => _shape.Reflection;
    public double Rotation { get => _shape.Rotation; set => _shape.Rotation = value; }
    public IShadowFormat Shadow => _shape.Shadow;
    public ShapeStyle ShapeStyle { get => _shape.ShapeStyle; set => _shape.ShapeStyle = value; }
    public ISoftEdgeFormat SoftEdge => _shape.SoftEdge;
    public string Title { get => _shape.Title; set => _shape.Title = value; }
    public ShapeType Type => _shape.Type;
    public bool VerticalFlip => _shape.VerticalFlip;
    public ITextEffectFormat TextEffect => _shape.TextEffect;
    public ITextFrame TextFrame => _shape.TextFrame;
    public IBindings Bindings => _shape.Bindings;
    public bool Regroupable => _shape.Regroupable;
    public Moving CanMove { get => _shape.CanMove; set => _shape.CanMove = value; }
    public Sizing CanSize { get => _shape.CanSize; set => _shape.CanSize = value; }
    public bool CanRotate { get => _shape.CanRotate; set => _shape.CanRotate = value; }
    public IControlFormat ControlFormat => _shape.ControlFormat;

    public IThreeDFormat ThreeD => _shape.ThreeD;
    public bool Selected => _shape.Selected;
    public string Formula { get => _shape.Formula; set => _shape.Formula = value; }
    public bool IsEditing { get => _shape.IsEditing; set => _shape.IsEditing = value; }
    public bool IsEditingText { get => _shape.IsEditingText; set => _shape.IsEditingText = value; }
    public bool LockedText { get => _shape.LockedText; set => _shape.LockedText = value; }
    public IHyperlink Hyperlink => _shape.Hyperlink;
    public FormControl FormControlType => _shape.FormControlType;

    /// <summary>
    /// Handlers attach to the wrapped shape itself, as in FormControlBase1.Click.
    /// </summary>
    public event EventHandler<ShapeEventArgs> Action
    {
        add => _shape.Action += value;
        remove => _shape.Action -= value;
    }

    public void Apply() => _shape.Apply();
    public void Delete() => _shape.Delete();
    public void Flip(bool horizontal = true) => _shape.Flip(horizontal);
    public void IncrementLeft(int increment) => _shape.IncrementLeft(increment);
    public void IncrementRotation(double increment) => _shape.IncrementRotation(increment);
    public void IncrementTop(int increment) => _shape.IncrementTop(increment);
    public void PickUp() => _shape.PickUp();
    public void RerouteConnections() => _shape.RerouteConnections();
    public void ScaleHeight(double factor, bool relativeToOriginalSize, ScaleFrom scale = ScaleFrom.TopLeft) => _shape.ScaleHeight(factor, relativeToOriginalSize, scale);
    public void ScaleWidth(double factor, bool relativeToOriginalSize, ScaleFrom scale = ScaleFrom.TopLeft) => _shape.ScaleWidth(factor, relativeToOriginalSize, scale);
    public void Select(bool replace = true) => _shape.Select(replace);
    public void Unselect() => _shape.Unselect();
    public void SetShapesDefaultProperties() => _shape.SetShapesDefaultProperties();

    public IShapeRange Ungroup(bool rtlReposition = false)
    {
        IShapeRange shapeRange = _shape.Ungroup(rtlReposition);
        return shapeRange != null ? new ShapeRangeBase1(shapeRange) : null;
    }

    public void ZOrder(ZOrderCommand zOrderCmd) => _shape.ZOrder(zOrderCmd);
    public void Cut() => _shape.Cut();
    public void Copy() => _shape.Copy();

    public IShape Duplicate()
    {
        IShape shape = _shape.Duplicate();
        return shape != null ? new ShapeBase1(shape) : null;
    }

    public void CopyPicture(CopyPictureFormat format) => _shape.CopyPicture(format);
}
