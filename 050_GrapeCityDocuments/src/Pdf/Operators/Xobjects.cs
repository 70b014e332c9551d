using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.Operators
{
    /// <summary>
    /// Represents InlineImage operator.
    /// </summary>
    public class InlineImage : OperatorBase, IImageOperator, IVisualOperator
    {
        internal readonly PdfInlineImage ImageData;
        internal readonly ContentInterpreterBase.GraphicsState GraphicsState;

        internal InlineImage(PdfInlineImage img, ContentInterpreterBase.GraphicsState gs)
        {
            ImageData = img;
            GraphicsState = gs;
        }

        /// <summary>
        /// Gets image transformation matrix.
        /// </summary>
        public Matrix3x2 Matrix
        {
            get { return GraphicsState.an; }
        }

        /// <summary>
        /// Gets non-stroke color of the text.
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public bool TryGetNonstrokeColor(out Color color)
        {
            return GraphicsState.d(out color);
        }

        /// <summary>
        /// Gets bounding box of the image before applying any transformations.
        /// </summary>
        /// <returns></returns>
        public RectangleF? GetBounds()
        {
            // An image is drawn into the unit square, so its bounds are that square mapped through
            // p and then through the current matrix.
            var wp = Matrix3x2.Multiply(ContentInterpreterBase.p, this.GraphicsState.an);
            return wp.Transform(new RectangleF(0, 0, 1, 1)).ToRect();
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get { return "BI EI"; }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get { return "Draw inline image"; }
        }

        internal override void WriteImageData(ContentWriter a)
        {
            this.ImageData.b(a);
        }

        /// <summary>
        /// Returns true if two states are the same.
        /// </summary>
        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                var b = other as InlineImage;
                if (b != null)
                {
                    // Image data is compared through PdfInlineImage.d; nothing else besides the
                    // base check is considered.
                    return PdfInlineImage.d(ImageData, b.ImageData);
                }
            }
            return false;
        }

        PdfImageBase IImageOperator.Image{get { return ImageData; }}
        Matrix3x2 IImageOperator.Matrix{get { return Matrix; }}
        /// <summary>
        /// Transform comes from bes, while Matrix comes from an; the two extension methods below
        /// give bounds for each.
        /// </summary>
        Matrix3x2 IImageOperator.Transform{get { return GraphicsState.bes; }}
    }

    /// <summary>
    /// Represents the sh operator.
    /// </summary>
    public class DrawShading : OperatorBase, IVisualOperator
    {
        /// <summary>
        /// Shading resource name.
        /// </summary>
        public readonly PdfName ShadingName;

        internal readonly ImageObjectList Shading;

        internal DrawShading(PdfName name, ImageObjectList shading)
        {
            ShadingName = name;
            Shading = shading;
        }

        /// <summary>
        /// Gets bounding box of the shading before applying any transformations.
        /// </summary>
        /// <returns></returns>
        public RectangleF? GetBounds()
        {
	        // Always null: this operator gives no bounds for shadings.
	        return null;
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get { return "sh"; }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get { return string.Format("Draw shading [{0}]", ShadingName); }
        }

        internal override void WriteOperands(ContentWriter a)
        {
            a.WriteName(ShadingName);
        }

        /// <summary>
        /// Returns true if two states are the same.
        /// </summary>
        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                var b = other as DrawShading;
                if (b != null)
                {
                    return ShadingName == b.ShadingName;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Represents the Do operator.
    /// </summary>
    public abstract class DoXObject : OperatorBase, IVisualOperator
    {
        /// <summary>
        /// XObject resource name.
        /// </summary>
        public PdfName XObjectName;

        internal readonly ContentInterpreterBase.GraphicsState GraphicsState;

        /// <summary>
        /// Gets bounding box of the entity before applying any transformations.
        /// </summary>
        /// <returns></returns>
        public abstract RectangleF? GetBounds();

        internal DoXObject(PdfName n, ContentInterpreterBase.GraphicsState gs)
        {
            XObjectName = n;
            GraphicsState = gs;
        }

        /// <summary>
        /// Gets non-stroke color of the text.
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public bool TryGetNonstrokeColor(out Color color)
        {
            return GraphicsState.d(out color);
        }

        /// <summary>
        /// Gets image transformation matrix.
        /// </summary>
        public Matrix3x2 Matrix
        {
            get { return GraphicsState.an; }
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get { return "Do"; }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get { return string.Format("Draw XObject [{0}]", XObjectName); }
        }

        internal override void WriteOperands(ContentWriter a)
        {
            a.WriteName(XObjectName);
        }

        /// <summary>
        /// Returns true if two states are the same.
        /// </summary>
        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                var b = other as DoXObject;
                if (b != null)
                {
                    // Compares only the resource name, not the resolved XObject or the graphics
                    // state.
                    return XObjectName == b.XObjectName;
                }
            }
            return false;
        }
    }


    /// <summary>
    /// Represents a Do operator for FormXObject.
    /// </summary>
    public class DoFormXObject : DoXObject
    {
        /// <summary>
        /// Returns <see cref="FormXObject"/> bounding box.
        /// </summary>
        /// <returns></returns>
        public override RectangleF? GetBounds()
        {
            // The form's own matrix applies first, then the current matrix at the point of
            // drawing. FormXObject must not be null.
            var tfm = Matrix3x2.Multiply(FormXObject.Matrix, Matrix);
            return tfm.Transform(FormXObject.Bounds).ToRect();
        }

        /// <summary>
        /// Gets FormXObject.
        /// </summary>
        public FormXObject FormXObject;

        /// <summary>
        /// Operators within the FormXObject.
        /// </summary>
        public OperatorList Operators = new OperatorList();

        internal DoFormXObject(PdfName n, ContentInterpreterBase.GraphicsState gs, FormXObject xobj)
            : base(n, gs)
        {
            FormXObject = xobj;
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get
            {
                var s = string.Format("Draw FormXObject [{0}]", XObjectName);
                var xo = FormXObject;
                if(xo != null)
                {
                    s += string.Format(" PDF ID: [{0}]", xo.ObjID);
                    var tg = xo.bl_;
                    if(tg != null)
                    {
                        s += " Group: ";
                        // Isolated and Knockout may both be true; the text then reads
                        // "IsolatedKnockout".
                        var isIsolated = tg.c;
                        var isKnockout = tg.d;
                        if(!isIsolated && !isKnockout)
                        {
                            s += "None";
                        }
                        else
                        {
                            if (isIsolated)
                                s += "Isolated";
                            if (isKnockout)
                                s += "Knockout";
                        }
                        var b = tg.b;
                        if(b != null)
                            s += string.Format(" {0}", b);
                    }
                }
                return s;
            }
        }

    }

    /// <summary>
    /// Helper class to retrieve image bounds.
    /// </summary>
    public static class IImageOperatorExt
    {
	    /// <summary>
	    /// Returns image bounds deduced from <see cref="IImageOperator.Matrix"/> property.
	    /// </summary>
	    /// <param name="op"></param>
	    public static Quadrilateral GetImageBounds(this IImageOperator op)
	    {
		    // Same unit-square mapping as GetBounds, but returns the four corners, so rotation and
		    // skew are kept.
		    var tfm = Matrix3x2.Multiply(ContentInterpreterBase.p, op.Matrix);
		    return tfm.Transform(new RectangleF(0, 0, 1, 1));
	    }

	    /// <summary>
	    /// Returns image bounds deduced from <see cref="IImageOperator.Transform"/> property.
	    /// </summary>
	    /// <param name="op"></param>
	    public static Quadrilateral GetImageContentStreamBounds(this IImageOperator op)
	    {
		    var tfm = Matrix3x2.Multiply(ContentInterpreterBase.p, op.Transform);
		    return tfm.Transform(new RectangleF(0, 0, 1, 1));
	    }
    }

    /// <summary>
    /// Represents a Do operator for Image.
    /// </summary>
    public class DoImage : DoXObject, IImageOperator, IVisualOperator
    {
        internal PdfImageBase Image2;

        internal DoImage(PdfName n, ContentInterpreterBase.GraphicsState gs, PdfImageBase i)
            : base(n, gs)
        {
            this.Image2 = i;
        }

		/// <summary>
		/// Gets bounds of the image.
		/// Returns bounds as <see cref="Quadrilateral"/>.
		/// </summary>
		/// <returns></returns>
		public Quadrilateral GetBoundsEx()
		{
			// Returns the rotated quadrilateral, where GetBounds returns its axis-aligned bounding
			// rectangle.
			var wp = Matrix3x2.Multiply(ContentInterpreterBase.p, this.Matrix);
			return wp.Transform(new RectangleF(0, 0, 1, 1));
		}

		/// <summary>
        /// Gets bounds of the image content stream
        /// Returns bounds as <see cref="Quadrilateral"/>.
		/// </summary>
		/// <returns></returns>
		public Quadrilateral GetContentStreamBoundsEx()
		{
            var wp = Matrix3x2.Multiply(ContentInterpreterBase.p, this.GraphicsState.bes);
			return wp.Transform(new RectangleF(0, 0, 1, 1));
		}

		/// <summary>
		/// Gets bounds of the image.
		/// Returns bounding rectangle.
		/// </summary>
		/// <returns></returns>
		public override RectangleF? GetBounds()
        {
            var wp = Matrix3x2.Multiply(ContentInterpreterBase.p, this.Matrix);
            return wp.Transform(new RectangleF(0, 0, 1, 1)).ToRect();
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get { return string.Format("Draw Image [{0}]", this.XObjectName); }
        }

        PdfImageBase IImageOperator.Image{get { return Image2; }}
        Matrix3x2 IImageOperator.Matrix{get { return Matrix; }}
        Matrix3x2 IImageOperator.Transform{get { return GraphicsState.bes; }}
    }
}
