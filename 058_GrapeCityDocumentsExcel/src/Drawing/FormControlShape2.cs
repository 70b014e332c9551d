/*
 * Adapts a form-control core to the shape interface, while the control itself lives in the
 * parent's Controls collection and is found by the core's name. Formatting members such as fill,
 * line, text frame and 3-D throw NotSupportedException, and rotation always reads 0. Duplicating
 * and building connector shapes are passed, with the found control, to the static
 * ShapeFactory.Factory, which needs to be assigned first.
 */
using System;
using GrapeCity.Documents.Excel.Forms;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class FormControlShape2 : ShapeBase2, IControlShape
  {
    public FormControlShape Core => owner as FormControlShape;

    public override IAdjustments Adjustments => throw new NotSupportedException();

    public override IFillFormat Fill => throw new NotSupportedException();

    public override IPictureFormat PictureFormat => throw new NotSupportedException();

    public override IConnectorFormat ConnectorFormat => throw new NotSupportedException();

    public override ILineFormat Line => throw new NotSupportedException();

    public override ITextFrame TextFrame => throw new NotSupportedException();

    public override ShapeType Type 
    { 
      get => Core.Type;
      protected set => Core.Type = value;
    }

    public override double Rotation { get => 0; set => throw new NotSupportedException(); }

    public override IThreeDFormat ThreeD => throw new NotSupportedException();

    public override IControl Control => GetControl();

    private IControl GetControl()
    {
      // If no control carries the core's name, the shape counts as disposed and
      // ObjectDisposedException is thrown with the shape's name.
      IControl ret = Parent.Controls[Core.Name];
      if (ret == null)
      {
        throw new ObjectDisposedException(Name);
      }
      return ret;
    }

    public override IShape Duplicate()
    {
      IControl control = GetControl();
      return ShapeFactory.Factory.GetShape(control);
    }

    public ShapeBase CreateConnector(DrawingContext context, FormControlShape controlShape, int rowOffset, int columnOffset)
    {
      IControl control = GetControl();
      return ShapeFactory.Factory.CreateControlShape(control, context, controlShape, rowOffset, columnOffset);
    }

    public void DeleteControl()
    {
      IControl control = GetControl();
      if (control != null)
      {
        control.Delete();
      }
    }
  }
}
