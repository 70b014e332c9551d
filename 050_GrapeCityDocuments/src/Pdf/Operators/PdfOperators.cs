using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Operators
{
    /// <summary>
    /// Wrapper of a DoImage operator for use with MC operators.
    /// </summary>
    public class DoImageWrapper : DoXObject, IImageOperator, IVisualOperator
    {
        #region Fields

        /// <summary>
        /// Snapshot of the CTM taken when the operator is built. Matrix3x2 is a struct, so later
        /// changes to the graphics state do not reach it.
        /// </summary>
        internal Matrix3x2 ImageTransform;

        internal PdfImageHandler ImageHandler;

        #endregion

        #region ctor

        /// <summary>
        /// Wraps a Do operator that draws an image, so it can be placed inside a marked-content
        /// sequence while keeping the image and its transform.
        /// </summary>
        internal DoImageWrapper(PdfName name, ContentInterpreterBase.GraphicsState gs, PdfImageHandler imageHandler)
            : base(name, gs)
        {
            this.ImageTransform = gs.CTM;

            this.ImageHandler = imageHandler;
        }

        #endregion

        #region public

        /// <summary>
        /// Returns Do operator bounds if any.
        /// </summary>
        /// <returns>The bounds of the operator or null if no bounds.</returns>
        public override RectangleF? GetBounds()
        {
            // System.Numerics multiplies row vectors, so the product applies DefaultPageScale
            // first and Matrix second.
            var m = Matrix3x2.Multiply(ContentInterpreterBase.DefaultPageScale, Matrix);
            // An image fills the unit square of its own space. The page bounds are that square
            // mapped through the combined matrix. For example, a pure scale of 200 by 100 gives a
            // 200 by 100 rectangle at the origin.
            return GrapeCity.Documents.Drawing.Extensions.Transform(m, new RectangleF(0, 0, 1, 1)).ToRect();
        }

        /// <inheritdoc/>
        public override string Desc =>
            $"Draw Image Wrapper [{XObjectName}]";
        /// <inheritdoc/>
        public override bool IsSame(OperatorBase other)
        {
            // Equality depends only on the handler reference. Base IsSame is not called, so two
            // wrappers sharing one handler match even with different names or matrices.
            return other is DoImageWrapper doImage &&
                this.ImageHandler == doImage.ImageHandler;
        }
        #endregion

        # region IImageOperator
        /// <summary>
        /// The IImageOperator view exposes the handler as the image. It keeps Matrix, from the Do
        /// operator, apart from Transform, the CTM captured at construction.
        /// </summary>
        PdfImageBase IImageOperator.Image => ImageHandler;
        Matrix3x2 IImageOperator.Matrix => Matrix;
        Matrix3x2 IImageOperator.Transform => ImageTransform;
        #endregion
    }

    /// <summary>
    /// Represents the MP operator.
    /// </summary>
    public class MarkedContentPoint : OperatorBase
    {
        #region ctor
        /// <summary>
        /// Creates a <see cref="MarkedContentPoint"/> operator.
        /// </summary>
        /// <param name="role">See <see cref="Role"/>.</param>
        public MarkedContentPoint(PdfName role)
        {
            Role = role;
        }

        #endregion

        #region public

        /// <summary>
        /// Operator name: "MP".
        /// </summary>
        public override string Name => "MP";

        /// <inheritdoc/>
        public override string Desc =>
            $"Set marked point [{Role}]";

        /// <summary>
        /// Writes only the operand. The "MP" name comes from Name.
        /// </summary>
        internal override void WriteContent(ContentWriter cw)
        {
            cw.WriteName(Role);
        }

        /// <summary>
        /// Returns whether this operator is the same as <paramref name="other"/> operator.
        /// </summary>
        /// <param name="other">Another operator.</param>
        /// <returns>True if the operators are the same, false otherwise.</returns>
        public override bool IsSame(OperatorBase other)
        {
            // The base check runs first, and the role is compared only when the other operator is
            // also a marked point.
            if (base.IsSame(other))
            {
                if (other is MarkedContentPoint mcp)
                    return Role == mcp.Role;
            }
            return false;
        }
        #endregion

        #region data
        /// <summary>
        /// Role of the operator.
        /// </summary>
        public readonly PdfName Role;
        #endregion
    }


    /// <summary>
    /// Represents the DP operator.
    /// </summary>
    public class MarkedContentPointWithParams : MarkedContentPoint
    {
        #region ctor
        /// <summary>
        /// Creates a <see cref="MarkedContentPointWithParams"/> operator.
        /// </summary>
        /// <param name="role">Role of the operator.</param>
        /// <param name="dict">PDF object of the operator parameters.</param>
        /// <param name="name">Name of the "Properties" dictionary entry in the resource dictionary.</param>
        public MarkedContentPointWithParams(PdfName role, IPdfDict dict, PdfName name)
            :base(role)
        {
            Dict = dict;
            DictName = name;
        }
        #endregion

        #region public

        /// <summary>
        /// Operator name: "DP".
        /// </summary>
        public override string Name => "DP";

        /// <inheritdoc/>
        public override string Desc =>
            $"Set marked point [Role={Role}; DictName={DictName}]";

        /// <summary>
        /// An inline dictionary takes precedence. The Properties resource name is written only when
        /// no dictionary is present, so exactly one second operand is always emitted.
        /// </summary>
        internal override void WriteContent(ContentWriter cw)
        {
            cw.WriteName(Role);
            if (Dict != null)
                cw.Write(Dict);
            else
                cw.WriteName(DictName);
        }

        /// <summary>
        /// Returns whether this operator is the same as <paramref name="other"/> operator.
        /// </summary>
        /// <param name="other">Another operator.</param>
        /// <returns>True if the operators are the same, false otherwise.</returns>
        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                // Both the resource name and the inline dictionary contents have to match. Two
                // operators that reference different resource names differ even if those resources
                // resolve to equal dictionaries.
                if (other is MarkedContentPointWithParams mcp && DictName == mcp.DictName)
                {
                    return IPdfDictExt.IsContentEqual(Dict?.Dict, mcp.Dict?.Dict);
                }
            }
            return false;
        }
        #endregion

        #region data
        /// <summary>
        /// The PDF object with parameters of the operator if they are direct objects,
        /// null if they are indirect object referenced by <see cref="DictName"/>.
        /// </summary>
        public readonly IPdfDict Dict;

        /// <summary>
        /// Name of the "Properties" dictionary entry in the resource dictionary
        /// if the parameters of the operator are an indirect object.
        /// Null if the parameters are given by a dictionary.
        /// </summary>
        public readonly PdfName DictName;
        #endregion
    }

    /// <summary>
    /// Represents the "BMC" operator.
    /// </summary>
    public class BeginMarkedContent : OperatorBase
    {
        #region ctor
        /// <summary>
        /// Creates a <see cref="BeginMarkedContent"/> operator.
        /// </summary>
        /// <param name="role">Role of the operator.</param>
        public BeginMarkedContent(PdfName role)
        {
            Role = role;
        }
        #endregion

        #region public

        /// <inheritdoc/>
        public override string Name => "BMC";

        /// <inheritdoc/>
        public override string Desc =>
            $"Begin marked content [Role={Role}]";

        /// <summary>
        /// Writes only the role operand. The operators collected in Operators are not written here.
        /// </summary>
        internal override void WriteContent(ContentWriter cw)
        {
            cw.WriteName(Role);
        }

        /// <summary>
        /// Returns whether this operator is the same as <paramref name="other"/> operator.
        /// </summary>
        /// <param name="other">Another operator.</param>
        /// <returns>True if the operators are the same, false otherwise.</returns>
        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                // The enclosed Operators list is not compared, so two sequences with the same role
                // match regardless of their contents.
                if (other is BeginMarkedContent bmc)
                    return Role == bmc.Role;
            }
            return false;
        }
        #endregion

        #region data
        /// <summary>
        /// Role of the operator.
        /// </summary>
        public readonly PdfName Role;

        /// <summary>
        /// Contains the content drawing operators that are enclosed 
        /// within the marked content between the BMC (or BDC) and EMC operators.
        /// </summary>
        public readonly List<OperatorBase> Operators = new List<OperatorBase>();

        #endregion
    }

    /// <summary>
    /// Represents the BDC operator.
    /// </summary>
    public class BeginMarkedContentWithParams : BeginMarkedContent
    {
        #region ctor
        /// <summary>
        /// Creates a <see cref="BeginMarkedContentWithParams"/> operator.
        /// </summary>
        /// <param name="role">Role of the operator.</param>
        /// <param name="dict">PDF object of the operator parameters.</param>
        /// <param name="name">Name of the "Properties" dictionary entry in the resource dictionary.</param>
        public BeginMarkedContentWithParams(PdfName role, IPdfDict dict, PdfName name)
            : base(role)
        {
            Dict = dict;
            DictName = name;
        }
        #endregion

        #region public

        /// <inheritdoc/>
        public override string Name => "BDC";

        /// <inheritdoc/>
        public override string Desc =>
            $"Begin marked content [Role={Role}; DictName={DictName}]";

        /// <summary>
        /// Same operand rule as DP: the inline dictionary if present, otherwise the Properties
        /// resource name.
        /// </summary>
        internal override void WriteContent(ContentWriter cw)
        {
            cw.WriteName(Role);
            if (Dict != null)
                cw.Write(Dict);
            else
                cw.WriteName(DictName);
        }

        /// <summary>
        /// Returns whether this operator is the same as <paramref name="other"/> operator.
        /// </summary>
        /// <param name="other">Another operator.</param>
        /// <returns>True if the operators are the same, false otherwise.</returns>
        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                // A name match alone is not enough. The inline dictionary contents are compared
                // too.
                if (other is BeginMarkedContentWithParams bmc && DictName == bmc.DictName)
                {
                    return IPdfDictExt.IsContentEqual(Dict?.Dict, bmc.Dict?.Dict);
                }
            }
            return false;
        }
        #endregion

        #region data
        /// <summary>
        /// The PDF object with parameters of the operator if they are direct objects,
        /// null if they are indirect object referenced by <see cref="DictName"/>.
        /// </summary>
        public readonly IPdfDict Dict;

        /// <summary>
        /// Name of the "Properties" dictionary entry in the resource dictionary
        /// if the parameters of the operator are an indirect object.
        /// Null if the parameters are given by a dictionary.
        /// </summary>
        public readonly PdfName DictName;
        #endregion
    }

    /// <summary>
    /// Represents the BDC operator for Layer tags.
    /// </summary>
    public class BeginLayer : BeginMarkedContentWithParams
    {
        #region ctor
        /// <summary>
        /// Creates a <see cref="BeginLayer"/> operator.
        /// </summary>
        /// <param name="role">Role of the operator.</param>
        /// <param name="dict">PDF object of the operator parameters.</param>
        /// <param name="name">Name of the "Properties" dictionary entry in the resource dictionary.</param>
        /// <param name="layer">The layer object.</param>
        /// <param name="active">True if the layer is active, false otherwise.</param>
        public BeginLayer(PdfName role, IPdfDict dict, PdfName name, object layer, bool active)
            : base(role, dict, name)
        {
            // Layer is kept untyped. Desc recognises OptionalContentGroup and
            // OptionalContentMembership and falls back to the BDC description for any other value.
            Layer = layer;
            Active = active;
        }
        #endregion

        #region public
        /// <inheritdoc/>
        public override string Desc
        {
            get
            {
                // A single group is described by its own name.
                if (Layer is OptionalContentGroup og)
                {
                    return "Begin layer [" + og.Name + "]";
                }
                else if (Layer is OptionalContentMembership ocmd)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    // Group names are joined with ", ". For example, groups A and B give "[A, B]",
                    // and a membership without groups gives "[]".
                    if (ocmd.HasGroups)
                    {
                        sb.Append(ocmd.Groups[0].Name);
                        for (int i = 1; i < ocmd.Groups.Count; i++)
                        {
                            sb.Append(", ");
                            sb.Append(ocmd.Groups[i].Name);
                        }
                    }
                    return "Begin layer " + ocmd.VisibilityPolicy.ToString() + ": [" + sb.ToString() + "]";
                }

                return base.Desc;
            }
        }
        /// <summary>
        /// Returns whether this operator is the same as <paramref name="other"/> operator.
        /// </summary>
        /// <param name="other">Another operator.</param>
        /// <returns>True if the operators are the same, false otherwise.</returns>
        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                if (other is BeginLayer bl)
                {
                    // The layer is compared by reference. Active is not part of the comparison.
                    return Layer == bl.Layer;
                }
            }
            return false;
        }
        #endregion

        #region data
        /// <summary>
        /// OptionalContentGroup or OptionalContentMembership that controls the visibility 
        /// of the content in the marked content sequence bracketed by BDC and EMC operators.
        /// </summary>
        public readonly object Layer;

        /// <summary>
        /// Returns whether this layer is active.
        /// </summary>
        public readonly bool Active;

        #endregion
    }

    /// <summary>
    /// Represents the EMC operator.
    /// </summary>
    public class EndMarkedContent : OperatorBase
    {
        #region ctor
        /// <summary>
        /// Creates an <see cref="EndMarkedContent"/> operator.
        /// </summary>
        /// <param name="beginMarkedContent">Corresponding BeginMarkedContent operator.</param>
        public EndMarkedContent(BeginMarkedContent beginMarkedContent)
        {
            // Keeps a link to the matching BMC or BDC, so the end of a sequence can be tied to its
            // start without searching.
            BeginMarkedContent = beginMarkedContent;
        }
        #endregion

        #region public

        /// <inheritdoc/>
        public override string Name => "EMC";

        /// <inheritdoc/>
        public override string Desc => "End marked content";

        #endregion

        #region data

        /// <summary>
        /// Corresponding BeginMarkedContent operator.
        /// </summary>
        public readonly BeginMarkedContent BeginMarkedContent;

        #endregion


    }

    /// <summary>
    /// Represents the BX operator.
    /// </summary>
    public class BeginCompatibilitySection : OperatorBase
    {
        #region ctor
        /// <summary>
        /// Creates a <see cref="BeginCompatibilitySection"/> operator.
        /// </summary>
        public BeginCompatibilitySection()
        {
        }
        #endregion

        #region public

        /// <inheritdoc/>
        public override string Name => "BX";

        /// <inheritdoc/>
        public override string Desc => "Begin a compatibility section";

        #endregion

        #region data

        /// <summary>
        /// Contains the content drawing operators that are enclosed 
        /// within the compatibility section between the BX and EX operators.
        /// </summary>
        public readonly List<OperatorBase> Operators = new List<OperatorBase>();

        #endregion
    }

    /// <summary>
    /// Represents the EX operator.
    /// </summary>
    public class EndCompatibilitySection : OperatorBase
    {
        #region ctor
        /// <summary>
        /// Creates an <see cref="EndCompatibilitySection"/> operator.
        /// </summary>
        /// <param name="beginCompatibilitySection">Corresponding BeginCompatibilitySection operator.</param>
        public EndCompatibilitySection(BeginCompatibilitySection beginCompatibilitySection)
        {
            // Keeps a link to the matching BX operator for the same reason as EMC.
            this.BeginCompatibilitySection = beginCompatibilitySection;
        }
        #endregion

        #region public

        /// <inheritdoc/>
        public override string Name => "EX";

        /// <inheritdoc/>
        public override string Desc => "End a compatibility section";

        #endregion

        #region data

        /// <summary>
        /// Corresponding BeginCompatibilitySection operator.
        /// </summary>
        public readonly BeginCompatibilitySection BeginCompatibilitySection;

        #endregion
    }
}
