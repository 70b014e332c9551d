using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Numerics;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// A pattern resource (PDF 8.7.3): a tiling pattern (/PatternType 1, a content stream drawn
    /// repeatedly) or a shading pattern (/PatternType 2, a <see cref="PatternResource"/> under a
    /// matrix). Made by <see cref="EldeRaGraphics"/> for gradient, hatch and image brushes, and
    /// read from /Pattern resources. Written from its callers.
    /// </summary>
    internal class ColorSpaceResource : ContentStream
    {
        private EldeRaDocument doc;

        public ColorSpaceResource() : base(new PdfDictObject())
        {
            m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.Pattern);
        }

        internal ColorSpaceResource(EldeRaDocument doc, IPdfDict dict) : base(dict)
        {
            this.doc = doc;
        }

        internal static ColorSpaceResource Create(EldeRaDocument doc, IPdfDict dict) => dict == null ? null : new ColorSpaceResource(doc, dict);

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData) => new ColorSpaceResource();

        public int PatternType
        {
            get => m_PdfObject.GetInt(PdfName.Std.PatternType, 1);
            set => m_PdfObject.Set(PdfName.Std.PatternType, new PdfNumber(value));
        }

        public int PaintType
        {
            get => m_PdfObject.GetInt(PdfName.Std.PaintType, 1);
            set => m_PdfObject.Set(PdfName.Std.PaintType, new PdfNumber(value));
        }

        public int TilingType
        {
            get => m_PdfObject.GetInt(PdfName.Std.TilingType, 1);
            set => m_PdfObject.Set(PdfName.Std.TilingType, new PdfNumber(value));
        }

        public RectangleF BBox
        {
            get => m_PdfObject.GetRect(PdfName.Std.BBox, RectangleF.Empty);
            set => m_PdfObject.SetRect(PdfName.Std.BBox, value, null);
        }

        public float XStep
        {
            get => m_PdfObject.GetFloat(PdfName.Std.XStep, 0);
            set => m_PdfObject.Set(PdfName.Std.XStep, new PdfNumber(value));
        }

        public float YStep
        {
            get => m_PdfObject.GetFloat(PdfName.Std.YStep, 0);
            set => m_PdfObject.Set(PdfName.Std.YStep, new PdfNumber(value));
        }

        public Matrix3x2 Matrix
        {
            get => m_PdfObject.TryGetMatrix(PdfName.Std.Matrix, out Matrix3x2 m) ? m : Matrix3x2.Identity;
            set => m_PdfObject.Set(PdfName.Std.Matrix, new PdfArray(value));
        }

        /// <summary>The resources of a tiling pattern's content.</summary>
        public PageResources Resources
        {
            get => PdfResolveHelpers.GetDictWrapperInline<PageResources, IPdfDict>(m_PdfObject, PdfName.Std.Resources, doc, PageResources.FromDict);
            set => m_PdfObject.Set(PdfName.Std.Resources, value);
        }

        /// <summary>The shading of a shading pattern.</summary>
        public PatternResource Shading
        {
            get => PdfResolveHelpers.GetDictWrapperInline<PatternResource, IPdfDict>(m_PdfObject, PdfName.Std.Shading, doc, PatternResource.Create);
            set => m_PdfObject.Set(PdfName.Std.Shading, value);
        }

        /// <summary>The alpha of a shading pattern's colours (255 when opaque; always 255 for tiling patterns).</summary>
        public int a => PatternType == 2 ? (Shading?.Alpha ?? 255) : 255;

        public void SetContent(byte[] content)
        {
            SetContent(new MemoryStream(content ?? new byte[0]), false);
        }

        /// <summary>The pattern to paint with, or null when the type is unknown.</summary>
        public Pattern GetPattern(EldeRaDocument document)
        {
            if (doc == null)
            {
                doc = document;
            }
            switch (PatternType)
            {
                case 1: return new TilingPattern(this);
                case 2:
                    var shading = Shading;
                    return shading == null ? null : new ShadingPattern(this, shading.GetShading(document));
                default: return null;
            }
        }

        /// <summary>A pattern as the renderer paints it.</summary>
        internal abstract class Pattern
        {
            /// <summary>Fills the path (in the renderer's current user space) with the pattern.</summary>
            public abstract void Fill(PdfCanvasRenderer renderer, IPath path, GroupKind.PaintSpec color);
        }

        /// <summary>A tiling pattern: its cell (BBox), steps, matrix, resources and content.</summary>
        internal sealed class TilingPattern : Pattern
        {
            public readonly ColorSpaceResource Content;

            public TilingPattern(ColorSpaceResource resource)
            {
                Content = resource;
            }

            public RectangleF BBox => Content.BBox;
            public float XStep => Content.XStep;
            public float YStep => Content.YStep;
            public Matrix3x2? Matrix => Content.m_PdfObject.TryGetMatrix(PdfName.Std.Matrix, out Matrix3x2 m) ? m : (Matrix3x2?)null;
            public PageResources Resources => Content.Resources;
            public bool Uncolored => Content.PaintType == 2;

            public override void Fill(PdfCanvasRenderer renderer, IPath path, GroupKind.PaintSpec color)
            {
                renderer.FillWithTilingPattern(path, this, Uncolored ? color : null);
            }
        }

        /// <summary>A shading pattern: the shading under the pattern matrix (relative to the page's default space).</summary>
        internal sealed class ShadingPattern : Pattern
        {
            private readonly ColorSpaceResource owner;
            private readonly PatternResource.Shading shading;

            public ShadingPattern(ColorSpaceResource owner, PatternResource.Shading shading)
            {
                this.owner = owner;
                this.shading = shading;
            }

            public override void Fill(PdfCanvasRenderer renderer, IPath path, GroupKind.PaintSpec color)
            {
                shading?.Paint(renderer, path, Matrix3x2.Multiply(owner.Matrix, renderer.StartMatrix));
            }
        }
    }

    /// <summary>
    /// A shading (PDF 8.7.4.5): a dictionary with /ShadingType, /ColorSpace, /Function and the
    /// geometry. Axial (2) and radial (3) shadings are made here for gradient brushes; painting
    /// covers those two types (other types are read and written as they are).
    /// </summary>
    internal class PatternResource : PdfDictWrapper
    {
        private EldeRaDocument doc;

        internal PatternResource(EldeRaDocument doc, IPdfDict dict) : base(dict)
        {
            this.doc = doc;
        }

        internal static PatternResource Create(EldeRaDocument doc, IPdfDict dict) => dict == null ? null : new PatternResource(doc, dict);

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData) => new PatternResource(null, new PdfDict());

        public int ShadingType => m_PdfObject.GetInt(PdfName.Std.ShadingType, 0);

        /// <summary>The alpha of the colours of a mask-free shading: always opaque.</summary>
        internal int Alpha => 255;

        /// <summary>An axial shading from start to end through the colours (and stops).</summary>
        public static PatternResource CreateLinear(EldeRaDocument doc, PointF start, PointF end, Color startColor, Color endColor, IList<GradientStop> stops)
        {
            var d = NewShading(2, PdfName.Std.DeviceRGB, new PdfArray(new float[] { start.X, start.Y, end.X, end.Y }), true, true);
            d.Set(PdfName.Std.Function, CreateFunction(startColor, endColor, stops, false));
            return new PatternResource(doc, d);
        }

        /// <summary>The same axial shading carrying only the colours' alpha, as gray (for a luminosity mask).</summary>
        public static PatternResource CreateLinearMask(EldeRaDocument doc, PointF start, PointF end, Color startColor, Color endColor, IList<GradientStop> stops)
        {
            var d = NewShading(2, PdfName.Std.DeviceGray, new PdfArray(new float[] { start.X, start.Y, end.X, end.Y }), true, true);
            d.Set(PdfName.Std.Function, CreateFunction(startColor, endColor, stops, true));
            return new PatternResource(doc, d);
        }

        /// <summary>
        /// A radial shading between two circles. The colours run from the start colour at the
        /// smaller circle to the end colour at the larger; each circle's side is extended when its
        /// flag, or the brush's flag for that end, is set.
        /// </summary>
        public static PatternResource CreateRadial(EldeRaDocument doc, PointF center1, float radius1, PointF center2, float radius2,
            Color startColor, Color endColor, IList<GradientStop> stops, bool extendStart, bool extendEnd, bool extend1, bool extend2)
            => CreateRadial(doc, center1, radius1, center2, radius2, startColor, endColor, stops, extendStart, extendEnd, extend1, extend2, false);

        public static PatternResource CreateRadialMask(EldeRaDocument doc, PointF center1, float radius1, PointF center2, float radius2,
            Color startColor, Color endColor, IList<GradientStop> stops, bool extendStart, bool extendEnd, bool extend1, bool extend2)
            => CreateRadial(doc, center1, radius1, center2, radius2, startColor, endColor, stops, extendStart, extendEnd, extend1, extend2, true);

        private static PatternResource CreateRadial(EldeRaDocument doc, PointF center1, float radius1, PointF center2, float radius2,
            Color startColor, Color endColor, IList<GradientStop> stops, bool extendStart, bool extendEnd, bool extend1, bool extend2, bool mask)
        {
            bool reversed = radius1 > radius2;
            bool e1 = extend1 || (reversed ? extendEnd : extendStart);
            bool e2 = extend2 || (reversed ? extendStart : extendEnd);
            var d = NewShading(3, mask ? PdfName.Std.DeviceGray : PdfName.Std.DeviceRGB,
                new PdfArray(new float[] { center1.X, center1.Y, radius1, center2.X, center2.Y, radius2 }), e1, e2);
            IList<GradientStop> s = stops;
            if (reversed && stops != null)
            {
                var list = new List<GradientStop>();
                for (int i = stops.Count - 1; i >= 0; i--)
                {
                    list.Add(new GradientStop(stops[i].Color, 1 - stops[i].Offset));
                }
                s = list;
            }
            d.Set(PdfName.Std.Function, reversed ? CreateFunction(endColor, startColor, s, mask) : CreateFunction(startColor, endColor, s, mask));
            return new PatternResource(doc, d);
        }

        private static PdfDict NewShading(int type, PdfName colorSpace, PdfArray coords, bool extend0, bool extend1)
        {
            var d = new PdfDict();
            d.Set(PdfName.Std.ShadingType, new PdfNumber(type));
            d.Set(PdfName.Std.ColorSpace, colorSpace);
            d.Set(PdfName.Std.Coords, coords);
            d.Set(PdfName.Std.Extend, new PdfArray(extend0 ? PdfBool.True : PdfBool.False, extend1 ? PdfBool.True : PdfBool.False));
            return d;
        }

        /// <summary>Type 2 between two colours, or type 3 stitching type 2 pieces between the stops.</summary>
        private static PdfDict CreateFunction(Color startColor, Color endColor, IList<GradientStop> stops, bool alphaOnly)
        {
            var points = new List<GradientStop> { new GradientStop(startColor, 0) };
            if (stops != null)
            {
                foreach (var s in stops)
                {
                    points.Add(new GradientStop(s.Color, Math.Max(0, Math.Min(1, s.Offset))));
                }
            }
            points.Add(new GradientStop(endColor, 1));
            points.Sort((x, y) => x.Offset.CompareTo(y.Offset));
            if (points.Count == 2)
            {
                return Exponential(points[0].Color, points[1].Color, alphaOnly);
            }
            var functions = new PdfArray();
            var bounds = new List<float>();
            var encode = new List<float>();
            for (int i = 0; i + 1 < points.Count; i++)
            {
                functions.Add(Exponential(points[i].Color, points[i + 1].Color, alphaOnly));
                if (i > 0)
                {
                    bounds.Add(points[i].Offset);
                }
                encode.Add(0);
                encode.Add(1);
            }
            var f = new PdfDict();
            f.Set(PdfName.Std.FunctionType, new PdfNumber(3));
            f.Set(PdfName.Std.Domain, new PdfArray(new float[] { 0, 1 }));
            f.Set(PdfName.Std.Functions, functions);
            f.Set(PdfName.Std.Bounds, new PdfArray(bounds.ToArray()));
            f.Set(PdfName.Std.Encode, new PdfArray(encode.ToArray()));
            return f;
        }

        private static PdfDict Exponential(Color c0, Color c1, bool alphaOnly)
        {
            var f = new PdfDict();
            f.Set(PdfName.Std.FunctionType, new PdfNumber(2));
            f.Set(PdfName.Std.Domain, new PdfArray(new float[] { 0, 1 }));
            f.Set(PdfName.Std.C0, new PdfArray(Components(c0, alphaOnly)));
            f.Set(PdfName.Std.C1, new PdfArray(Components(c1, alphaOnly)));
            f.Set(PdfName.Std.N, new PdfNumber(1));
            return f;
        }

        private static float[] Components(Color c, bool alphaOnly)
            => alphaOnly ? new[] { c.A / 255f } : new[] { c.R / 255f, c.G / 255f, c.B / 255f };

        /// <summary>The shading as the renderer paints it.</summary>
        public Shading GetShading(EldeRaDocument document) => new Shading(this, document ?? doc);

        /// <summary>Paints an axial or radial shading by sampling its function into gradient stops.</summary>
        internal sealed class Shading
        {
            private const int Samples = 32;
            private readonly PatternResource owner;
            private readonly EldeRaDocument document;

            public Shading(PatternResource owner, EldeRaDocument document)
            {
                this.owner = owner;
                this.document = document;
            }

            /// <summary>
            /// Paints the shading: within the path when given (a pattern fill), else over the whole
            /// clip (the sh operator, in the current user space).
            /// </summary>
            public void Paint(PdfCanvasRenderer renderer, IPath path, Matrix3x2? shadingSpace)
            {
                IPdfDict d = owner.m_PdfObject;
                int type = owner.ShadingType;
                float[] coords = d.GetFloatArray(PdfName.Std.Coords);
                if ((type != 2 && type != 3) || coords == null || coords.Length < (type == 2 ? 4 : 6))
                {
                    return;
                }
                var colors = SampleColors(d);
                if (colors == null)
                {
                    return;
                }

                GcGraphics g = renderer.CurrentGraphics;
                Matrix3x2 device = g.GetTransformInternal();
                Matrix3x2 userToDevice = Matrix3x2.Multiply(renderer.State.Transform, device);
                Matrix3x2 shadingToDevice = Matrix3x2.Multiply(shadingSpace ?? renderer.State.Transform, device);
                if (!Matrix3x2.Invert(shadingToDevice, out Matrix3x2 deviceToShading))
                {
                    return;
                }

                // The area to cover, in shading space: the path's device bounds, or the page's.
                RectangleF deviceArea;
                if (path != null)
                {
                    deviceArea = path.GetBounds(userToDevice);
                }
                else
                {
                    deviceArea = renderer.DeviceBounds;
                }
                var area = GrapeCity.Documents.Drawing.Extensions.Transform(deviceToShading, deviceArea).ToRect();
                if (area.Width <= 0 || area.Height <= 0)
                {
                    return;
                }

                GrapeCity.Documents.Drawing.Brush brush;
                var stops = new List<GradientStop>();
                for (int i = 1; i < Samples - 1; i++)
                {
                    stops.Add(new GradientStop(colors[i], i / (float)(Samples - 1)));
                }
                if (type == 2)
                {
                    brush = new LinearGradientBrush(colors[0], Relative(area, coords[0], coords[1]), colors[Samples - 1], Relative(area, coords[2], coords[3]))
                    {
                        GradientStops = stops
                    };
                }
                else
                {
                    float diag = (float)Math.Sqrt((area.Width * area.Width + area.Height * area.Height) / 2);
                    bool[] extend = ReadExtend(d);
                    brush = new RadialGradientBrush(colors[0], colors[Samples - 1])
                    {
                        GradientStops = stops,
                        CenterOfStartCircle = Relative(area, coords[0], coords[1]),
                        RadiusOfStartCircle = coords[2] / diag,
                        CenterOfEndCircle = Relative(area, coords[3], coords[4]),
                        RadiusOfEndCircle = coords[5] / diag,
                        ExtendStartCircle = extend[0],
                        ExtendEndCircle = extend[1],
                    };
                }

                Matrix3x2 save = g.GetTransformInternal();
                try
                {
                    if (path != null)
                    {
                        g.SetTransformInternal(userToDevice);
                        using (g.PushClip(path))
                        {
                            g.SetTransformInternal(shadingToDevice);
                            g.FillRectangle(area, brush);
                        }
                    }
                    else
                    {
                        g.SetTransformInternal(shadingToDevice);
                        g.FillRectangle(area, brush);
                    }
                }
                finally
                {
                    g.SetTransformInternal(save);
                }
            }

            private static PointF Relative(RectangleF area, float x, float y)
                => new PointF((x - area.X) / area.Width, (y - area.Y) / area.Height);

            private static bool[] ReadExtend(IPdfDict d)
            {
                var result = new bool[2];
                if (d.TryGet(PdfName.Std.Extend, out IPdfArray a, true))
                {
                    for (int i = 0; i < 2 && i < a.Count(); i++)
                    {
                        result[i] = a.GetItem(i) is PdfBool b && b;
                    }
                }
                return result;
            }

            /// <summary>The colours of the function over its domain, converted through the colour space.</summary>
            private Color[] SampleColors(IPdfDict d)
            {
                d.TryGet(PdfName.Std.ColorSpace, out IPdfObject csObj, true);
                GroupKind cs = csObj == null ? null : GroupKind.Parse(document, csObj);
                var lookup = cs?.GetLookupTable();
                int n = cs?.ComponentCount ?? 0;
                if (n <= 0)
                {
                    return null;
                }
                float[] domain = d.GetFloatArray(PdfName.Std.Domain) ?? new float[] { 0, 1 };
                var evaluators = new List<TransferFunction.Evaluator>();
                if (d.TryGet(PdfName.Std.Function, out IPdfArray fa, true))
                {
                    for (int i = 0; i < fa.Count(); i++)
                    {
                        evaluators.Add(TransferFunction.Create(document, fa.Get<IPdfDict>(i, true))?.GetEvaluator(1));
                    }
                }
                else if (d.TryGet(PdfName.Std.Function, out IPdfDict fd, true))
                {
                    evaluators.Add(TransferFunction.Create(document, fd)?.GetEvaluator(n));
                }
                if (evaluators.Count == 0 || evaluators.Contains(null))
                {
                    return null;
                }
                var result = new Color[Samples];
                var input = new float[1];
                var comps = new float[n];
                for (int i = 0; i < Samples; i++)
                {
                    input[0] = domain[0] + (domain[1] - domain[0]) * i / (Samples - 1);
                    if (evaluators.Count == 1)
                    {
                        evaluators[0].Evaluate(input, 1, comps, 0, n);
                    }
                    else
                    {
                        for (int k = 0; k < n && k < evaluators.Count; k++)
                        {
                            evaluators[k].Evaluate(input, 1, comps, k, 1);
                        }
                    }
                    result[i] = ToColor(cs, lookup, comps);
                }
                return result;
            }

            private static Color ToColor(GroupKind cs, GroupKind.ColorLookupTable lookup, float[] c)
            {
                if (lookup != null && lookup.TryConvertFloats(c, out uint argb))
                {
                    return Color.FromArgb((int)(argb | 0xFF000000));
                }
                int Byte(float v) => (int)Math.Max(0, Math.Min(255, Math.Round(v * 255)));
                switch (c.Length)
                {
                    case 1: return Color.FromArgb(Byte(c[0]), Byte(c[0]), Byte(c[0]));
                    case 4: return Color.FromArgb(Byte((1 - c[0]) * (1 - c[3])), Byte((1 - c[1]) * (1 - c[3])), Byte((1 - c[2]) * (1 - c[3])));
                    default: return Color.FromArgb(Byte(c[0]), Byte(c.Length > 1 ? c[1] : 0), Byte(c.Length > 2 ? c[2] : 0));
                }
            }
        }
    }

    /// <summary>
    /// A pattern colour space (/Pattern or [/Pattern base]): a colour names a pattern resource and,
    /// for uncoloured patterns, carries a colour of the base space.
    /// </summary>
    internal class ColorSpaceHolder : PatternColorSpace.PatternObjectColorSpace
    {
        public ColorSpaceHolder(IPdfObject pdfObject) : base(pdfObject)
        {
        }

        /// <summary>A pattern colour: the pattern's name and resource, and the colour an uncoloured pattern paints with.</summary>
        internal class PatternResourceRef : PatternColorSpace.PatternValue
        {
            private readonly GroupKind colorSpace;
            public readonly GroupKind.PaintSpec UnderlyingColor;

            public PatternResourceRef(GroupKind colorSpace, PdfName name, ColorSpaceResource resource, GroupKind.PaintSpec underlyingColor)
                : base(name, resource)
            {
                this.colorSpace = colorSpace;
                UnderlyingColor = underlyingColor;
            }

            public PdfName p => Name;
            public ColorSpaceResource q => Resource;

            public override GroupKind ColorSpace => colorSpace ?? base.ColorSpace;

            internal override void WriteBody(ContentWriter writer)
            {
                if (UnderlyingColor != null)
                {
                    UnderlyingColor.WriteBody(writer);
                    writer.WriteSeparator();
                }
                base.WriteBody(writer);
            }
        }
    }

    /// <summary>The colour space of the sh operator's shadings: a colour names a shading used as a pattern.</summary>
    internal class ShadingColorSpace : PatternColorSpace.PatternObjectColorSpace
    {
        public ShadingColorSpace() : base(PdfName.Std.Pattern)
        {
        }

        internal class ShadingResourceRef : PatternColorSpace.PatternValue
        {
            public ShadingResourceRef(PdfName name, ColorSpaceResource resource) : base(name, resource)
            {
            }

            /// <summary>The empty shading colour.</summary>
            public static readonly ShadingResourceRef o = new ShadingResourceRef(null, null);

            public PdfName p => Name;
            public ColorSpaceResource q => Resource;
        }
    }
}
