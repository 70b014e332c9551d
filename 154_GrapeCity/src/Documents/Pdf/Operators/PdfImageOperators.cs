/*
 * Represents drawing an image XObject, exposing it through IImageOperator and IPdfImageOperator.
 * DoImage holds a PdfImageObjectBase, while DoImageWrapper holds a PdfImageHandler and passes it
 * through the same interfaces. Bounds come from mapping the unit square through the flip matrix
 * combined with another matrix. GetBoundsEx combines it with Matrix, and GetContentStreamBoundsEx
 * combines it with the graphics state's current matrix. The name, resources and graphics state
 * come from DoXObject, and both image slots can be replaced through the interface setters.
 */
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Operators;

internal class DoImage : DoXObject, IPdfImageOperator, IImageOperator, IVisualOperator
{
    internal PdfImageObjectBase imageObject;

    internal DoImage(PdfName imageName, ContentStreamRenderer.GraphicsState graphicsState, PageResources resources, PdfImageObjectBase image)
        : base(imageName, graphicsState, resources)
    {
        this.imageObject = image;
    }

    public override void GetBoundsEx(out Quadrilateral bounds)
    {
        // Matrix3x2.Multiply(a, b) applies a first, so each corner of the unit square is flipped
        // and then mapped by Matrix. The result is a quadrilateral because the transform can
        // rotate or skew.
        var m = Matrix3x2.Multiply(
            ContentStreamRenderer.FlipMatrix, Matrix);
        bounds = m.Transform(new RectangleF(0, 0, 1, 1));
    }

    public Quadrilateral GetContentStreamBoundsEx()
    {
        // Same mapping as GetBoundsEx, but with GraphicsState.CurrentMatrix in place of Matrix.
        var m = Matrix3x2.Multiply(
            ContentStreamRenderer.FlipMatrix, GraphicsState.CurrentMatrix);
        return m.Transform(new RectangleF(0, 0, 1, 1));
    }

    public override string Desc
    {
        get
        {
            string desc = string.Format("Draw Image [{0}]", this.XObjectName);
            // The PDF ID is appended only when an image object is attached. Without one the text
            // is just, for example, "Draw Image [Im1]".
            if (imageObject != null)
            {
                desc += string.Format(" PDF ID: [{0}]", this.imageObject.ObjID);
            }
            return desc;
        }
    }

    PdfImageBase IImageOperator.Image
    {
        get { return imageObject; }
    }

    Matrix3x2 IImageOperator.Matrix
    {
        get { return Matrix; }
    }

    Matrix3x2 IImageOperator.Transform
    {
        get { return GraphicsState.CurrentMatrix; }
    }

    ContentStreamRenderer.GraphicsState IPdfImageOperator.Options
    {
        get { return GraphicsState; }
    }

    PdfImageObjectBase IPdfImageOperator.ImageObject
    {
        get { return imageObject; }
        // Replacing the image object here also changes what IImageOperator.Image and Desc report.
        set { imageObject = value; }
    }

    PageResources IPdfImageOperator.Resources
    {
        get { return Resources2; }
    }

    PdfName IPdfImageOperator.ImageName
    {
        get { return XObjectName; }
        set { XObjectName = value; }
    }
}

internal class DoImageWrapper : DoXObject, IPdfImageOperator, IImageOperator, IVisualOperator
{
    internal PdfImageHandler imageHandler;

    internal DoImageWrapper(PdfName imageName, ContentStreamRenderer.GraphicsState graphicsState, PageResources resources, PdfImageHandler image)
        : base(imageName, graphicsState, resources)
    {
        this.imageHandler = image;
    }

    public override void GetBoundsEx(out Quadrilateral bounds)
    {
        var m = Matrix3x2.Multiply(ContentStreamRenderer.FlipMatrix, Matrix);
        bounds = m.Transform(new RectangleF(0, 0, 1, 1));
    }

    public override string Desc
    {
        get
        {
            return string.Format("Draw Image Wrapper [{0}]", XObjectName);
        }
    }

    public override bool IsSame(OperatorBase other)
    {
        var op = other as DoImageWrapper;
        // Only reference equality of the handler is checked: XObjectName and the matrices are not
        // compared, and base.IsSame is not called.
        return (op != null && imageHandler == op.imageHandler);
    }

    PdfImageBase IImageOperator.Image
    {
        get { return imageHandler; }
    }

    Matrix3x2 IImageOperator.Matrix
    {
        get { return Matrix; }
    }

    Matrix3x2 IImageOperator.Transform
    {
        get { return GraphicsState.CurrentMatrix; }
    }

    ContentStreamRenderer.GraphicsState IPdfImageOperator.Options
    {
        get { return GraphicsState; }
    }

    PdfImageObjectBase IPdfImageOperator.ImageObject
    {
        get { return imageHandler; }
        // Assigning a PdfImageObjectBase that is not a PdfImageHandler throws
        // InvalidCastException.
        set { imageHandler = (PdfImageHandler)value; }
    }

    PageResources IPdfImageOperator.Resources
    {
        get { return Resources2; }
    }

    PdfName IPdfImageOperator.ImageName
    {
        get { return XObjectName; }
        set { XObjectName = value; }
    }
}
