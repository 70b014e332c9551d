/*
 * Provides the Pattern color space, whose only color value is a pattern name. ParseValue takes the
 * name operand and attaches a ColorSpaceResource when a resource context is given. Two concrete
 * forms exist: a singleton standing for the bare Pattern name, and a form wrapping an arbitrary
 * PDF object. PatternValue writes itself by selecting the Pattern space and then naming the
 * pattern, and every value reports the singleton as its color space.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    internal abstract class PatternColorSpace : GroupKind
    {
        /// <exclude/>
        internal override GroupKind.PaintSpec CreateValue()
        {
            // Each new value is the shared Default, whose name and resource are both null.
            return PatternColorSpace.PatternValue.Default;
        }

        internal override GroupKind.PaintSpec ParseValue(
            IList<IPdfObject> operands, int offset, ResourceContext context)
        {
            // A non-name operand gives null; without a context, Resource stays null.
            IPdfName nameObject = operands[operands.Count - offset - 1] as IPdfName;
            if (nameObject == null)
                return null;
            var name = nameObject.Name;
            ColorSpaceResource resource = context == null ? null : context.fs(name);
            return new PatternColorSpace.PatternValue(name, resource);
        }

        /// <exclude/>
        internal override int ComponentCount
        {
            get
            {
                // There are no numeric components, since the color is a name.
                return 0;
            }
        }

        internal override int OutputComponentCount
        {
            get
            {
                return 1;
            }
        }

        /// <exclude/>
        internal class PlainPatternColorSpace : PatternColorSpace, IPdfName, IPdfObject
        {
            /// <exclude/>
            internal override IPdfObject CloneForMerge(MergeDocumentsData mdd)
            {
                // Returns this same instance instead of a copy.
                return this;
            }

            /// <exclude/>
            private PlainPatternColorSpace() { }

            /// <exclude />
            public override IPdfObject PdfObject
            {
                // Always reports the Pattern name; the setter discards whatever it is given.
                get { return PdfName.Std.Pattern; }
                internal set { }
            }

            PdfName IPdfName.Name
            {
                get { return PdfName.Std.Pattern; }
            }

            /// <exclude/>
            public static readonly PatternColorSpace.PlainPatternColorSpace Instance = new PatternColorSpace.PlainPatternColorSpace();

        }

        internal class PatternObjectColorSpace : PatternColorSpace
        {
            private IPdfObject pdfObject;

            public PatternObjectColorSpace(IPdfObject pdfObject)
            {
                this.pdfObject = pdfObject;
            }

            private protected override GrapeCity.Documents.Pdf.Wrappers.PdfWrapperBase at(
                GrapeCity.Documents.Pdf.MergeDocumentsData mdd)
            {
                // The new object wraps null.
                return new PatternColorSpace.PatternObjectColorSpace(null);
            }

            public override IPdfObject PdfObject
            {
                get { return this.pdfObject; }
                internal set { this.pdfObject = value; }
            }
        }

        /// <exclude/>
        internal class PatternValue : GroupKind.PaintSpec
        {
            public readonly PdfName Name;

            public readonly ColorSpaceResource Resource;

            public PatternValue(PdfName name, ColorSpaceResource resource)
            {
                this.Name = name;
                this.Resource = resource;
            }

            internal override void WriteEntry(ContentWriter writer, PageResources resources, bool fill)
            {
                // Always selects the plain Pattern name as the space and then writes the pattern
                // name as the color. Fill uses the fill operators; otherwise the stroke operators
                // are used.
                if (fill)
                {
                    writer.BeginOperator();
                    writer.WriteName("Pattern");
                    writer.WriteOperator(PdfTokens.FillColorSpace);
                    writer.BeginOperator();
                    this.WriteBody(writer);
                    writer.WriteOperator(PdfTokens.FillColor);
                }
                else
                {
                    writer.BeginOperator();
                    writer.WriteName("Pattern");
                    writer.WriteOperator(PdfTokens.StrokeColorSpace);
                    writer.BeginOperator();
                    this.WriteBody(writer);
                    writer.WriteOperator(PdfTokens.StrokeColor);
                }
            }

            internal override void WriteBody(ContentWriter writer)
            {
                writer.WriteName(this.Name);
            }

            public override string ToString()
            {
                // Leaves the object id empty when Resource is null, as for Default or a value parsed without context.
                return string.Concat((string)"[", this.Name, (string)" (", this.Resource?.ObjID.ToString(), (string)")] (", this.ColorSpace.ToString(), (string)")");
            }

            public override bool IsEqualTo(GroupKind.PaintSpec other)
            {
                PatternColorSpace.PatternValue value = other as PatternColorSpace.PatternValue;
                // Only the name is compared; Resource plays no part here or in Equals.
                return value != null && this.Name == value.Name;
            }

            public override bool Equals(object obj)
            {
                PatternColorSpace.PatternValue value = obj as PatternColorSpace.PatternValue;
                return value != null && this.Name == value.Name;
            }

            public override int GetHashCode()
            {
                // A null or empty name hashes to 0.
                return PdfName.IsNullOrEmpty(this.Name) ? 0 : this.Name.GetHashCode();
            }

            public override GroupKind ColorSpace
            {
                // Even values parsed in a PatternObjectColorSpace report the plain singleton.
                get { return PatternColorSpace.PlainPatternColorSpace.Instance; }
            }

            /// <exclude/>
            public static readonly PatternColorSpace.PatternValue Default = new PatternColorSpace.PatternValue(null, null);
        }
    }
}
