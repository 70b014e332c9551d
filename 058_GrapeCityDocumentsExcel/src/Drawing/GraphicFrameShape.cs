/*
 * Represents a graphic frame shape whose position lives in a grouped model. ApplyModelExtras keeps
 * the incoming model and, when the shape sits in a group, converts the model's offset and extent
 * from the group's child coordinate space into sheet points. CreateModelExtras writes the current
 * Left, Top, Width and Height back into that same model before handing it out, so the two calls
 * form a load/save pair.
 */
using System;
using System.Globalization;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel.Drawing
{
    class GraphicFrameShape : ShapeBase
    {
        ShapeGroup2 _textLink;

        public GraphicFrameShape(DrawingContext parent) : base(parent)
        {
        }

        public GraphicFrameShape(DrawingContext parent, string text, double left = 0.0, double top = 0.0, double width = 0.0, double height = 0.0) : base(parent, text, left, top, width, height)
        {
        }

        internal override void ApplyModelExtras(ShapeBase3 taparser, WorkbookContext3 workbook)
        {
            // Kept even when Parent is null, and set to null for other model types, since
            // CreateModelExtras returns it later.
            _textLink = taparser as ShapeGroup2;
            if (Parent == null) return;
            if (taparser is ShapeGroup2)
            {
                ShapeGroup2 textlink = (ShapeGroup2)taparser;
                if (textlink.Reference != null && textlink.Reference.Geometry != null && textlink.Reference.Geometry.DataSource != null)
                {
                    LineEndSettings layout = textlink.Reference.Geometry.DataSource;
                    // Scale is the group's size in EMU over its child extent, e.g. 2000000 EMU
                    // wide over a child extent of 1000000 gives ScaleX 2.
                    ScaleX = (double)FormulaUtil.PointsToEmu(ParentGroup.Width) / (double)ParentGroup.IsFullSheet.ShapeData.RootNode.EndTail.Low;
                    ScaleY = (double)FormulaUtil.PointsToEmu(ParentGroup.Height) / (double)ParentGroup.IsFullSheet.ShapeData.RootNode.EndTail.High;
                    if (layout.HeadStyle != null)
                    {
                        // Offset is measured from the group's child origin, scaled, converted to
                        // points and shifted by the group's position; with ScaleX 2, a child
                        // offset of 300000 against an origin of 100000 gives 400000 EMU past the
                        // group's Left.
                        Left = FormulaUtil.EmuToPoints((long)((layout.HeadStyle.Low - ParentGroup.IsFullSheet.ShapeData.RootNode.EndHead.Low) * ScaleX)) + ParentGroup.Left;
                        Top = FormulaUtil.EmuToPoints((long)((layout.HeadStyle.High - ParentGroup.IsFullSheet.ShapeData.RootNode.EndHead.High) * ScaleY)) + ParentGroup.Top;
                    }
                    ApplySize(layout.TailStyle);
                }
            }
        }

        internal override ShapeBase3 CreateModelExtras(WorkbookContext3 workbook, bool clone = true)
        {
            if (Parent != null && _textLink != null && _textLink.Reference != null && _textLink.Reference.Geometry != null && _textLink.Reference.Geometry.DataSource != null)
            {
                _textLink.Reference.Geometry.DataSource.HeadStyle = CreatePositionModel(Left, Top);
                _textLink.Reference.Geometry.DataSource.TailStyle = CreateSizeModel(Width, Height);
            }
            // Without a stored ShapeGroup2 there is nothing to return, so the result is null.
            if (_textLink != null)
            {
                // As in the other shapes, false returns a copy and true returns the stored model
                // itself.
                if (!clone) return _textLink.Clone();
                else return _textLink;
            }
            return null;
        }

        protected override void ValidateUniqueName(string name)
        {
            if (!IsNameAvailable(name))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ExceptionInvalidArgumentDuplicateName2, "shape", name, Sheet.Name));
            }
        }

        public override ShapeBase CreateOnSheet(DrawingContext parent)
        {
            // The new shape is filled from a model created with the clone flag false rather than
            // from this shape's stored model object.
            var shape = new GraphicFrameShape(parent);
            var model = Create(OwnerWorksheet.Workbook, false);
            shape.Apply(model, parent.Workbook);
            return shape;
        }
    }
}
