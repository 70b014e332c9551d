/*
 * Turns drawing calls (shapes, paths, images, forms, glyphs, laid-out text) into PDF operators
 * written through a lazily created ContentWriter, registering colors, patterns, fonts and XObjects
 * in the page resources. Graphics state is deferred: transform, clip and canvas changes only mark
 * it dirty. FlushPenColor, called by drawing methods before they write, replaces the saved state
 * and replays blend mode, clips, page matrix, soft mask and transform. While a transparency layer
 * is pushed, drawing calls are forwarded to that layer's form graphics until the layer is popped
 * and composited back. Dispose closes the open saved state and notifies the owner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Numerics;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;
using Brush = GrapeCity.Documents.Drawing.Brush;
using Pen = GrapeCity.Documents.Drawing.Pen;
using SolidBrush = GrapeCity.Documents.Drawing.SolidBrush;
using Font = GrapeCity.Documents.Text.Font;
using FontStyle = GrapeCity.Documents.Text.FontStyle;
using GlyphFont = GrapeCity.Documents.Pdf.Text.Font;
using PdfSoftMask = GrapeCity.Documents.Pdf.Graphics.SoftMask;

namespace GrapeCity.Documents.Pdf
{
  /// <summary>
  /// A graphics for creating PDF files.
  /// </summary>
  /// <para>The <b>EldeRaGraphics</b> implements a graphics with support of various 2D vector graphics and image operations.</para>
  public partial class EldeRaGraphics : GcGraphics
  {
    /// <summary>
    /// Longest glyph byte string written as one Tj or TJ piece. A run is split once its buffer
    /// passes this many bytes.
    /// </summary>
    private const int MaxTextChunkLength = 32000;
    /// <summary>
    /// Outline pen width for hollow text, as a fraction of the font size in canvas units.
    /// </summary>
    private const float HollowPenWidthFactor = 0.016f;
    /// <summary>
    /// Outline pen width used to emulate bold, as a fraction of the font size. Example: 16-unit
    /// text gets a pen of about 0.459.
    /// </summary>
    private const float BoldPenWidthFactor = 0.0286755f;
    /// <summary>
    /// Slant for emulated italic, in radians (10 degrees). Its tangent, about 0.176, is the skew
    /// put into the text matrix.
    /// </summary>
    private const float ItalicAngle = 0.17453292f;
    /// <summary>
    /// Smallest difference, in em units, between a font metric and the requested advance or origin
    /// that gets a correction in the output.
    /// </summary>
    private const float GlyphAdvanceTolerance = 0.0005f;

    private static readonly float italicSkew = (float)Math.Tan(ItalicAngle);
    /// <summary>
    /// Quarter-turn rotations used by the sideways text matrix; 1.5707964 is π/2 as a float.
    /// </summary>
    private static readonly Matrix3x2 rotate90 = Matrix3x2.CreateRotation(1.5707964f);
    private static readonly Matrix3x2 rotateMinus90 = Matrix3x2.CreateRotation(-1.5707964f);
    private static readonly Matrix3x2 rotate180 = Matrix3x2.CreateRotation(3.1415927f);

    /// <summary>
    /// Text-matrix writers indexed by flags &amp; HorizontalAndVertical. Index 0 is for horizontal
    /// layouts, 1 for sideways runs in a vertical layout, and 3 for upright vertical runs. Slot 2
    /// has no writer.
    /// </summary>
    private static readonly GlyphDrawer[] textShowingTable =
    {
      WriteHorizontalTextMatrix,
      WriteRotatedTextMatrix,
      null,
      WriteVerticalTextMatrix
    };

    /// <summary>
    /// Dash arrays per style, in pen-width units (null for solid), which SetPen scales by the pen
    /// width. The cap and join tables map pen enums one to one onto PDF styles.
    /// </summary>
    private static readonly Dictionary<DashStyle, float[]> dashStylesTable;
    private static readonly Dictionary<PenLineCap, LineCapStyle> lineCapTable;
    private static readonly Dictionary<PenLineJoin, LineJoinStyle> lineJoinTable;

    /// <summary>
    /// Canvas DPI. 72 divided by it converts canvas units to PDF points.
    /// </summary>
    private float _resolution;
    /// <summary>
    /// Canvas rectangle in canvas units. Its edges place the page matrix and bound the outermost
    /// transparency layer.
    /// </summary>
    private RectangleF _canvasSize;
    /// <summary>
    /// Page rotation in degrees. After normalization only 90, 180 and 270 change the page matrix.
    /// </summary>
    private int _rotation;
    /// <summary>
    /// User transform set through Transform, in canvas units.
    /// </summary>
    private Matrix3x2 _transform;
    /// <summary>
    /// User transform that was current when the soft mask was last set. FlushPenColor uses it to
    /// re-establish a form mask after replacing the saved state.
    /// </summary>
    private Matrix3x2 _maskTransform;
    private ITextLayoutHandler _textLayoutHandler;
    private EldeRaDocument _doc;
    private PageResources _resources;
    private ContentWriter _contentStream;
    /// <summary>
    /// _transform multiplied by _pageMatrix; it maps user coordinates to page space. Clips and
    /// pattern matrices use it because they are written outside the user transform.
    /// </summary>
    private Matrix3x2 _absoluteTransform;
    /// <summary>
    /// Maps canvas units to PDF points, flipping y and applying the rotation. It is recomputed by
    /// UpdateRotation.
    /// </summary>
    private Matrix3x2 _pageMatrix;
    /// <summary>
    /// Active clips in the order they were set, each already serialized as page-space clip
    /// operators. All of them are replayed on every flush.
    /// </summary>
    private readonly List<ClipEntry> _clips = new List<ClipEntry>();
    /// <summary>
    /// Innermost pushed layer. While it is non-null, drawing is redirected to its graphics.
    /// </summary>
    private TransparencyLayer _transparencyLayer;
    /// <summary>
    /// True while a q opened by FlushPenColor has not yet been matched by Q on the content stream.
    /// </summary>
    private bool _stateSaved;
    /// <summary>
    /// Set when transform, clips, canvas or restored resources change, so the next drawing call
    /// rebuilds the saved state.
    /// </summary>
    private bool _stateDirty;
    /// <summary>
    /// Invoked on Dispose with this graphics as sender.
    /// </summary>
    private EventHandler _onDispose;
    /// <summary>
    /// Factory for the content stream, called the first time the stream is needed.
    /// </summary>
    private Func<ContentWriter> _createContentStream;
    /// <summary>
    /// Resource state captured when the stream was created. It is restored into the writer whenever
    /// the saved state is popped.
    /// </summary>
    private ResourceDictionary _savedResources;

    static EldeRaGraphics()
    {
      // A dot is a zero-length dash; dash and gap are two pen widths each. Example: a 3-wide Dash
      // pen strokes 6 on and 6 off.
      const float dot = 0f;
      const float gap = 2f;
      const float dash = 2f;
      dashStylesTable = new Dictionary<DashStyle, float[]>
      {
        { DashStyle.Solid, null },
        { DashStyle.Dash, new[] { dash, gap } },
        { DashStyle.Dot, new[] { dot, gap } },
        { DashStyle.DashDot, new[] { dash, gap, dot, gap } },
        { DashStyle.DashDotDot, new[] { dash, gap, dot, gap, dot, gap } },
        { DashStyle.Custom, new[] { dash, gap } }
      };
      lineCapTable = new Dictionary<PenLineCap, LineCapStyle>
      {
        [PenLineCap.Flat] = LineCapStyle.Butt,
        [PenLineCap.Round] = LineCapStyle.Round,
        [PenLineCap.Square] = LineCapStyle.ProjectingSquare
      };
      lineJoinTable = new Dictionary<PenLineJoin, LineJoinStyle>
      {
        [PenLineJoin.Bevel] = LineJoinStyle.Bevel,
        [PenLineJoin.Miter] = LineJoinStyle.Miter,
        [PenLineJoin.Round] = LineJoinStyle.Round
      };
    }

    /// <summary>
    /// Transform starts as identity, and ApplyCanvasState derives the page matrix from the given
    /// DPI, bounds and angle. No content stream is created here.
    /// </summary>
    internal EldeRaGraphics(
      CanvasState state,
      EldeRaDocument doc,
      PageResources resources,
      EventHandler onDispose,
      Func<ContentWriter> createContentStream)
    {
      _onDispose = onDispose;
      _doc = doc;
      _resources = resources;

      _transform = Matrix3x2.Identity;
      _createContentStream = createContentStream;
      _stateSaved = false;

      ApplyCanvasState(state);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public TextRenderingMode TextRenderingMode
    {
      get
      {
        // While a layer is pushed, the value lives on the layer's graphics. Otherwise the stream
        // is created if needed so its state can be read.
        if (_transparencyLayer != null)
        {
          return _transparencyLayer.Target.TextRenderingMode;
        }
        EnsureContentStream();
        return _contentStream.State.TextRenderingMode;
      }
      set
      {
        if (_transparencyLayer != null)
        {
          _transparencyLayer.Target.TextRenderingMode = value;
          return;
        }
        // The flush comes first so the mode is written inside the current saved state.
        FlushPenColor();
        _contentStream.SetTextRenderingMode(value);
      }
    }

    /// <summary>
    /// Gets <see cref="EldeRaDocument"/> associated with this graphics.
    /// </summary>
    public EldeRaDocument Doc => _doc;

    /// <summary>
    /// Advertises base and extended drawing, transform-change events and batch drawing.
    /// </summary>
    public override GcGraphicsFeatures Features => GcGraphicsFeatures.Base | GcGraphicsFeatures.BaseExtended |
                                                          GcGraphicsFeatures.TransformChangedEvent | GcGraphicsFeatures.BatchDraw;

    /// <summary>
    /// Gets a flag value indicating whether a disposable <see cref="IImage"/> may be disposed immediately 
    /// after passing it to some of the `Draw` methods.
    /// </summary>
    public override bool ImageCanBeDisposedAfterDrawing => false;

    /// <summary>
    /// Provides methods to customize layouting and drawing of text.
    /// </summary>
    public ITextLayoutHandler TextLayoutHandler
    {
      get => _textLayoutHandler;
      set => _textLayoutHandler = value;
    }

    /// <summary>
    /// Gets or sets the resolution of the graphics canvas in DPI.
    /// </summary>
    public override float Resolution
    {
      get => _resolution;
      set
      {
        // A DPI change rescales the canvas bounds by new/old DPI and keeps the angle, so the page
        // keeps its size in points. Example: going from 96 to 192 DPI turns an 816×1056 canvas
        // into 1632×2112.
        var state = new CanvasState { Dpi = value };
        var scale = value / _resolution;
        state.Bounds = new RectangleF(_canvasSize.Left * scale, _canvasSize.Top * scale,
          _canvasSize.Width * scale, _canvasSize.Height * scale);
        state.Angle = _rotation;
        ApplyCanvasState(state);
      }
    }

    public SizeF CanvasSize
    {
      get => _canvasSize.Size;
      // Keeps the origin, replaces width and height, and recomputes the page matrix. An unchanged
      // size does nothing.
      internal set {
        if (_canvasSize.Size == value) {
          return;
        }
        _canvasSize = new RectangleF(_canvasSize.X, _canvasSize.Y, value.Width, value.Height);
        UpdateRotation();
      }
    }

    public override Matrix3x2 Transform
    {
      get => _transform;
      set
      {
        // An equal value is ignored. Otherwise the page-space transform is recomputed and state is
        // marked dirty. Every layer in the chain gets the same transform shifted by its origin.
        // Example: a translation of (50, 70) becomes (40, 50) in a layer whose Left and Top are
        // (10, 20).
        if (_transform == value) return;
        _transform = value;
        UpdateRotation();
        for (var layer = _transparencyLayer; layer != null; layer = layer.Parent)
        {
          var matrix = value;
          matrix.M31 -= layer.Left;
          matrix.M32 -= layer.Top;
          layer.Target.Transform = matrix;
        }
      }
    }

    /// <summary>
    /// Gets or sets current soft mask of this graphics.
    /// </summary>
    public SoftMaskBase SoftMask
    {
      get
      {
        if (_transparencyLayer != null)
        {
          return _transparencyLayer.Target.SoftMask;
        }
        EnsureContentStream();
        return _contentStream.State.ActiveMask;
      }
      set
      {
        if (_transparencyLayer != null)
        {
          _transparencyLayer.Target.SoftMask = value;
          return;
        }
        // The flush skips re-applying the old mask because it is about to be replaced. A null
        // value is stored as SoftMaskBase.None.
        FlushPenColor(false, false);
        if (value == null) value = SoftMaskBase.None;
        SetMaskInternal(value);
      }
    }

    /// <summary>
    /// Determines whether this instance supports a specified blendMode.
    /// </summary>
    public override bool IsBlendModeSupported(BlendMode blendMode)
    {
      switch (blendMode)
      {
        case BlendMode.Normal:
        case BlendMode.Multiply:
        case BlendMode.Screen:
        case BlendMode.Darken:
        case BlendMode.Lighten:
        case BlendMode.ColorDodge:
        case BlendMode.ColorBurn:
        case BlendMode.HardLight:
        case BlendMode.SoftLight:
        case BlendMode.Difference:
        case BlendMode.Exclusion:
        case BlendMode.Overlay:
          return true;
        default:
          return false;
      }
    }

    public override bool IsInterpolationModeSupported(InterpolationMode interpolationMode)
    {
      return interpolationMode == InterpolationMode.NearestNeighbor;
    }

    /// <summary>
    /// Creates a form XObject with the rectangle's width and height at origin 0,0 and marks it as a
    /// transparency group with the given isolation and knockout.
    /// </summary>
    public override IGcTransparencyGroup CreateTransparencyGroup(Rectangle size, bool isolated, bool knockout, bool softMask)
    {
      var group = new TransparencyGroup();
      group.Form = new FormXObject(Doc, new RectangleF(0, 0, size.Width, size.Height));
      group.Form.GroupSettings = new GroupSettings
      {
        Isolated = isolated,
        Knockout = knockout,
        Kind = GroupKind.Transparency
      };
      return group;
    }

    /// <summary>
    /// Paints a group's form onto this graphics at dstPoint. The user transform is set to identity
    /// first, so the flush writes only the clips and the page matrix. The form is placed with a
    /// matrix that flips y and puts its bottom edge at dstPoint.Y plus the height. Alpha, when
    /// given, is written before q and so stays in effect after Q. The caller's transform is
    /// restored at the end.
    /// </summary>
    public override void Composite(IGcTransparencyGroup srcLayer, Rectangle srcBounds, Point dstPoint, float? alpha)
    {
      var pdfGroup = (TransparencyGroup) srcLayer;
      var savedTransform = Transform;
      Transform = Matrix3x2.Identity;
      FlushPenColor();
      if (alpha.HasValue)
      {
        _contentStream.SetCurrentAlpha(alpha.Value, _resources);
      }
      PdfName name = _resources.AddXObject(pdfGroup.Form);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.q);
      _contentStream.BeginContentSection();
      _contentStream.Write(new Matrix3x2(1, 0, 0, -1, dstPoint.X, dstPoint.Y + srcBounds.Height));
      _contentStream.AsContentSection(PdfTokens.cm);
      _contentStream.BeginContentSection();
      _contentStream.WriteName(name);
      _contentStream.AsContentSection(PdfTokens.Do);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.Q);
      Transform = savedTransform;
    }

    /// <summary>
    /// Null removes the mask directly. Otherwise the mask is set while the user transform is
    /// identity, so _maskTransform records identity and the mask's form matrix places it in page
    /// space. The forced flush opens a fresh saved state without restoring the previous mask.
    /// </summary>
    public override void SetTransparencyMask(object nativeMask)
    {
      if (nativeMask == null)
      {
        FlushPenColor();
        _contentStream.SetSoftMask(SoftMaskBase.None, _resources);
        return;
      }
      
      var savedTransform = Transform;
      Transform = Matrix3x2.Identity;
      FlushPenColor(true, false);

      SetMaskInternal((PdfSoftMask)nativeMask);

      Transform = savedTransform;
    }

    /// <summary>
    /// Turns a rendered group into a soft mask. The form gets a y-flipping matrix that places it at
    /// maskBounds, and maskType selects the Alpha or Luminosity subtype.
    /// </summary>
    public override object CreateTransparencyMask(IGcTransparencyGroup layer, TransparencyMaskType maskType, Rectangle maskBounds)
    {
      var group = (TransparencyGroup)layer;
      var form = group.Form;
      form.Matrix = new Matrix3x2(1, 0, 0, -1, maskBounds.X, maskBounds.Y + maskBounds.Height);
      var softMask = new PdfSoftMask
      {
        FormXObject = form,
        Subtype = maskType == TransparencyMaskType.Alpha ? PdfName.Std.Alpha : PdfName.Std.Luminosity
      };
      return softMask;
    }

    /// <summary>
    /// Opens a new isolated layer: the transformed content bounds clipped to the parent layer (or
    /// the canvas), in whole units. Example: canvas 0,0–100,100 with bounds mapping to (10.3, 20.7,
    /// 50×30) gives edges 10, 20, 61, 51 and a 51×31 group. When that intersection is empty, the
    /// full parent area is used. Without content bounds, the parent area is used as is.
    /// </summary>
    public override void PushTransparencyLayer(RectangleF? contentBounds, float opacity)
    {
      int left, top, right, bottom;
      EldeRaGraphics graphics;

      var parentLayer = _transparencyLayer;
      if (parentLayer == null)
      {
        var targetBounds = _canvasSize;
        left = (int)Math.Floor(targetBounds.X);
        top = (int)Math.Floor(targetBounds.Y);
        right = (int)Math.Ceiling(targetBounds.Right);
        bottom = (int)Math.Ceiling(targetBounds.Bottom);
        graphics = this;
      }
      else
      {
        left = parentLayer.Left;
        top = parentLayer.Top;
        right = parentLayer.Right;
        bottom = parentLayer.Bottom;
        graphics = parentLayer.Target;
      }

      var newLeft = left;
      var newTop = top;
      var newRight = right;
      var newBottom = bottom;
      if (contentBounds.HasValue)
      {
        var transformed = _transform.Transform(contentBounds.Value).ToRect();
        newLeft = Math.Max(newLeft, (int)Math.Floor(transformed.X));
        newTop = Math.Max(newTop, (int)Math.Floor(transformed.Y));
        newRight = Math.Min(newRight, (int)Math.Ceiling(transformed.Right));
        newBottom = Math.Min(newBottom, (int)Math.Ceiling(transformed.Bottom));
        if ((newLeft >= newRight)
          || (newTop >= newBottom))
        {
          newLeft = left;
          newTop = top;
          newRight = right;
          newBottom = bottom;
        }
      }
      // The group is created through the graphics that will later composite it: this one, or the
      // parent layer's graphics.
      var transparencyGroup = (TransparencyGroup)graphics.CreateTransparencyGroup(
        new Rectangle(0, 0, newRight - newLeft, newBottom - newTop), true, false, false);

      var content = new TransparencyLayer(transparencyGroup, parentLayer, opacity) 
        { Left = newLeft, Top = newTop, Right = newRight, Bottom = newBottom };

      // The layer graphics draws with the user transform shifted by the layer origin, so content
      // lands at the same page position once it is composited back at (Left, Top).
      var transform = _transform;
      transform.M31 -= newLeft;
      transform.M32 -= newTop;
      content.Target.Transform = transform;
      // With explicit bounds, the untransformed bounds are also clipped inside the layer. The clip
      // is kept so Pop can remove it.
      if (contentBounds.HasValue)
      {
        var clipRegion = new ClipRegion(contentBounds.Value);
        content.Target.PushClip(clipRegion);
        content.Clip = clipRegion;
      }
      _transparencyLayer = content;
    }

    /// <summary>
    /// Composites the innermost layer into its parent (or into this graphics) at its offset from
    /// the parent, using the layer's opacity. Example: a layer at (30, 40) inside a parent at (10,
    /// 20) lands at offset (20, 20). A form with no content is not composited, but the layer is
    /// still popped. With no layer pushed, nothing happens.
    /// </summary>
    public override void PopTransparencyLayer()
    {
      var layer = _transparencyLayer;
      if (layer == null) return;
      if (layer.Clip != null)
      {
        layer.Target.PopClip(layer.Clip);
      }
      Point offset;
      EldeRaGraphics graphics;
      var previousContent = layer.Parent;
      if (previousContent == null)
      {
        offset = new Point(layer.Left, layer.Top);
        graphics = this;
      }
      else
      {
        offset = new Point(layer.Left - previousContent.Left, layer.Top - previousContent.Top);
        graphics = previousContent.Target;
      }

      if (layer.Group.Form.HasContent())
      {
        graphics.Composite(layer.Group, new Rectangle(0, 0, layer.Right - layer.Left, layer.Bottom - layer.Top), offset, layer.Opacity);
      }

      _transparencyLayer = previousContent;
    }

    /// <summary>
    /// Opens a content section with the specified marked content tag.
    /// </summary>
    /// <param name="markedContentTag">The tag of the marked content sequence.</param>
    /// <remarks>
    /// End the content section with <see cref="EndMarkedContent"/> method.
    /// </remarks>
    public void BeginMarkedContent(string markedContentTag)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.BeginMarkedContent(markedContentTag);
        return;
      }
      // Marked-content operators only ensure the stream exists and do not flush, so they open no
      // new saved state.
      EnsureContentStream();
      _contentStream.BeginContentSection();
      _contentStream.WriteName(markedContentTag);
      _contentStream.AsContentSection(PdfTokens.BMC);
    }

    /// <summary>
    /// Opens a content section with the specified tag.
    /// </summary>
    /// <param name="tag">A tag specifying a structure element type.</param>
    /// <remarks>
    /// End the content section with <see cref="EndMarkedContent"/> method.
    /// </remarks>
    public void BeginMarkedContent(MarkedContent.TagBase tag)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.BeginMarkedContent(tag);
        return;
      }
      EnsureContentStream();
      _contentStream.BeginContentSection();
      tag.WriteTag(_contentStream);
      // BDC carries the tag's property list. A tag without properties uses plain BMC.
      _contentStream.AsContentSection(tag.HasProperties ? PdfTokens.BDC : PdfTokens.BMC);
    }

    /// <summary>
    /// Ends a marked content section opened with one of the <b>BeginMarkedContent</b> methods.
    /// </summary>
    public void EndMarkedContent()
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.EndMarkedContent();
        return;
      }
      EnsureContentStream();
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.EMC);
    }

    public void BeginLayer(string layerName)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.BeginLayer(layerName);
        return;
      }
      // An unknown layer name throws. A known group is registered as a page property resource and
      // opened with /OC /name BDC.
      var group = Doc.OptionalContent.Groups.FindByName(layerName);
      if (group == null)
      {
        throw new Exception(string.Format(Strings.LayerNotFound, layerName));
      }
      EnsureContentStream();
      _contentStream.BeginContentSection();
      var name = _resources.AddProperties(group);
      _contentStream.WriteName("OC");
      _contentStream.WriteName(name);
      _contentStream.AsContentSection(PdfTokens.BDC);
    }

    /// <summary>
    /// Same as the by-name overload, but the optional content group is given directly.
    /// </summary>
    public void BeginLayer(OptionalContentGroup layer)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.BeginLayer(layer);
        return;
      }
      EnsureContentStream();
      _contentStream.BeginContentSection();
      var name = _resources.AddProperties(layer);
      _contentStream.WriteName("OC");
      _contentStream.WriteName(name);
      _contentStream.AsContentSection(PdfTokens.BDC);
    }

    /// <summary>
    /// Same again, for an optional content membership dictionary.
    /// </summary>
    public void BeginLayer(OptionalContentMembership layer)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.BeginLayer(layer);
        return;
      }
      EnsureContentStream();
      _contentStream.BeginContentSection();
      var name = _resources.AddProperties(layer);
      _contentStream.WriteName("OC");
      _contentStream.WriteName(name);
      _contentStream.AsContentSection(PdfTokens.BDC);
    }

    /// <summary>
    /// Writes EMC, the same operator that ends marked content, so layers and marked content share
    /// one nesting order.
    /// </summary>
    public void EndLayer()
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.EndLayer();
        return;
      }
      EnsureContentStream();
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.EMC);
    }

    /// <summary>
    /// Draws the form scaled into each tile of the image layout computed for destBounds and the
    /// alignment, and returns the tile rectangles. The form's natural size is its bounds in points
    /// converted to canvas units: 72×36 pt at 96 DPI is 96×48. A null or empty form draws nothing
    /// and returns null bounds.
    /// </summary>
    public void DrawForm(FormXObject fxo, RectangleF destBounds, RectangleF? clipBounds, ImageAlign align, out RectangleF[] imageBounds)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.DrawForm(fxo, destBounds, clipBounds, align, out imageBounds);
        return;
      }
      CheckDisposed();
      if (fxo == null || fxo.Empty)
      {
        imageBounds = null;
        return;
      }
      var formBounds = fxo.Bounds;
      var formSize = new SizeF(formBounds.Width * Resolution / 72f, formBounds.Height * Resolution / 72f);
      var layout = CalculateImageLayout(formSize, align, destBounds);
      // A clip is pushed only when the tiles would spill outside clipBounds. The using block pops
      // it after drawing.
      var needClip = clipBounds.HasValue && NeedsClip(destBounds, clipBounds.Value, layout);
      using (PushClip(needClip ? clipBounds : null))
      {
        // The forced flush opens a fresh saved state. Stroke and fill alpha are reset to 1 so an
        // earlier opacity does not fade the form.
        FlushPenColor(true);
        _contentStream.SetStrokeAndFillAlpha(1f, 1f, _resources);
        imageBounds = new RectangleF[layout.Columns * layout.Rows];
        var index = 0;
        for (var col = 0; col < layout.Columns; col++)
        {
          for (var row = 0; row < layout.Rows; row++)
          {
            var rect = new RectangleF(destBounds.X + layout.OffsetX + col * layout.TileSize.Width,
              destBounds.Y + layout.OffsetY + row * layout.TileSize.Height, layout.TileSize.Width, layout.TileSize.Height);
            imageBounds[index++] = rect;
            var name = _resources.AddXObject(fxo);
            _contentStream.BeginContentSection();
            _contentStream.AsContentSection(PdfTokens.q);
            _contentStream.BeginContentSection();
            // Scales form space to the tile and flips y, putting the form's bottom at the tile's
            // bottom edge. Example: a 100×50 form in a 200×100 tile at (10, 10) gets (2, 0, 0, -2,
            // 10, 110).
            _contentStream.Write(new Matrix3x2(rect.Width / formBounds.Width, 0, 0, -rect.Height / formBounds.Height, rect.X, rect.Height + rect.Y));
            _contentStream.AsContentSection(PdfTokens.cm);
            _contentStream.BeginContentSection();
            _contentStream.WriteName(name);
            _contentStream.AsContentSection(PdfTokens.Do);
            _contentStream.BeginContentSection();
            _contentStream.AsContentSection(PdfTokens.Q);
          }
        }
      }
    }

    public void DrawForm(FormXObject fxo, RectangleF destBounds, RectangleF? clipBounds, ImageAlign align)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.DrawForm(fxo, destBounds, clipBounds, align);
        return;
      }
      // Rejects a form that belongs to another document, then draws and discards the tile bounds.
      if (fxo != null && fxo.Doc != _doc)
      {
        throw new Exception(Strings.FormXObjectFromAnotherDocument);
      }
      DrawForm(fxo, destBounds, clipBounds, align, out RectangleF[] _);
    }

    /// <summary>
    /// Writes the form scaled into bounds with a y flip. It neither flushes state nor creates the
    /// stream, so the content stream must already exist.
    /// </summary>
    internal void DrawFormXObject(FormXObject form, RectangleF bounds)
    {
      var name = _resources.AddXObject(form);
      var formBounds = form.Bounds;
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.q);
      _contentStream.BeginContentSection();
      _contentStream.Write(new Matrix3x2(bounds.Width / formBounds.Width, 0, 0, -bounds.Height / formBounds.Height, bounds.X, bounds.Height + bounds.Y));
      _contentStream.AsContentSection(PdfTokens.cm);
      _contentStream.BeginContentSection();
      _contentStream.WriteName(name);
      _contentStream.AsContentSection(PdfTokens.Do);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.Q);
    }

    /// <summary>
    /// Closes the saved state opened by FlushPenColor and restores the resources captured at stream
    /// creation. State is marked dirty so a later drawing call reopens it. Does nothing when no
    /// state is open.
    /// </summary>
    internal void RestoreDeferredState()
    {
      if (_contentStream != null && _stateSaved)
      {
        _contentStream.PopState();
        _contentStream.State.RestoreResources(_savedResources);
        _stateDirty = true;
        _stateSaved = false;
      }
    }

    internal void ApplyCanvasState(CanvasState state)
    {
      // Stores DPI, bounds and angle, and recomputes the page matrix, only when one of them
      // changed.
      if (_resolution == state.Dpi && _canvasSize == state.Bounds && _rotation == state.Angle)
      {
        return;
      }
      _resolution = state.Dpi;
      _canvasSize = state.Bounds;
      _rotation = state.Angle;
      UpdateRotation();
    }

    internal void DrawSignatureField(RectangleF rect, Color backColor, Annotations.Border border, SignatureProperties appearance)
    {
      // Appearance settings override the back color and border passed in.
      if (appearance.SignatureAppearance.BackColor.HasValue)
      {
        backColor = appearance.SignatureAppearance.BackColor.Value;
      }
      if (appearance.SignatureAppearance.Border != null)
      {
        border = appearance.SignatureAppearance.Border;
      }

      string caption = appearance.SignatureAppearance.Caption;
      // Without an explicit caption, one is composed from the signer name, then the location in
      // parentheses (only after a name), then the signing time on a new line. The time uses the
      // shared format and culture when a culture is set. Example: name N, location L and a time
      // give N(L), a line break, then the time.
      if (string.IsNullOrEmpty(caption))
      {
        caption = string.Empty;
        if (!string.IsNullOrEmpty(appearance.SignerName))
        {
          caption += appearance.SignerName;
        }
        if (!string.IsNullOrEmpty(caption) && !string.IsNullOrEmpty(appearance.Location))
        {
          caption += "(" + appearance.Location + ")";
        }
        if (appearance.SigningDateTime.HasValue)
        {
          if (!string.IsNullOrEmpty(caption))
          {
            caption += "\r\n";
          }
          if (SignatureAppearance.culture != null)
          {
            caption += appearance.SigningDateTime.Value.ToString(SignatureAppearance.format, SignatureAppearance.culture);
          }
          else
          {
            caption += appearance.SigningDateTime.Value.ToString();
          }
        }
      }
      this.DrawPushButton(rect, caption, appearance.SignatureAppearance.Image, appearance.SignatureAppearance.TextFormat.Font, appearance.SignatureAppearance.TextFormat.FontSize, appearance.SignatureAppearance.TextFormat.ForeColor, backColor, Annotations.ImageScale.Xy, appearance.SignatureAppearance.CaptionImageRelation, border);
    }

    internal void DrawTimeStampField(RectangleF rect, Color backColor, Annotations.Border border, TimeStampProperties appearance)
    {
      if (appearance.SignatureAppearance.BackColor.HasValue)
      {
        backColor = appearance.SignatureAppearance.BackColor.Value;
      }
      if (appearance.SignatureAppearance.Border != null)
      {
        border = appearance.SignatureAppearance.Border;
      }
      string caption = appearance.SignatureAppearance.Caption;
      // Without an explicit caption, a time stamp shows its server URL. Otherwise the caption
      // stays as given.
      if (string.IsNullOrEmpty(caption))
      {
        if (appearance.TimeStamp is TimeStamp timeStamp)
        {          
          caption = timeStamp.ServerUrl;
        }
      }
      this.DrawPushButton(rect, caption, appearance.SignatureAppearance.Image, appearance.SignatureAppearance.TextFormat.Font, appearance.SignatureAppearance.TextFormat.FontSize, appearance.SignatureAppearance.TextFormat.ForeColor, backColor, Annotations.ImageScale.Xy, appearance.SignatureAppearance.CaptionImageRelation, border);
    }

    internal void DrawImageOrText(RectangleF rect, string text, IImage image, TextFormat textFormat)
    {
      // An image takes precedence and is stretched over rect. Otherwise the text is laid out to
      // rect and centered both ways.
      if (image != null)
      {
        base.DrawImage(image, rect, null, ImageAlign.StretchImage, 1f);
        return;
      }
      var textLayout = base.CreateTextLayout();
      GcGraphicsExt.ConfigureTextLayout(textLayout, rect.Width, rect.Height, textFormat, text, true,
        TextAlignment.Center, ParagraphAlignment.Center, false);
      base.DrawTextLayout(textLayout, rect.Location);
    }

    #region inheritance

    internal ContentWriter ContentWriter => _contentStream;

    internal PageResources ResourceRegistry => _resources;

    protected override BlendMode GetBlendMode()
    {
      if (_transparencyLayer != null)
      {
        return _transparencyLayer.Target.GetBlendMode();
      }
      EnsureContentStream();
      return DocumentUtils.ToBlendMode(_contentStream.State.BlendMode);
    }

    protected override void SetBlendMode(BlendMode value)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.SetBlendMode(value);
        return;
      }
      // Modes without a PDF mapping throw. Mapped ones are written after a flush so they land
      // inside the current saved state.
      if (DocumentUtils.TryMapBlendMode(value, out var blendMode))
      {
        FlushPenColor();
        _contentStream.SetBlendMode(blendMode, _resources);
        return;
      }
      throw new Exception(string.Format(GrapeCity.Documents.Common.Localization.Strings.BlendModeNotSupported, value));
    }

    /// <summary>
    /// The cast expects a path made by InternalCreatePath; any other IPath type throws
    /// InvalidCastException.
    /// </summary>
    protected override IClipRegion InternalCreateClipRegion(IPath graphicsPath) => 
        new ClipRegion((PathGeometry) graphicsPath);

    protected override IClipRegion InternalCreateClipRegion(RectangleF bounds) => new ClipRegion(bounds);

    protected override IPath InternalCreatePath()
    {
      return new PathGeometry();
    }

    #region public draw methods

    /// <summary>
    /// Draws a laid-out text block. Nothing is drawn when Truncate(TrimmingGranularity.None)
    /// returns false. Otherwise each line that has glyph runs goes to the horizontal or the
    /// vertical line renderer. Scratch buffers sized to the whole layout are reused by every run.
    /// Tags are reported to the layout handler as begin/end pairs across all lines, and the final
    /// end is sent here.
    /// </summary>
    protected override void InternalDrawTextLayout(TextLayout textLayout, PointF location)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalDrawTextLayout(textLayout, location);
        return;
      }
      FlushPenColor();
      if (!textLayout.Truncate(TrimmingGranularity.None))
      {
        return;
      }

      // Rendering mode and 100% horizontal scaling are reset once here; MainLoop then sets the
      // mode for each run.
      _contentStream.SetTextRenderingMode(TextRenderingMode.Fill);
      _contentStream.SetHorizontalScaling(100f);

      var glyphInfoArr = new GlyphSlot[textLayout.GlyphCount];
      // Two bytes per glyph of the whole layout, enough for any single run.
      var str = new byte[textLayout.GlyphCount * 2];
      var firstTag = true;
      object firstTagValue = null;
      var bounds = new RectangleF(textLayout.ContentX + location.X, textLayout.ContentY + location.Y,
        textLayout.ContentWidth, textLayout.ContentHeight);

      var stList = new List<SectionUnderline>();
      var utList = new List<SectionUnderline>();

      // TopToBottom lines go to the horizontal renderer; any other flow direction uses the
      // vertical one.
      if (textLayout.FlowDirection == FlowDirection.TopToBottom)
      {
        foreach (var line in textLayout.Lines)
        {
          if (line.GlyphRuns == null)
          {
            continue;
          }
          RenderTextLine(location.X, location.Y, line, glyphInfoArr, str, ref firstTag, ref firstTagValue, bounds, stList, utList);
        }
      }
      else
      {
        foreach (var line in textLayout.Lines)
        {
          if (line.GlyphRuns == null)
          {
            continue;
          }
          RenderTextLineVert(location.X, location.Y, line, glyphInfoArr, str, ref firstTag, ref firstTagValue, bounds, stList, utList);
        }
      }

      if (_textLayoutHandler != null && !firstTag)
      {
        _textLayoutHandler.TextTagEnd(this, textLayout, firstTagValue);
      }
    }

    protected override void InternalDrawLine(PointF p1, PointF p2, Pen pen)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalDrawLine(p1, p2, pen);
        return;
      }
      // Strokes one m/l segment with the pen's width, dash, cap, join and color.
      FlushPenColor();
      SetPen(pen);
      _contentStream.BeginContentSection();
      _contentStream.WriteFloat(p1.X);
      _contentStream.WriteFloat(p1.Y);
      _contentStream.AsContentSection(PdfTokens.m);
      _contentStream.BeginContentSection();
      _contentStream.WriteFloat(p2.X);
      _contentStream.WriteFloat(p2.Y);
      _contentStream.AsContentSection(PdfTokens.l);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.S);
    }

    protected override void InternalDrawLines(PointF[] points, Pen pen)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalDrawLines(points, pen);
        return;
      }
      FlushPenColor();
      SetPen(pen);
      // Writes an open polyline and strokes it with S. An empty array throws in WritePoints.
      WritePoints(points);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.S);
    }

    protected override void InternalDrawPolygon(PointF[] points, Pen pen)
    {      
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalDrawPolygon(points, pen);
        return;
      }
      FlushPenColor();
      SetPen(pen);
      // The same polyline is painted with s, which closes back to the first point before stroking.
      WritePoints(points);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.s);
    }

    protected override void InternalDrawRectangle(RectangleF bounds, Pen pen)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalDrawRectangle(bounds, pen);
        return;
      }
      FlushPenColor();
      SetPen(pen);
      // re builds the rectangle and s strokes it closed.
      WriteRect(bounds);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.s);
    }

    protected override void InternalDrawEllipse(RectangleF bounds, Pen pen)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalDrawEllipse(bounds, pen);
        return;
      }
      FlushPenColor();
      SetPen(pen);
      WriteEllipse(bounds);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.s);
    }

    protected override void InternalDrawRoundRect(RectangleF bounds, float radiusX, float radiusY, Pen pen)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalDrawRoundRect(bounds, radiusX, radiusY, pen);
        return;
      }
      FlushPenColor();
      SetPen(pen);
      WriteRoundRect(bounds, radiusX, radiusY);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.s);
    }

    protected override void InternalDrawPath(IPath path, Pen pen)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalDrawPath(path, pen);
        return;
      }
      FlushPenColor();
      // Figures carry their own h when closed, so the plain S stroke is used.
      SetPen(pen);
      ((PathGeometry)path).WritePath(_contentStream, Matrix3x2.Identity);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.S);
    }

    protected override void InternalFillEllipse(RectangleF bounds, Brush brush,
      RectangleF? brushBounds, Matrix3x2? brushTransform)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalFillEllipse(bounds, brush, brushBounds, brushTransform);
        return;
      }
      // Brush fills go through PenColor. The lambdas write the shape, give the brush area
      // (explicit brushBounds, else the shape bounds) and give the shape bounds. Ellipses,
      // rectangles and round rectangles fill with the non-zero winding rule.
      PenColor(brush, brushTransform, FillMode.Winding,
        () => WriteEllipse(bounds), () => brushBounds ?? bounds,
        () => bounds);
    }

    protected override void InternalFillEllipse(RectangleF bounds, Color color)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalFillEllipse(bounds, color);
        return;
      }
      // Color-only fill: sets the fill color, writes the shape and paints it with f.
      FlushPenColor();
      _contentStream.SetColor(color, _resources);
      WriteEllipse(bounds);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.f);
    }

    protected override void InternalFillRoundRect(RectangleF bounds, float radiusX, float radiusY, Brush brush,
      RectangleF? brushBounds, Matrix3x2? brushTransform)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalFillRoundRect(bounds, radiusX, radiusY, brush, brushBounds, brushTransform);
        return;
      }
      PenColor(brush, brushTransform, FillMode.Winding,
        () => WriteRoundRect(bounds, radiusX, radiusY),
        () => brushBounds ?? bounds, () => bounds);
    }

    protected override void InternalFillRoundRect(RectangleF bounds, float radiusX, float radiusY, Color color)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalFillRoundRect(bounds, radiusX, radiusY, color);
        return;
      }
      FlushPenColor();
      _contentStream.SetColor(color, _resources);
      WriteRoundRect(bounds, radiusX, radiusY);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.f);
    }

    protected override void InternalFillRectangle(RectangleF bounds, Brush brush,
      RectangleF? brushBounds, Matrix3x2? brushTransform)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalFillRectangle(bounds, brush, brushBounds, brushTransform);
        return;
      }
      PenColor(brush, brushTransform, FillMode.Winding,
        () => WriteRect(bounds), () => brushBounds ?? bounds, () => bounds);
    }

    protected override void InternalFillRectangle(RectangleF bounds, Color color)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalFillRectangle(bounds, color);
        return;
      }
      FlushPenColor();
      _contentStream.SetColor(color, _resources);
      WriteRect(bounds);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.f);
    }

    protected override void InternalFillPolygon(PointF[] points, Brush brush, FillMode fillMode,
      RectangleF? brushBounds, Matrix3x2? brushTransform)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalFillPolygon(points, brush, fillMode, brushBounds, brushTransform);
        return;
      }
      // Bounds matter only for pattern brushes, so the point scan is skipped for solid brushes. A
      // non-solid brush with no points throws in GetBounds.
      var polygonBounds = brush is SolidBrush ? RectangleF.Empty : GetBounds(points);
      PenColor(brush, brushTransform, fillMode, () => WritePoints(points),
        () => brushBounds ?? polygonBounds, () => polygonBounds);
    }

    protected override void InternalFillPolygon(PointF[] points, Color color, FillMode fillMode)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalFillPolygon(points, color, fillMode);
        return;
      }
      FlushPenColor();
      _contentStream.SetColor(color, _resources);
      // An explicit h closes the polygon before f or f*, chosen by the fill mode.
      WritePoints(points);
      _contentStream.BeginContentSection();      
      _contentStream.AsContentSection(PdfTokens.h);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(fillMode == FillMode.Winding ? PdfTokens.f : PdfTokens.fStar);
    }

    protected override void InternalFillPath(IPath path, Brush brush,
      RectangleF? brushBounds, Matrix3x2? brushTransform)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalFillPath(path, brush, brushBounds, brushTransform);
        return;
      }

      // The path's own FillMode selects f or f*. Bounds are measured only for non-solid brushes.
      var pdfPath = (PathGeometry) path;
      var pathBounds = brush is SolidBrush ? RectangleF.Empty : pdfPath.GetBounds();
      PenColor(brush, brushTransform, pdfPath.FillMode, () => pdfPath.WritePath(_contentStream, Matrix3x2.Identity),
        () => brushBounds ?? pathBounds, () => pathBounds);
    }

    protected override void InternalFillPath(IPath path, Color color)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalFillPath(path, color);
        return;
      }
      FlushPenColor();
      _contentStream.SetColor(color, _resources);
      var pdfPath = (PathGeometry)path;
      pdfPath.WritePath(_contentStream, Matrix3x2.Identity);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(pdfPath.FillMode == FillMode.Winding ? PdfTokens.f : PdfTokens.fStar);    
    }

    /// <summary>
    /// Registers the image as an XObject and paints it with a cm that maps the unit image square
    /// onto dstRect, flipped so the image's top row is at dstRect's top. The current alpha is set
    /// to opacity before q, so it stays set after Q.
    /// </summary>
    protected override void InternalDrawImage(RectangleF dstRect, IImage image, float opacity)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalDrawImage(dstRect, image, opacity);
        return;
      }
      FlushPenColor();

      var wrapper = GetNativeImage(image);

      var form = _resources.AddXObject(wrapper);
      _contentStream.SetCurrentAlpha(opacity, _resources);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.q);

      _contentStream.BeginContentSection();
      _contentStream.Write(new Matrix3x2(dstRect.Width, 0, 0, -dstRect.Height, dstRect.X, dstRect.Height + dstRect.Y));
      _contentStream.AsContentSection(PdfTokens.cm);

      _contentStream.BeginContentSection();
      _contentStream.WriteName(form);
      _contentStream.AsContentSection(PdfTokens.Do);

      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.Q);
    }

    /// <summary>
    /// Serializes the clip path once as path, W or W*, then n, in page space through
    /// _absoluteTransform, and keeps the bytes in _clips. FlushPenColor replays them before the
    /// page matrix is concatenated, which is why the absolute transform is baked in. The clip
    /// therefore keeps the user transform that was current when it was set.
    /// </summary>
    protected override void InternalSetClip(IClipRegion clipRegion)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalSetClip(clipRegion);
        return;
      }
      var region = (ClipRegion) clipRegion;
      using (var strm = new MemoryStream())
      {
        var stream = new ContentWriter(_doc, strm, null, false);
        region.Path.WritePath(stream, _absoluteTransform);

        stream.BeginContentSection();
        stream.AsContentSection(region.Path.FillMode == FillMode.Winding
            ? PdfTokens.W
            : PdfTokens.WStar);
        
        stream.BeginContentSection();
        stream.AsContentSection(PdfTokens.n);
        stream.Flush();

        _clips.Add(new ClipEntry { Clip = region, Data = strm.ToArray() });
        _stateDirty = true;
      }
    }

    protected override void InternalRemoveClip(IClipRegion clipRegion)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.InternalRemoveClip(clipRegion);
        return;
      }
      // Removes only the newest entry for this region. An unknown region leaves the list and the
      // dirty flag unchanged.
      for (var i = _clips.Count - 1; i >= 0; i--)
      {
        if (_clips[i].Clip == clipRegion)
        {
          _clips.RemoveAt(i);
          _stateDirty = true;
          return;
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      // After base disposal, closes any saved state left open and raises the owner's callback.
      base.Dispose(disposing);
      if (disposing)
      {
        RestoreDeferredState();
        _onDispose?.Invoke(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Writes a glyph run with per-glyph advances as text operators; DrawTextAsPath hands it to the
    /// base class instead. The matrix becomes the user transform during the call so the flush
    /// writes it. The font is selected at size 1, so advances compare with glyph widths divided by
    /// 1000. A new text object starts after each font switch, and an advance that differs from the
    /// font width beyond the tolerance switches the writer to a TJ array with corrections.
    /// </summary>
    public override void DrawGlyphs(Font font, ushort[] glyphs, float[] glyphAdvances, string[] glyphUtf16, int length, Color color, Matrix3x2 matrix)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.DrawGlyphs(font, glyphs, glyphAdvances, glyphUtf16, length, color, matrix);
        return;
      }
      if (DrawTextAsPath)
      {
        base.DrawGlyphs(font, glyphs, glyphAdvances, glyphUtf16, length, color, matrix);
        return;
      }
      SanitizeGlyphs(font, glyphs, length);
      var oldTransform = Transform;
      Transform = matrix;

      FlushPenColor();

      // The document's handler for this font supplies the subset wrapper that looks glyphs up and
      // adds missing ones with their text.
      var handler = _doc.FontHandlers.GetFontHandler(font);
      var fontSubset = handler.Wrapper;
      _contentStream.SetTextRenderingMode(TextRenderingMode.Fill);
      _contentStream.SetColor(color, _resources);
      // Sized at two bytes per glyph for the whole call.
      var rawBytes = new byte[length * 2];
      var rawBytesPos = 0;
      GlyphFont currentFont = null;
      var adjustment = false;
      for (var i = 0; i < length; i++)
      {
        var pdfGlyphInfo = fontSubset.GetGlyph(glyphs[i], false);
        if (pdfGlyphInfo == null)
        {
          pdfGlyphInfo = fontSubset.AddGlyph(glyphs[i], glyphUtf16[i], false);
        }

        // On a font switch, pending bytes are finished first: with TJ when an array is already
        // open, otherwise in a stand-alone BT … Tj. The text object is then closed, and the new
        // font is selected before the next glyph is written.
        if (currentFont != pdfGlyphInfo.Font)
        {
          if (currentFont != null && (rawBytesPos > 0 || adjustment))
          {
            if (adjustment)
            {
              _contentStream.WriteValue(rawBytes, rawBytesPos);
              _contentStream.EndArray();
              _contentStream.AsContentSection(PdfTokens.TJ);
              adjustment = false;
            }
            else
            {
              _contentStream.BeginContentSection();
              _contentStream.AsContentSection(PdfTokens.BT);
              _contentStream.BeginContentSection();
              _contentStream.WriteValue(rawBytes, rawBytesPos);
              _contentStream.AsContentSection(PdfTokens.Tj);
            }
            _contentStream.BeginContentSection();
            _contentStream.AsContentSection(PdfTokens.ET);
            rawBytesPos = 0;
          }
          currentFont = pdfGlyphInfo.Font;
          _contentStream.SetCurrentFont(currentFont, 1f, _resources);
        }

        pdfGlyphInfo.Write(rawBytes, ref rawBytesPos);

        // TJ numbers are subtracted from the next position in thousandths of the font size, so
        // writing (width/1000 − advance)·1000 yields exactly the requested advance. Example: width
        // 500 and advance 0.52 give −20, so the pen moves 0.52 instead of 0.5.
        var adjust = pdfGlyphInfo.Metrics.Width / 1000f - glyphAdvances[i];
        if (Math.Abs(adjust) > GlyphAdvanceTolerance)
        {
          if (!adjustment)
          {
            _contentStream.BeginContentSection();
            _contentStream.AsContentSection(PdfTokens.BT);
            _contentStream.BeginContentSection();
            _contentStream.BeginArray();
            adjustment = true;
          }
          _contentStream.WriteValue(rawBytes, rawBytesPos);
          _contentStream.WriteFloat(adjust * 1000f);

          rawBytesPos = 0;
        }
      }

      // Writes out the remainder: closes the open TJ array, or writes leftover bytes in their own
      // text object.
      if (adjustment)
      {
        if (rawBytesPos > 0)
        {
          _contentStream.WriteValue(rawBytes, rawBytesPos);
        }
        _contentStream.EndArray();
        _contentStream.AsContentSection(PdfTokens.TJ);
        _contentStream.BeginContentSection();
        _contentStream.AsContentSection(PdfTokens.ET);
      }
      else if (rawBytesPos > 0)
      {
        _contentStream.BeginContentSection();
        _contentStream.AsContentSection(PdfTokens.BT);
        _contentStream.BeginContentSection();
        _contentStream.WriteValue(rawBytes, rawBytesPos);
        _contentStream.AsContentSection(PdfTokens.Tj);
        _contentStream.BeginContentSection();
        _contentStream.AsContentSection(PdfTokens.ET);
      }
      // Restoring the caller's transform marks state dirty again when it differs from the glyph
      // matrix.
      Transform = oldTransform;
    }

    /// <summary>
    /// Vertical counterpart of DrawGlyphs using vertical glyph metrics. current_y accumulates the
    /// requested advances down the column. preserved_y is where the current text object starts, and
    /// a new object begins with a Tm translating to −preserved_y. A glyph whose origin offsets
    /// differ from the font's is written alone in its own text object, shifted by the differences.
    /// Other glyphs are batched, switching to a TJ array when an advance needs a correction.
    /// </summary>
    public override void DrawVertGlyphs(Font font, ushort[] glyphs, float[] glyphAdvances, float[] glyphVx, float[] glyphVy, string[] glyphUtf16, int length, Color color, Matrix3x2 matrix)
    {
      if (_transparencyLayer != null)
      {
        _transparencyLayer.Target.DrawVertGlyphs(font, glyphs, glyphAdvances, glyphVx, glyphVy, glyphUtf16, length, color, matrix);
        return;
      }
      if (DrawTextAsPath)
      {
        base.DrawVertGlyphs(font, glyphs, glyphAdvances, glyphVx, glyphVy, glyphUtf16, length, color, matrix);
        return;
      }
      SanitizeGlyphs(font, glyphs, length);
      var oldTransform = Transform;
      Transform = matrix;

      FlushPenColor();

      var handler = _doc.FontHandlers.GetFontHandler(font);
      var fontSubset = handler.Wrapper;
      _contentStream.SetTextRenderingMode(TextRenderingMode.Fill);
      _contentStream.SetColor(color, _resources);
      var rawBytes = new byte[length * 2];
      var rawBytesPos = 0;
      GlyphFont currentFont = null;
      var current_y = 0f;
      var preserved_y = 0f;
      var arrayMode = false;
      for (var i = 0; i < length; i++)
      {
        var pdfGlyphInfo = fontSubset.GetGlyph(glyphs[i], true);
        if (pdfGlyphInfo == null)
        {
          pdfGlyphInfo = fontSubset.AddGlyph(glyphs[i], glyphUtf16[i], true);
        }

        // Differences between the requested and the font's vertical origin, both in em units.
        var vx_adj = glyphVx[i] - pdfGlyphInfo.Metrics.Vx / 1000f;
        var vy_adj = glyphVy[i] - pdfGlyphInfo.Metrics.Vy / 1000f;

        var needTd = Math.Abs(vx_adj) > GlyphAdvanceTolerance || Math.Abs(vy_adj) > GlyphAdvanceTolerance;

        // Before an origin-shifted glyph or a font change, the pending batch is written out, and
        // the next object starts at the y reached so far.
        if (needTd || currentFont != pdfGlyphInfo.Font)
        {
          if (arrayMode)
          {
            if (rawBytesPos > 0)
            {
              _contentStream.WriteValue(rawBytes, rawBytesPos);
              rawBytesPos = 0;
            }
            _contentStream.EndArray();
            _contentStream.AsContentSection(PdfTokens.TJ);
            _contentStream.BeginContentSection();
            _contentStream.AsContentSection(PdfTokens.ET);
            arrayMode = false;
          }
          else if (rawBytesPos > 0)
          {
            _contentStream.BeginContentSection();
            _contentStream.AsContentSection(PdfTokens.BT);
            if (preserved_y != 0)
            {
              _contentStream.BeginContentSection();
              var matrix1 = new Matrix3x2(1, 0, 0, 1, 0, -preserved_y);
              _contentStream.Write(matrix1);
              _contentStream.AsContentSection(PdfTokens.Tm);
            }
            _contentStream.BeginContentSection();
            _contentStream.WriteValue(rawBytes, rawBytesPos);
            _contentStream.AsContentSection(PdfTokens.Tj);
            _contentStream.BeginContentSection();
            _contentStream.AsContentSection(PdfTokens.ET);
            rawBytesPos = 0;
          }
          preserved_y = current_y;
        }
        if (currentFont != pdfGlyphInfo.Font)
        {
          currentFont = pdfGlyphInfo.Font;
          _contentStream.SetCurrentFont(currentFont, 1f, _resources);
        }

        if (needTd)
        {
          _contentStream.BeginContentSection();
          _contentStream.AsContentSection(PdfTokens.BT);

          _contentStream.BeginContentSection();
          // Translates by the origin correction plus the advance accumulated so far, with y
          // negated like the other Tm writes here.
          var matrix1 = new Matrix3x2(1, 0, 0, 1, vx_adj, -preserved_y - vy_adj);
          _contentStream.Write(matrix1);
          _contentStream.AsContentSection(PdfTokens.Tm);

          _contentStream.BeginContentSection();
          pdfGlyphInfo.Write(rawBytes, ref rawBytesPos);
          _contentStream.WriteValue(rawBytes, rawBytesPos);
          _contentStream.AsContentSection(PdfTokens.Tj);

          _contentStream.BeginContentSection();
          _contentStream.AsContentSection(PdfTokens.ET);
          rawBytesPos = 0;

          current_y += glyphAdvances[i];
          preserved_y = current_y;
        }
        else
        {
          pdfGlyphInfo.Write(rawBytes, ref rawBytesPos);

          // The font's vertical width, in thousandths of an em, is added rather than subtracted. A
          // font value of −1000 against a requested advance of 1.0 needs no correction; an advance
          // of 1.1 gives 0.1, written as 100.
          var adjust = glyphAdvances[i] + pdfGlyphInfo.Metrics.VerticalWidth / 1000f;
          if (Math.Abs(adjust) > GlyphAdvanceTolerance)
          {
            if (!arrayMode)
            {
              _contentStream.BeginContentSection();
              _contentStream.AsContentSection(PdfTokens.BT);
              if (preserved_y != 0)
              {
                _contentStream.BeginContentSection();
                var matrix1 = new Matrix3x2(1, 0, 0, 1, 0, -preserved_y);
                _contentStream.Write(matrix1);
                _contentStream.AsContentSection(PdfTokens.Tm);
              }
              _contentStream.BeginContentSection();
              _contentStream.BeginArray();
              arrayMode = true;
            }
            _contentStream.WriteValue(rawBytes, rawBytesPos);
            _contentStream.WriteFloat(adjust * 1000f);

            rawBytesPos = 0;
          }
          current_y += glyphAdvances[i];
        }        
      }

      // Writes out the remainder, starting a positioned text object for leftover bytes when no
      // array is open.
      if (arrayMode)
      {
        if (rawBytesPos > 0)
        {
          _contentStream.WriteValue(rawBytes, rawBytesPos);
        }
        _contentStream.EndArray();
        _contentStream.AsContentSection(PdfTokens.TJ);
        _contentStream.BeginContentSection();
        _contentStream.AsContentSection(PdfTokens.ET);
      }
      else if (rawBytesPos > 0)
      {
        _contentStream.BeginContentSection();
        _contentStream.AsContentSection(PdfTokens.BT);
        if (preserved_y != 0)
        {
          _contentStream.BeginContentSection();
          var matrix1 = new Matrix3x2(1, 0, 0, 1, 0, -preserved_y);
          _contentStream.Write(matrix1);
          _contentStream.AsContentSection(PdfTokens.Tm);
        }
        _contentStream.BeginContentSection();
        _contentStream.WriteValue(rawBytes, rawBytesPos);
        _contentStream.AsContentSection(PdfTokens.Tj);

        _contentStream.BeginContentSection();
        _contentStream.AsContentSection(PdfTokens.ET);
      }
      Transform = oldTransform;
    }

    /// <summary>
    /// Places the text at (x, y) with y flipped to undo the page matrix's flip. The italic skew is
    /// added only when italic is requested from a font that is not itself italic. A character width
    /// factor pre-scales x.
    /// </summary>
    private static void WriteHorizontalTextMatrix(ContentWriter writer, float x, float y, GlyphRun run)
    {
      writer.BeginContentSection();
      var matrix = new Matrix3x2(1, 0, 0, -1, x, y);
      if ((run.Format.FontStyle & FontStyle.Italic) != 0 && !run.Format.Font.FontItalic)
      {
        matrix.M21 = italicSkew;
      }
      if (run.Format.HasCharWidthFactor)
      {
        matrix = Matrix3x2.Multiply(Matrix3x2.CreateScale(run.CharWidthFactor, 1f), matrix);
      }
      writer.Write(matrix);
      writer.AsContentSection(PdfTokens.Tm);
    }

    /// <summary>
    /// Upright vertical runs shift x by the run's vertical baseline offset. The skew goes into M12,
    /// and the width factor scales y.
    /// </summary>
    private static void WriteVerticalTextMatrix(ContentWriter writer, float x, float y, GlyphRun run)
    {
      writer.BeginContentSection();
      var matrix = new Matrix3x2(1, 0, 0, -1, x + run.VerticalBaselineOffset, y);
      if ((run.Format.FontStyle & FontStyle.Italic) != 0 && !run.Format.Font.FontItalic)
      {
        matrix.M12 = italicSkew;
      }
      if (run.Format.HasCharWidthFactor)
      {
        matrix = Matrix3x2.Multiply(Matrix3x2.CreateScale(1f, run.CharWidthFactor), matrix);
      }
      writer.Write(matrix);
      writer.AsContentSection(PdfTokens.Tm);
    }

    /// <summary>
    /// Sideways runs rotate by −90° or +90° depending on RotateSidewaysCounterclockwise.
    /// Right-to-left runs also move the origin by the run length along y, in the direction matching
    /// the rotation.
    /// </summary>
    private static void WriteRotatedTextMatrix(ContentWriter writer, float x, float y, GlyphRun run)
    {
      writer.BeginContentSection();
      var matrix = new Matrix3x2(1, 0, 0, -1, x, y);
      if ((run.Format.FontStyle & FontStyle.Italic) != 0 && !run.Format.Font.FontItalic)
      {
        matrix.M12 = italicSkew;
      }
      var rotation = !run.TextLayout.RotateSidewaysCounterclockwise ? rotateMinus90 : rotate90;
      matrix = Matrix3x2.Multiply(rotation, matrix);
      if (run.RightToLeft)
      {
        if (run.TextLayout.RotateSidewaysCounterclockwise)
        {
          matrix.M32 += run.Length;
        }
        else
        {
          matrix.M32 -= run.Length;
        }
      }
      if (run.Format.HasCharWidthFactor)
      {
        matrix = Matrix3x2.Multiply(Matrix3x2.CreateScale(run.CharWidthFactor, 1f), matrix);
      }
      writer.Write(matrix);
      writer.AsContentSection(PdfTokens.Tm);
    }

    /// <summary>
    /// Fills one slot per glyph of the run, pairing layout info with the subset glyph. Missing
    /// glyphs are added with their text: the ellipsis character, the code points of a cluster
    /// start, or null for the rest of a cluster. AdvanceMismatch is set when any layout advance
    /// differs from the font metric. HasPlacement is set when any glyph has an x or y placement,
    /// or, for right-to-left runs in horizontal layouts, an advance different from its origin.
    /// arrayIndex ends as the glyph count.
    /// </summary>
    private void RenderGlyph(TextLayout layout, GlyphRun run, FontRendererBase fontSubset, GlyphSlot[] glyphInfoArr, out int arrayIndex, ref GlyphRunFlags flags)
    {
      var i = 0;
      arrayIndex = 0;
      var glyphInfo = run.FirstGlyph;
      var vertical = (flags & GlyphRunFlags.Vertical) != 0;
      var horizontal = (flags & GlyphRunFlags.Horizontal) != 0;

      while (i < run.GlyphCount)
      {
        var pdfGlyphInfo = fontSubset.GetGlyph(glyphInfo.GlyphIndex, vertical);

        if (pdfGlyphInfo == null)
        {
          string utf16;
          if (glyphInfo.IsEllipsis)
            utf16 = char.ConvertFromUtf32(layout.EllipsisCharCode);
          else if (glyphInfo.ClusterStart)
            utf16 = BitFlags.CodePointsToUtf16((IList<int>)layout.CodePoints, glyphInfo.CodePointIndex, glyphInfo.ExtraCodePointCount + 1);
          else
            utf16 = null;
          pdfGlyphInfo = fontSubset.AddGlyph(glyphInfo.GlyphIndex, utf16, vertical);
        }

        glyphInfoArr[arrayIndex].Glyph = pdfGlyphInfo;
        glyphInfoArr[arrayIndex].Info = glyphInfo;

        if (glyphInfo.GlyphAdvance != (vertical ? pdfGlyphInfo.Metrics.VerticalAdvance : pdfGlyphInfo.Metrics.Advance))
        {
          flags |= GlyphRunFlags.AdvanceMismatch;
        }

        if (glyphInfo.XPlacement != 0 || glyphInfo.YPlacement != 0 ||
            (!horizontal && run.RightToLeft && glyphInfo.GlyphAdvance != glyphInfo.XOrigin))
        {
          flags |= GlyphRunFlags.HasPlacement;
        }

        i += 1;
        arrayIndex += 1;
        glyphInfo = glyphInfo.NextGlyph;
      }
    }

    /// <summary>
    /// Writes one glyph run as a text object. It sets stroke and fill from the format, picks the
    /// rendering mode and selects fonts as they change. Glyphs are written individually positioned,
    /// as TJ arrays with corrections, or as plain Tj strings.
    /// </summary>
    private void MainLoop(float x, float y, GlyphRun run, GlyphRunFlags flags, GlyphSlot[] glyphInfoArr, int arrayLen, byte[] rawBytes, bool emulateBold, RectangleF runBounds, RectangleF layoutBounds)
    {
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.BT);

      var stroke = false;
      // A stroke pen takes precedence. Otherwise hollow text, or emulated bold without a fill
      // brush, gets a ForeColor outline sized from the font size. Example: 12 pt at 96 DPI is 16
      // units, giving a bold outline of about 0.459.
      if (run.Format.StrokePen != null)
      {
        SetPen(run.Format.StrokePen);
        stroke = true;
      }
      else if (run.Format.Hollow || (emulateBold && run.Format.FillBrush == null))
      {
        var penSize = run.Format.FontSize * run.TextLayout.FontScaleFactor;
        penSize *= emulateBold ? BoldPenWidthFactor : HollowPenWidthFactor;

        if (!run.Format.FontSizeInGraphicUnits)
        {
          penSize *= _resolution / 72f;
        }

        SetPen(run.Format.ForeColor, penSize, null, 0f, LineCapStyle.Butt, LineJoinStyle.Miter, 10f);
        stroke = true;
      }

      bool fill = false;
      // Hollow text is never filled. Otherwise a fill brush takes precedence over a visible
      // ForeColor.
      if (!run.Format.Hollow)
      {
        if (run.Format.FillBrush != null)
        {
          SetFillBrush(layoutBounds, run.Format.FillBrush);
          fill = true;
        }
        else if (ColorHelper.IsVisible(run.Format.ForeColor))
        {
          _contentStream.SetColor(run.Format.ForeColor, _resources);
          fill = true;
        }
      }

      // Stroke and fill give FillStroke, one alone gives its own mode, and neither gives
      // Invisible, which still positions the text.
      if (stroke && fill)
      {
        _contentStream.SetTextRenderingMode(TextRenderingMode.FillStroke);
      }
      else if (stroke)
      {
        _contentStream.SetTextRenderingMode(TextRenderingMode.Stroke);
      }
      else if (fill)
      {
        _contentStream.SetTextRenderingMode(TextRenderingMode.Fill);
      }
      else
      {
        _contentStream.SetTextRenderingMode(TextRenderingMode.Invisible);
      }

      // Font size in canvas units: sizes given in points are scaled by DPI/72, so 12 pt at 96 DPI
      // is 16.
      var fontSize = run.Format.FontSize * run.TextLayout.FontScaleFactor;
      if (!run.Format.FontSizeInGraphicUnits)
      {
        fontSize *= _resolution / 72f;
      }

      var textShowing = textShowingTable[(int)(flags & GlyphRunFlags.HorizontalAndVertical)];
      var horizontal = (flags & GlyphRunFlags.Horizontal) != 0;
      var vertical = (flags & GlyphRunFlags.Vertical) != 0;

      int i, end, i_diff;
      // Right-to-left runs that are not upright vertical are written starting from their last
      // glyph. The loops below run until i steps past end.
      if (run.RightToLeft && !vertical)
      {
        i = arrayLen - 1;
        end = 0;
        i_diff = -1;
      }
      else
      {
        i = 0;
        end = arrayLen - 1;
        i_diff = 1;
      }

      // Placement mode gives each glyph its own text matrix so its offsets apply. scale converts
      // font units to canvas units: 16/2048 ≈ 0.0078, so a placement of 100 is 0.78. The position
      // advances along x, or along y for sideways runs.
      if ((flags & GlyphRunFlags.HasPlacement) != 0)
      {
        GlyphFont currentFont = null;
        float scale = fontSize / run.Format.Font.UnitsPerEm;
        // For sideways runs the width factor scales the along-run axis through sFactor; otherwise
        // it goes into scale.
        float sFactor = scale;
        if (horizontal)
          sFactor *= run.CharWidthFactor;
        else
          scale *= run.CharWidthFactor;

        // d flips the sign of the y placement except for upright vertical runs. r sets the advance
        // direction for counter-clockwise sideways runs.
        int d = vertical ? 1 : -1;
        int r = !vertical && run.RotateSidewaysCounterclockwise ? -1 : 1;

        for (; i != end + i_diff; i += i_diff)
        {
          var slot = glyphInfoArr[i];
          if (slot.Glyph.Font != currentFont)
          {
            currentFont = slot.Glyph.Font;
            _contentStream.SetCurrentFont(currentFont, fontSize, _resources);
          }

          if (!run.RightToLeft || horizontal)
          {
            textShowing(_contentStream, x + slot.Info.XPlacement * scale, y + slot.Info.YPlacement * d * sFactor, run);
          }
          else
          {
            // Right-to-left glyphs are placed from the far side of their advance: advance minus
            // origin minus placement.
            textShowing(_contentStream, x + (slot.Info.GlyphAdvance - slot.Info.XOrigin - slot.Info.XPlacement) * scale,
              y + slot.Info.YPlacement * d * sFactor, run);
          }

          int rawBytesPos = 0;
          slot.Glyph.Write(rawBytes, ref rawBytesPos);

          if (horizontal)
          {
            y += slot.Info.GlyphAdvance * r * sFactor;
          }
          else
          {
            x += slot.Info.GlyphAdvance * scale;
          }

          _contentStream.BeginContentSection();
          _contentStream.WriteValue(rawBytes, rawBytesPos);
          _contentStream.AsContentSection(PdfTokens.Tj);
        }
      }
      else
      {
        textShowing(_contentStream, x, y, run);

        // Mismatch mode puts the glyphs of one font into a TJ array. After a glyph whose layout
        // advance differs from the font's, a correction of (metric − layout)·1000/UnitsPerEm is
        // written, negated for vertical runs. Example: metric 1229 against layout 1200 at 2048
        // units per em gives about 14.2.
        if ((flags & GlyphRunFlags.AdvanceMismatch) != 0)
        {
          var i_dbl = vertical ? -1 : 1;

          while (i != end + i_diff)
          {
            var slot = glyphInfoArr[i];
            var font = slot.Glyph.Font;
            _contentStream.SetCurrentFont(font, fontSize, _resources);

            _contentStream.BeginContentSection();
            _contentStream.BeginArray();
            var rawBytesPos = 0;
            for (; i != end + i_diff; i += i_diff)
            {
              slot = glyphInfoArr[i];
              if (slot.Glyph.Font != font)
                break;

              slot.Glyph.Write(rawBytes, ref rawBytesPos);

              float advanceForThisGlyph = vertical ? slot.Glyph.Metrics.VerticalAdvance : slot.Glyph.Metrics.Advance;

              // The byte limit also ends a string here, with a correction of zero when the advance
              // matches.
              if (slot.Info.GlyphAdvance != advanceForThisGlyph || rawBytesPos > MaxTextChunkLength)
              {
                _contentStream.WriteValue(rawBytes, rawBytesPos);
                _contentStream.WriteFloat((advanceForThisGlyph - slot.Info.GlyphAdvance) * i_dbl * 1000f /
                                  run.Format.Font.UnitsPerEm);
                rawBytesPos = 0;
              }
            }

            if (rawBytesPos > 0)
            {
              _contentStream.WriteValue(rawBytes, rawBytesPos);
            }

            _contentStream.EndArray();
            _contentStream.AsContentSection(PdfTokens.TJ);
          }
        }
        else
        {
          // Plain mode writes one Tj per stretch of a single font, with extra Tj strings whenever
          // the buffer passes MaxTextChunkLength.
          while (i != end + i_diff)
          {
            var slot = glyphInfoArr[i];
            var font = slot.Glyph.Font;
            _contentStream.SetCurrentFont(font, fontSize, _resources);

            int rawBytesPos = 0;
            for (; i != end + i_diff; i += i_diff)
            {
              slot = glyphInfoArr[i];
              if (slot.Glyph.Font != font) break;

              slot.Glyph.Write(rawBytes, ref rawBytesPos);

              if (rawBytesPos > MaxTextChunkLength)
              {
                _contentStream.BeginContentSection();
                _contentStream.WriteValue(rawBytes, rawBytesPos);
                _contentStream.AsContentSection(PdfTokens.Tj);
                rawBytesPos = 0;
              }
            }

            _contentStream.BeginContentSection();
            _contentStream.WriteValue(rawBytes, rawBytesPos);
            _contentStream.AsContentSection(PdfTokens.Tj);
          }
        }
      }

      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.ET);
    }

    /// <summary>
    /// Renders one horizontal line in two passes. The first pass merges decorated runs into
    /// sections: consecutive runs in the same line section with baselines within 0.5 units share
    /// one underline or strikethrough, whose position and thickness are length-weighted averages.
    /// The second pass reports tags, paints backgrounds and writes each run's glyphs. It then draws
    /// that run's piece of its section's line, so pieces of one section meet at one height.
    /// </summary>
    private void RenderTextLine(float runsX, float runsY, TextLine lineInfo,
      GlyphSlot[] glyphInfoArr, byte[] rawBytes, ref bool firstTag, ref object firstTagValue, RectangleF bounds,
      List<SectionUnderline> stList, List<SectionUnderline> utList)
    {
      var layout = lineInfo.TextLayout;
      SectionUnderline stUnderline = null;
      SectionUnderline utUnderline = null;

      stList.Clear();
      utList.Clear();

      LineSection prevLineSection = null;
      var prevBaselineOffset = 0f;

      var runs = lineInfo.GlyphRuns;
      for (int i = 0; i < runs.Length; i++)
      {
        var run = runs[i];
        if (run.Length <= 0)
        {
          continue;
        }

        TextFormat format = run.Format;

        if ((format.UnderlineOrDoubleUnderline || format.Strikethrough)
            && run.InlineObject == null && !run.IsTab)
        {
          var font = format.Font;
          var scaleFactor = run.FontUnitsToSize;
          // Only left-to-right runs that have glyphs get end trims: the line starts after the
          // first glyph's x placement and stops before the trailing part of the last glyph's
          // advance.
          var simpleCase = !run.RightToLeft && run.GlyphCount != 0;

          if (format.Strikethrough)
          {
            if (stUnderline == null || run.LineSection != prevLineSection ||
                Math.Abs(run.BaselineOffset - prevBaselineOffset) >= 0.5f)
            {
              stUnderline = new SectionUnderline
              {
                LeftRunIndex = i,
                RightRunIndex = i,
                Position = font.StrikethroughPosition * scaleFactor,
                Thickness = font.StrikethroughThickness * scaleFactor,
                Length = run.Length
              };
              if (simpleCase)
              {
                stUnderline.LeftOffset = run.FirstGlyph.XPlacement * scaleFactor;
                stUnderline.RightOffset =
                  (run.LastGlyph.GlyphAdvance - run.LastGlyph.XOrigin) * scaleFactor;
              }

              stList.Add(stUnderline);
            }
            else
            {
              // Merging averages by length. Example: a 30-unit run at position 2 and a 10-unit run
              // at 4 give (2·30 + 4·10)/40 = 2.5. The right trim is taken from the new last run.
              var oldLength = stUnderline.Length;
              var curLength = run.Length;
              var invLength = 1f / (oldLength + curLength);
              stUnderline.Position = (stUnderline.Position * oldLength +
                                      font.StrikethroughPosition * scaleFactor * curLength) * invLength;
              stUnderline.Thickness = (stUnderline.Thickness * oldLength +
                                       font.StrikethroughThickness * scaleFactor * curLength) * invLength;
              stUnderline.Length = oldLength + curLength;
              stUnderline.RightOffset = simpleCase
                ? (run.LastGlyph.GlyphAdvance - run.LastGlyph.XOrigin) * scaleFactor
                : 0;
              stUnderline.RightRunIndex = i;
            }
          }
          else
          {
            // A decorated run without strikethrough ends the current strikethrough section, so the
            // next one starts fresh.
            stUnderline = null;
          }

          if (format.UnderlineOrDoubleUnderline)
          {
            if (utUnderline == null || run.LineSection != prevLineSection ||
                Math.Abs(run.BaselineOffset - prevBaselineOffset) >= 0.5f)
            {
              utUnderline = new SectionUnderline
              {
                LeftRunIndex = i,
                RightRunIndex = i,
                Position = font.UnderlinePosition * scaleFactor,
                Thickness = font.UnderlineThickness * scaleFactor,
                Length = run.Length
              };
              if (simpleCase)
              {
                utUnderline.LeftOffset = run.FirstGlyph.XPlacement * scaleFactor;
                utUnderline.RightOffset =
                  (run.LastGlyph.GlyphAdvance - run.LastGlyph.XOrigin) * scaleFactor;
              }

              utList.Add(utUnderline);
            }
            else
            {
              var oldLength = utUnderline.Length;
              var curLength = run.Length;
              var invLength = 1f / (oldLength + curLength);
              utUnderline.Position = (utUnderline.Position * oldLength + font.UnderlinePosition * scaleFactor * curLength) *
                                     invLength;
              utUnderline.Thickness = (utUnderline.Thickness * oldLength +
                                       font.UnderlineThickness * scaleFactor * curLength) * invLength;
              utUnderline.Length = oldLength + curLength;
              utUnderline.RightOffset = simpleCase
                ? (run.LastGlyph.GlyphAdvance - run.LastGlyph.XOrigin) * scaleFactor
                : 0;
              utUnderline.RightRunIndex = i;
            }
          }
          else
          {
            utUnderline = null;
          }

          // Only decorated runs update the baseline and section that later runs are compared with.
          prevBaselineOffset = run.BaselineOffset;
          prevLineSection = run.LineSection;
        }
        else
        {
          // Runs with no decoration, and inline objects and tabs, end both sections.
          stUnderline = null;
          utUnderline = null;
        }
      }

      var strikeSectionBaseIndex = 0;
      var underlineSectionBaseIndex = 0;
      stUnderline = stList.Count > 0 ? stList[0] : null;
      utUnderline = utList.Count > 0 ? utList[0] : null;

      for (var i = 0; i < runs.Length; i++)
      {
        var run = runs[i];
        if (run.Length <= 0)
        {
          continue;
        }

        // The handler gets a begin for the first tag and an end/begin pair whenever the tag
        // changes between runs. Two null tags count as equal.
        if (_textLayoutHandler != null)
        {
          if (firstTag)
          {
            firstTag = false;
            firstTagValue = run.Format.Tag;
            _textLayoutHandler.TextTagBegin(this, layout, firstTagValue);
          }
          else if (!TextLayoutHandlerTagEquals(firstTagValue, run.Format.Tag))
          {
            _textLayoutHandler.TextTagEnd(this, layout, firstTagValue);
            firstTagValue = run.Format.Tag;
            _textLayoutHandler.TextTagBegin(this, layout, firstTagValue);
          }
        }

        var xOffset = run.Offset;
        var w = run.Length;
        var baselineOffset = run.BaselineOffset;
        var lineY = lineInfo.Position;
        var lineHeight = lineInfo.Height;
        // Run offsets are measured from the line start. Right-to-left runs are moved left by their
        // width.
        var x = runsX + xOffset;
        var y = runsY + lineY + baselineOffset;

        var format = run.Format;

        var fontHandler = _doc.FontHandlers.GetFontHandler(format.Font);
        var fontSubset = fontHandler.Wrapper;

        if (run.RightToLeft)
        {
          x -= w;
        }

        // Run bounds span the full line height. They get the background color and are reported as
        // a text area even for inline objects and tabs, which have no glyphs drawn.
        var runBounds = new RectangleF(x, runsY + lineY, w, lineHeight);
        if (format.BackColor.A != 0)
        {
          InternalFillRectangle(runBounds, format.BackColor);
        }

        if (_textLayoutHandler != null)
        {
          _textLayoutHandler.AddTextArea(runBounds);
        }

        if (run.InlineObject != null || run.IsTab)
        {
          continue;
        }

        var flags = GlyphRunFlags.None;
        RenderGlyph(layout, run, fontSubset, glyphInfoArr, out int arrayIndex, ref flags);

        // Bold is emulated with an outline only when bold is asked for, the font is not bold and
        // its weight class is below 600.
        if ((format.FontStyle & FontStyle.Bold) != 0 && !format.Font.FontBold &&
            format.Font.WeightClass < 600)
        {
          MainLoop(x, y, run, flags, glyphInfoArr, arrayIndex, rawBytes, true, runBounds, bounds);
        }
        else
        {
          MainLoop(x, y, run, flags, glyphInfoArr, arrayIndex, rawBytes, false, runBounds, bounds);
        }

        if (format.Strikethrough)
        {
          // Advances to the section covering this run. Sections are in run order, so the index
          // only moves forward.
          while (stUnderline.RightRunIndex < i)
          {
            stUnderline = stList[++strikeSectionBaseIndex];
          }

          // The position is measured upward from the baseline, so it is subtracted from y. Trims
          // apply only at the section's first and last runs.
          float yy = y - stUnderline.Position;
          float xx = x;
          if (stUnderline.LeftRunIndex == i)
          {
            xx += stUnderline.LeftOffset;
          }
          var xe = x + w;
          if (stUnderline.RightRunIndex == i)
          {
            xe -= stUnderline.RightOffset;
          }
          var pen = new Pen(format.ForeColor, stUnderline.Thickness);
          InternalDrawLine(new PointF(xx, yy), new PointF(xe, yy), pen);
        }

        if (format.UnderlineOrDoubleUnderline)
        {
          while (utUnderline.RightRunIndex < i)
          {
            utUnderline = utList[++underlineSectionBaseIndex];
          }

          float yy = y - utUnderline.Position;
          float xx = x;
          if (utUnderline.LeftRunIndex == i)
          {
            xx += utUnderline.LeftOffset;
          }
          var xe = x + w;
          if (utUnderline.RightRunIndex == i)
          {
            xe -= utUnderline.RightOffset;
          }

          if (!format.DoubleUnderline)
          {
            var pen = new Pen(format.ForeColor, utUnderline.Thickness);
            InternalDrawLine(new PointF(xx, yy), new PointF(xe, yy), pen);
          }
          else
          {
            // A double underline is two lines of half the thickness, 1.5 half-thicknesses above
            // and below the position. Example: thickness 2 gives two 1-unit lines at ±1.5.
            var uThickness = utUnderline.Thickness * 0.5f;
            var pen = new Pen(format.ForeColor, uThickness);
            var yu = yy - uThickness * 1.5f;
            var yl = yy + uThickness * 1.5f;
            InternalDrawLine(new PointF(xx, yu), new PointF(xe, yu), pen);
            InternalDrawLine(new PointF(xx, yl), new PointF(xe, yl), pen);
          }
        }
      }
    }

    /// <summary>
    /// Vertical counterpart of RenderTextLine: lines are columns and runs advance along y. Runs
    /// shown as upright clusters never merge with their neighbours. An underline drawn around a
    /// vertical run's glyph center never merges with one drawn at the font position.
    /// </summary>
    private void RenderTextLineVert(float runsX, float runsY, TextLine lineInfo, 
      GlyphSlot[] glyphInfoArr, byte[] rawBytes, ref bool firstTag, ref object firstTagValue, RectangleF bounds,
      List<SectionUnderline> stList, List<SectionUnderline> utList)
    {
      var layout = lineInfo.TextLayout;
      SectionUnderline stUnderline = null;
      SectionUnderline utUnderline = null;

      stList.Clear();
      utList.Clear();

      LineSection prevLineSection = null;
      var prevBaselineOffset = 0f;
      var rotateSideways = layout.RotateSidewaysCounterclockwise;
      var prevVerticalEmulatedUpright = false;
      var prevRunAsCluster = false;

      // accumulate underline sections
      var runs = lineInfo.GlyphRuns;
      for (var i = 0; i < runs.Length; i++)
      {
        var run = runs[i];
        if (run.Length <= 0)
        {
          continue;
        }
        var format = run.Format;
        // vec marks runs rendered as an upright cluster. Their decorations are drawn as paths over
        // the glyphs.
        var vec = format.TextRunAsCluster && run.EmulatedUpright;

        if ((format.UnderlineOrDoubleUnderline || format.Strikethrough)
            && run.InlineObject == null && !run.IsTab)
        {
          var font = format.Font;
          var scaleFactor = run.FontUnitsToSize;

          if (format.Strikethrough)
          {
            float o;
            // The strikethrough offset across the column is the font position for sideways runs
            // (negated when rotating counter-clockwise) and for upright clusters. Ordinary
            // vertical runs use their vertical baseline offset.
            if (!run.Vertical)
            {
              o = font.StrikethroughPosition * scaleFactor;
              if (rotateSideways) o = -o;
            }
            else if (vec)
            {
              o = font.StrikethroughPosition * scaleFactor;
            }
            else
            {
              o = run.VerticalBaselineOffset;
            }
            var thickness = font.StrikethroughThickness * scaleFactor;

            if (stUnderline == null || run.LineSection != prevLineSection ||
                Math.Abs(run.BaselineOffset - prevBaselineOffset) >= 0.5f
                || vec || prevVerticalEmulatedUpright)
            {
              stUnderline = new SectionUnderline
              {
                LeftRunIndex = i,
                RightRunIndex = i,
                Position = o,
                Thickness = thickness,
                Length = run.Length
              };
              stList.Add(stUnderline);
            }
            else
            {
              var oldLength = stUnderline.Length;
              var curLength = run.Length;
              var invLength = 1f / (oldLength + curLength);
              stUnderline.Position = (stUnderline.Position * oldLength +
                                      o * curLength) * invLength;
              stUnderline.Thickness = (stUnderline.Thickness * oldLength +
                               thickness * curLength) * invLength;
              stUnderline.Length = oldLength + curLength;
              stUnderline.RightRunIndex = i;
            }
          }
          else
          {
            stUnderline = null;
          }

          if (format.UnderlineOrDoubleUnderline)
          {
            float o;
            var storeCenter = false;
            if (!run.Vertical)
            {
              o = font.UnderlinePosition * scaleFactor;
              if (rotateSideways) o = -o;
            }
            else if (vec)
            {
              o = font.UnderlinePosition * scaleFactor;
            }
            else
            {
              // For upright vertical runs, the underline sits half an em from the baseline. It is
              // pushed out to the first glyph's center when that glyph is emulated upright and
              // reaches farther, then shifted by the vertical baseline offset. Example: 1000 units
              // at scale 0.016 gives 8. storeCenter marks this rule.
              var gi = run.FirstGlyph;
              o = font.UnitsPerEm * scaleFactor * 0.5f;
              if (gi.EmulatedUpright)
              {
                o = Math.Max(o, (gi.XPlacement + gi.WidthPt / 2) * scaleFactor);
              }
              if (rotateSideways) o = -o;
              o += run.VerticalBaselineOffset;
              storeCenter = true;
            }
            var thickness = font.UnderlineThickness * scaleFactor;

            // A change between the center rule and the font-position rule starts a new section, as
            // does an upright cluster before or after.
            if (utUnderline == null || run.LineSection != prevLineSection ||
                Math.Abs(run.BaselineOffset - prevBaselineOffset) >= 0.5f || storeCenter != prevRunAsCluster
                || vec || prevVerticalEmulatedUpright)
            {
              utUnderline = new SectionUnderline
              {
                LeftRunIndex = i,
                RightRunIndex = i,
                Position = o,
                Thickness = thickness,
                Length = run.Length
              };
              utList.Add(utUnderline);
              prevRunAsCluster = storeCenter;
            }
            else
            {
              var oldLength = utUnderline.Length;
              var curLength = run.Length;
              var invLength = 1f / (oldLength + curLength);
              utUnderline.Position = (utUnderline.Position * oldLength + o * curLength) *
                                     invLength;
              utUnderline.Thickness = (utUnderline.Thickness * oldLength + thickness * curLength) * invLength;
              utUnderline.Length = oldLength + curLength;
              utUnderline.RightRunIndex = i;
            }
          }
          else
          {
            utUnderline = null;
          }

          prevBaselineOffset = run.BaselineOffset;
          prevLineSection = run.LineSection;
        }
        else
        {
          stUnderline = null;
          utUnderline = null;
        }
        prevVerticalEmulatedUpright = vec;
      }

      var strikeSectionBaseIndex = 0;
      var underlineSectionBaseIndex = 0;
      stUnderline = stList.Count > 0 ? stList[0] : null;
      utUnderline = utList.Count > 0 ? utList[0] : null;

      for (var i = 0; i < runs.Length; i++)
      {
        var run = runs[i];
        // Inline-object runs are skipped here before any background or text area is produced.
        if (run.Length <= 0 || run.InlineObject != null)
        {
          continue;
        }

        if (_textLayoutHandler != null)
        {
          if (firstTag)
          {
            firstTag = false;
            firstTagValue = run.Format.Tag;
            _textLayoutHandler.TextTagBegin(this, layout, firstTagValue);
          }
          else if (!TextLayoutHandlerTagEquals(firstTagValue, run.Format.Tag))
          {
            _textLayoutHandler.TextTagEnd(this, layout, firstTagValue);
            firstTagValue = run.Format.Tag;
            _textLayoutHandler.TextTagBegin(this, layout, firstTagValue);
          }
        }

        // Flags start with Horizontal, so sideways runs use the rotated text matrix and upright
        // runs add Vertical to get the vertical matrix.
        var flags = GlyphRunFlags.Horizontal;
        if (run.Vertical)
        {
          flags |= GlyphRunFlags.Vertical;
        }

        var xOffset = run.Offset;
        var runLength = run.Length;
        var baselineOffset = run.BaselineOffset;
        var lineX = lineInfo.Position;
        var lineWidth = lineInfo.Width;
        // x comes from the column position plus the baseline offset, and y from the run offset.
        var x = runsX + lineX + baselineOffset;
        var y = runsY + xOffset;

        var format = run.Format;
        var fontHandler = _doc.FontHandlers.GetFontHandler(format.Font);
        var fontSubset = fontHandler.Wrapper;
        var rightToLeft = run.RightToLeft;

        var runBounds = new RectangleF(runsX + lineX, y, lineWidth, runLength);
        // The bounds extend upward from y when exactly one of right-to-left and counter-clockwise
        // rotation applies.
        if (rightToLeft ^ rotateSideways)
        {
          runBounds.Y -= runBounds.Height;
        }

        if (format.BackColor.A != 0)
        {
          InternalFillRectangle(runBounds, format.BackColor);
        }

        if (_textLayoutHandler != null)
        {
          _textLayoutHandler.AddTextArea(runBounds);
        }

        if (run.InlineObject != null || run.IsTab)
        {
          continue;
        }

        RenderGlyph(layout, run, fontSubset, glyphInfoArr, out int arrayIndex, ref flags);

        if ((format.FontStyle & FontStyle.Bold) != 0 && !format.Font.FontBold &&
            format.Font.WeightClass < 600)
        {
          MainLoop(x, y, run, flags, glyphInfoArr, arrayIndex, rawBytes, true, runBounds, bounds);
        }
        else
        {
          MainLoop(x, y, run, flags, glyphInfoArr, arrayIndex, rawBytes, false, runBounds, bounds);
        }

        if (format.Strikethrough)
        {
          while (stUnderline.RightRunIndex < i)
          {
            stUnderline = stList[++strikeSectionBaseIndex];
          }

          // Upright clusters get a path built over the cluster, from the T2 builder for PostScript
          // fonts and the other builder otherwise. The path is disposed after stroking.
          if (format.TextRunAsCluster && run.EmulatedUpright)
          {
            float xx = run.VerticalBaselineOffset + x;
            float yy = y;
            float scale = 1f;
            if (format.HasCharWidthFactor)
            {
              scale = format.CharWidthFactor;
            }

            var font = format.Font;
            var scaleFactor = run.FontUnitsToSize;
            IPath ul;
            if (font.PostScript)
            {
              ul = CreateConvertedStrikethroughTextPathT2(run, font, scaleFactor, stUnderline.Position, xx, yy, scale);
            }
            else
            {
              ul = CreateConvertedStrikethroughTextPath(run, font, scaleFactor, stUnderline.Position, xx, yy, scale);
            }
            var p = new Pen(format.ForeColor, stUnderline.Thickness);
            InternalDrawPath(ul, p);
            ((IDisposable)ul).Dispose();
          }
          else
          {
            // Other runs get a straight line along the column at the section position, as long as
            // the run.
            float xx = stUnderline.Position + x;
            float yy = y;
            if (rightToLeft ^ rotateSideways)
            {
              yy -= runLength;
            }

            var p = new Pen(format.ForeColor, stUnderline.Thickness);
            InternalDrawLine(new PointF(xx, yy), new PointF(xx, yy + runLength), p);
          }
        }

        if (format.UnderlineOrDoubleUnderline)
        {
          while (utUnderline.RightRunIndex < i)
          {
            utUnderline = utList[++underlineSectionBaseIndex];
          }

          if (format.TextRunAsCluster && run.EmulatedUpright)
          {
            float xx = run.VerticalBaselineOffset + x;
            float yy = y;
            float scale = 1f;
            if (format.HasCharWidthFactor)
            {
              scale = format.CharWidthFactor;
            }

            var font = format.Font;
            var scaleFactor = run.FontUnitsToSize;
            IPath pre;

            if (!format.DoubleUnderline)
            {
              if (font.PostScript)
              {
                pre = CreateConvertedStrikethroughTextPathT2(run, font, scaleFactor, utUnderline.Position, xx, yy, scale);
              }
              else
              {
                pre = CreateConvertedStrikethroughTextPath(run, font, scaleFactor, utUnderline.Position, xx, yy, scale);
              }

              var p = new Pen(format.ForeColor, utUnderline.Thickness);
              InternalDrawPath(pre, p);
              ((IDisposable)pre).Dispose();
            }
            else
            {
              // A double underline on a cluster is two paths of half the thickness, at ±1.5
              // half-thicknesses around the position.
              var uThickness = utUnderline.Thickness * 0.5f;
              var p = new Pen(format.ForeColor, uThickness);
              float pos = utUnderline.Position - uThickness * 1.5f;

              if (font.PostScript)
              {
                pre = CreateConvertedStrikethroughTextPathT2(run, font, scaleFactor, pos, xx, yy, scale);
              }
              else
              {
                pre = CreateConvertedStrikethroughTextPath(run, font, scaleFactor, pos, xx, yy, scale);
              }
              InternalDrawPath(pre, p);
              ((IDisposable)pre).Dispose();
              pos += uThickness * 3f;
              if (font.PostScript)
              {
                pre = CreateConvertedStrikethroughTextPathT2(run, font, scaleFactor, pos, xx, yy, scale);
              }
              else
              {
                pre = CreateConvertedStrikethroughTextPath(run, font, scaleFactor, pos, xx, yy, scale);
              }
              InternalDrawPath(pre, p);
              ((IDisposable)pre).Dispose();
            }
          }
          else
          {
            // The same column line as the strikethrough, doubled at ±1.5 half-thicknesses for a
            // double underline.
            float xx = utUnderline.Position + x;
            float yy = y;
            if (rightToLeft ^ rotateSideways)
            {
              yy -= runLength;
            }

            if (!format.DoubleUnderline)
            {
              var p = new Pen(format.ForeColor, utUnderline.Thickness);
              InternalDrawLine(new PointF(xx, yy), new PointF(xx, yy + runLength), p);
            }
            else
            {
              var uThickness = utUnderline.Thickness * 0.5f;
              var p = new Pen(format.ForeColor, uThickness);
              float xu = xx - uThickness * 1.5f;
              float xl = xx + uThickness * 1.5f;

              InternalDrawLine(new PointF(xu, yy), new PointF(xu, yy + runLength), p);
              InternalDrawLine(new PointF(xl, yy), new PointF(xl, yy + runLength), p);
            }
          }
        }
      }
    }
    #endregion

    #region other methods

    /// <summary>
    /// Fills a shape with any supported brush. It flushes state, sets the brush as fill color or
    /// pattern, calls writePath and paints with f or f* by fill mode. Gradient and image brushes
    /// reset alpha to 1 first. Gradients with semitransparent colors are painted through a masked
    /// form instead of a plain pattern. Any other brush type throws NotSupportedException.
    /// </summary>
    private void PenColor(Brush brush, Matrix3x2? brushTransform, FillMode fillMode, Action writePath,
      Func<RectangleF> getBrushBounds, Func<RectangleF> getBounds)
    {
      FlushPenColor();
      var fillOperator = fillMode == FillMode.Winding ? PdfTokens.f : PdfTokens.fStar;
      if (brush is SolidBrush solidBrush)
      {
        _contentStream.SetColor(solidBrush.Color, _resources);
        writePath();
        _contentStream.BeginContentSection();
        _contentStream.AsContentSection(fillOperator);
        return;
      }
      // A colored hatch pattern needs no color; an uncolored one is painted with whichever of the
      // fore and back colors is visible.
      if (brush is HatchBrush hatchBrush)
      {
        var pattern = CreateHatchBackground(hatchBrush, out Color patternColor);
        var patternName = _resources.AddPattern(pattern);
        if (ColorHelper.IsVisible(patternColor))
        {
          _contentStream.SetPattern(patternName, pattern, patternColor, _resources);
        }
        else
        {
          _contentStream.SetPattern(patternName, pattern, _resources);
        }
        writePath();
        _contentStream.BeginContentSection();
        _contentStream.AsContentSection(fillOperator);
        return;
      }
      if (brush is LinearGradientBrush linearBrush)
      {
        _contentStream.SetCurrentAlpha(1f, _resources);
        // getBrushBounds is called only for gradient and image brushes, and getBounds only for the
        // masked path.
        var brushBounds = getBrushBounds();
        if (linearBrush.AreSemitransparentColorsUsed())
        {
          var bounds = getBounds();
          var formName = _resources.AddXObject(CreateGradientMaskForm(linearBrush, bounds, brushBounds, brushTransform));
          DrawMaskedGradient(fillMode, writePath, bounds, formName);
          return;
        }
        // Shading patterns use _absoluteTransform because a pattern matrix is relative to the
        // page's default space, not to the current transform.
        var shading = CreateShadingObject(Doc, linearBrush, brushBounds, brushTransform, _absoluteTransform);
        var shadingName = _resources.AddPattern(shading);
        _contentStream.SetPattern(shadingName, shading, _resources);
        writePath();
        _contentStream.BeginContentSection();
        _contentStream.AsContentSection(fillOperator);
        return;
      }
      if (brush is RadialGradientBrush radialBrush)
      {
        _contentStream.SetCurrentAlpha(1f, _resources);
        var brushBounds = getBrushBounds();
        if (radialBrush.AreSemitransparentColorsUsed())
        {
          var bounds = getBounds();
          var formName = _resources.AddXObject(CreateGradientMaskForm(radialBrush, bounds, brushBounds, brushTransform));
          DrawMaskedGradient(fillMode, writePath, bounds, formName);
          return;
        }
        var shading = CreateShadingObject(Doc, radialBrush, brushBounds, brushTransform, _absoluteTransform);
        var shadingName = _resources.AddPattern(shading);
        _contentStream.SetPattern(shadingName, shading, _resources);
        writePath();
        _contentStream.BeginContentSection();
        _contentStream.AsContentSection(fillOperator);
        return;
      }
      if (brush is ImageBrush imageBrush)
      {
        _contentStream.SetCurrentAlpha(1f, _resources);
        var brushBounds = getBrushBounds();
        var pattern = CreateImageBackground(imageBrush, brushTransform, _absoluteTransform, brushBounds);
        var patternName = _resources.AddPattern(pattern);
        _contentStream.SetPattern(patternName, pattern, _resources);
        writePath();
        _contentStream.BeginContentSection();
        _contentStream.AsContentSection(fillOperator);
        return;
      }
      throw new NotSupportedException();
    }

    /// <summary>
    /// Clips to the shape with W or W* and then n, which ends the path without painting. It then
    /// moves the origin to the bounds' corner and paints the gradient form there. All of this is
    /// inside q/Q, so the clip is dropped afterwards.
    /// </summary>
    private void DrawMaskedGradient(FillMode fillMode, Action writePath, RectangleF bounds, PdfName formName)
    {
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.q);
      writePath();
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(fillMode == FillMode.Winding ? PdfTokens.W : PdfTokens.WStar);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.n);
      _contentStream.BeginContentSection();
      _contentStream.Write(new Matrix3x2(1, 0, 0, 1, bounds.X, bounds.Y));
      _contentStream.AsContentSection(PdfTokens.cm);
      _contentStream.BeginContentSection();
      _contentStream.WriteName(formName);
      _contentStream.AsContentSection(PdfTokens.Do);
      _contentStream.BeginContentSection();
      _contentStream.AsContentSection(PdfTokens.Q);
    }

    /// <summary>
    /// Sets up the fill for text: like PenColor without painting, with gradients spread over the
    /// given bounds. Image brushes and other types throw.
    /// </summary>
    private void SetFillBrush(RectangleF bounds, Brush brush, Matrix3x2? brushTransform = null)
    {
      if (brush is SolidBrush solidBrush)
      {
        _contentStream.SetColor(solidBrush.Color, _resources);
        return;
      }
      if (brush is HatchBrush hatchBrush)
      {
        var pattern = CreateHatchBackground(hatchBrush, out Color patternColor);
        var patternName = _resources.AddPattern(pattern);
        if (ColorHelper.IsVisible(patternColor))
        {
          _contentStream.SetPattern(patternName, pattern, patternColor, _resources);
          return;
        }
        _contentStream.SetPattern(patternName, pattern, _resources);
        return;
      }
      if (brush is LinearGradientBrush linearBrush)
      {
        _contentStream.SetCurrentAlpha(1f, _resources);
        var shading = CreateShadingObject(Doc, linearBrush, bounds, brushTransform, _absoluteTransform);
        var shadingName = _resources.AddPattern(shading);
        _contentStream.SetPattern(shadingName, shading, _resources);
        return;
      }
      if (brush is RadialGradientBrush radialBrush)
      {
        _contentStream.SetCurrentAlpha(1f, _resources);
        var shading = CreateShadingObject(Doc, radialBrush, bounds, brushTransform, _absoluteTransform);
        var shadingName = _resources.AddPattern(shading);
        _contentStream.SetPattern(shadingName, shading, _resources);
        return;
      }
      throw new NotSupportedException();
    }

    /// <summary>
    /// Builds a form of the bounds' size that paints the gradient through a luminosity soft mask
    /// made from the mask variant of the same gradient. Brush bounds are moved into form-local
    /// space. A brush transform is conjugated by the offset (offset·T·offset⁻¹), so it acts on
    /// local coordinates as it did on page coordinates.
    /// </summary>
    private FormXObject CreateGradientMaskForm(LinearGradientBrush brush, RectangleF bounds, RectangleF brushBounds, Matrix3x2? brushTransform)
    {
      var matrix = Matrix3x2.Identity;
      if (brushTransform.HasValue)
      {
        var offset = Matrix3x2.CreateTranslation(bounds.X, bounds.Y);
        Matrix3x2.Invert(offset, out var inverse);
        matrix = offset * brushTransform.Value * inverse;
      }
      var form = new FormXObject(_doc, new RectangleF(0, 0, bounds.Width, bounds.Height));
      var maskForm = new FormXObject(_doc, new RectangleF(0, 0, bounds.Width, bounds.Height));
      maskForm.GroupSettings = new GroupSettings { Kind = GroupKind.Luminosity };
      brushBounds.Offset(-bounds.X, -bounds.Y);

      var shading = CreateMaskShadingObject(Doc, brush, brushBounds, matrix);
      var resources = maskForm.ResourceRegistry;
      var name = resources.AddPattern(shading);
      var writer = maskForm.GetContentWriter();
      writer.SetPattern(name, shading, resources);
      WriteFilledRect(writer, bounds.Width, bounds.Height);

      var softMask = new PdfSoftMask();
      softMask.Subtype = PdfName.Std.Luminosity;
      softMask.FormXObject = maskForm;

      shading = CreateShadingObject(Doc, brush, brushBounds, null, matrix);
      resources = form.ResourceRegistry;
      name = resources.AddPattern(shading);
      writer = form.GetContentWriter();
      writer.SetPattern(name, shading, resources);
      writer.SetSoftMask(softMask, resources);
      WriteFilledRect(writer, bounds.Width, bounds.Height);
      return form;
    }

    /// <summary>
    /// Radial counterpart of the linear mask form, built the same way.
    /// </summary>
    private FormXObject CreateGradientMaskForm(RadialGradientBrush brush, RectangleF bounds, RectangleF brushBounds, Matrix3x2? brushTransform)
    {
      var matrix = Matrix3x2.Identity;
      if (brushTransform.HasValue)
      {
        var offset = Matrix3x2.CreateTranslation(bounds.X, bounds.Y);
        Matrix3x2.Invert(offset, out var inverse);
        matrix = offset * brushTransform.Value * inverse;
      }
      var form = new FormXObject(_doc, new RectangleF(0, 0, bounds.Width, bounds.Height));
      var maskForm = new FormXObject(_doc, new RectangleF(0, 0, bounds.Width, bounds.Height));
      maskForm.GroupSettings = new GroupSettings { Kind = GroupKind.Luminosity };
      brushBounds.Offset(-bounds.X, -bounds.Y);

      var shading = CreateMaskShadingObject(Doc, brush, brushBounds, matrix);
      var resources = maskForm.ResourceRegistry;
      var name = resources.AddPattern(shading);
      var writer = maskForm.GetContentWriter();
      writer.SetPattern(name, shading, resources);
      WriteFilledRect(writer, bounds.Width, bounds.Height);

      var softMask = new PdfSoftMask();
      softMask.Subtype = PdfName.Std.Luminosity;
      softMask.FormXObject = maskForm;

      shading = CreateShadingObject(Doc, brush, brushBounds, null, matrix);
      resources = form.ResourceRegistry;
      name = resources.AddPattern(shading);
      writer = form.GetContentWriter();
      writer.SetPattern(name, shading, resources);
      writer.SetSoftMask(softMask, resources);
      WriteFilledRect(writer, bounds.Width, bounds.Height);
      return form;
    }

    /// <summary>
    /// Fills the rectangle 0,0,width,height with the current fill color or pattern.
    /// </summary>
    private static void WriteFilledRect(ContentWriter writer, float width, float height)
    {
      writer.BeginContentSection();
      writer.WriteFloat(0f);
      writer.WriteFloat(0f);
      writer.WriteFloat(width);
      writer.WriteFloat(height);
      writer.AsContentSection(PdfTokens.re);
      writer.BeginContentSection();
      writer.AsContentSection(PdfTokens.f);
    }

    /// <summary>
    /// Creates the content stream on first use and captures its resource state for later restores.
    /// </summary>
    private void EnsureContentStream()
    {
      if (_contentStream == null)
      {
        _contentStream = _createContentStream();
        _savedResources = _contentStream.State.CaptureResources();
      }
    }

    /// <summary>
    /// Records the current user transform, which FlushPenColor needs to re-establish a form mask
    /// after it replaces the saved state.
    /// </summary>
    private void SetMaskInternal(SoftMaskBase mask)
    {
      _maskTransform = _transform;
      _contentStream.SetSoftMask(mask, _resources);
    }

    /// <summary>
    /// Rebuilds the graphics state when it is dirty or force is set. It pops the saved state if one
    /// is open, restoring the captured resources, and pushes a new one. It re-applies a blend mode
    /// lost by the pop, replays every clip, then concatenates the page matrix and the user
    /// transform. Drawing methods call it before writing operators, so those operators run under
    /// one saved state that matches the current transform and clips.
    /// </summary>
    private void FlushPenColor(bool force = false, bool restoreMask = true)
    {
      EnsureContentStream();
      if (_stateDirty || force)
      {
        // Blend mode and soft mask are read before the pop, because popping returns them to their
        // values outside the saved state.
        var blendMode = _contentStream.State.BlendMode;
        var softMask = _contentStream.State.ActiveMask;
        if (_stateSaved)
        {
          _contentStream.PopState();
          _contentStream.State.RestoreResources(_savedResources);
        }
        _contentStream.PushState();
        if (_contentStream.State.BlendMode != blendMode)
        {
          _contentStream.SetBlendMode(blendMode, _resources);
        }
        foreach (var clip in _clips)
        {
          _contentStream.WriteRaw(clip.Data);
        }
        _contentStream.ConcatMatrix(_pageMatrix);
        var matrix = _transform;
        // The mask is set again unless restoreMask is false, which callers use when they are about
        // to set a new mask. A form mask set under a non-identity transform is re-established
        // under that transform. The user transform is then multiplied by its inverse to compensate
        // for the mask transform already concatenated. Equal transforms leave nothing more to
        // concatenate.
        if (restoreMask && !ReferenceEquals(_contentStream.State.ActiveMask, softMask))
        {
          if (softMask is PdfSoftMask && _maskTransform != Matrix3x2.Identity)
          {
            _contentStream.ConcatMatrix(_maskTransform);
            if (_maskTransform != matrix)
            {
              if (Matrix3x2.Invert(_maskTransform, out var inverse))
              {
                matrix = Matrix3x2.Multiply(matrix, inverse);
              }
            }
            else
            {
              matrix = Matrix3x2.Identity;
            }
          }
          _contentStream.SetSoftMask(softMask, _resources);
        }
        if (matrix != Matrix3x2.Identity)
        {
          _contentStream.ConcatMatrix(matrix);
        }
        _stateDirty = false;
        _stateSaved = true;
      }
    }

    /// <summary>
    /// Builds the page matrix from DPI, rotation and canvas bounds. scale is 72/DPI (0.75 at 96
    /// DPI), and the angle is normalized into 0–359, so −90 becomes 270. Each of 90, 180 and 270
    /// swaps or mirrors the axes; any other angle uses the unrotated y-flip. Example at 0° for an
    /// 816×1056 canvas at 96 DPI: canvas (0, 0) maps to (0, 792). Marks state dirty.
    /// </summary>
    private void UpdateRotation()
    {
      var scale = 72f / _resolution;
      var rotation = _rotation % 360;
      if (rotation < 0)
      {
        rotation += 360;
      }
      switch (rotation)
      {
        case 90:
          _pageMatrix = new Matrix3x2(0, scale, scale, 0, _canvasSize.Left * scale, _canvasSize.Top * scale);
          break;
        case 180:
          _pageMatrix = new Matrix3x2(-scale, 0, 0, scale, _canvasSize.Right * scale, _canvasSize.Top * scale);
          break;
        case 270:
          _pageMatrix = new Matrix3x2(0, -scale, -scale, 0, _canvasSize.Right * scale, _canvasSize.Bottom * scale);
          break;
        default:
          _pageMatrix = new Matrix3x2(scale, 0, 0, -scale, _canvasSize.Left * scale, _canvasSize.Bottom * scale);
          break;
      }
      _absoluteTransform = Matrix3x2.Multiply(_transform, _pageMatrix);
      _stateDirty = true;
    }

    /// <summary>
    /// Axis-aligned bounds of the points; at least one point is required.
    /// </summary>
    private RectangleF GetBounds(PointF[] points)
    {
      var min = points[0];
      var max = points[0];
      for (var i = 1; i < points.Length; i++)
      {
        min.X = Math.Min(min.X, points[i].X);
        min.Y = Math.Min(min.Y, points[i].Y);
        max.X = Math.Max(max.X, points[i].X);
        max.Y = Math.Max(max.Y, points[i].Y);
      }
      return RectangleF.FromLTRB(min.X, min.Y, max.X, max.Y);
    }

    /// <summary>
    /// Maps a point given relative to the bounds (0..1 on each axis) to absolute coordinates.
    /// Example: (0.5, 1) in (10, 20, 100×40) is (60, 60).
    /// </summary>
    private static PointF TransformPoint(PointF point, RectangleF bounds)
    {
      return new PointF {X = bounds.X + point.X * bounds.Width, Y = bounds.Y + point.Y * bounds.Height};
    }

    /// <summary>
    /// The axial shading runs between the brush's relative start and end points mapped into bounds.
    /// The pattern matrix is the brush transform followed by the page-space transform.
    /// </summary>
    private static FontProgram CreateShadingObject(EldeRaDocument doc, LinearGradientBrush brush, RectangleF bounds,
      Matrix3x2? brushTransform, Matrix3x2 transform)
    {
      if (brushTransform.HasValue)
      {
        transform = brushTransform.Value * transform;
      }
      return new FontProgram
      {
        PatternType = 2,
        Matrix = transform,
        Shading = ImageObjectList.CreateAxial(doc,
          TransformPoint(brush.StartPoint, bounds), TransformPoint(brush.EndPoint, bounds),
          brush.StartColor, brush.EndColor, brush.GradientStops)
      };
    }

    /// <summary>
    /// Mask variant for the soft mask form; the transform is used as given.
    /// </summary>
    private static FontProgram CreateMaskShadingObject(EldeRaDocument doc, LinearGradientBrush brush, RectangleF bounds,
      Matrix3x2 transform)
    {
      return new FontProgram
      {
        PatternType = 2,
        Matrix = transform,
        Shading = ImageObjectList.CreateAxialMask(doc,
          TransformPoint(brush.StartPoint, bounds), TransformPoint(brush.EndPoint, bounds),
          brush.StartColor, brush.EndColor, brush.GradientStops)
      };
    }

    /// <summary>
    /// Single-circle radial setup. The transform is centered on the bounds, and the focus is taken
    /// relative to that center. Elliptic gradients squash the shorter axis and stretch the focus
    /// offset to match. The resulting transform is ellipse and centering, then the brush matrix,
    /// then page space.
    /// </summary>
    private static void CalculateStartingPoints(RadialGradientBrush brush, RectangleF bounds, Matrix3x2? matrix, Matrix3x2 absoluteTransform,
      out Matrix3x2 transform, out PointF centerOne, out float radiusOne)
    {
      var cx = bounds.X + bounds.Width / 2;
      var cy = bounds.Y + bounds.Height / 2;
      var isNotRegularEllipse = !FloatComparer.AreClose(bounds.Width, bounds.Height);

      var centerStart = brush.CenterOfStartCircle ?? brush.CenterOfEndCircle;

      centerOne = TransformPoint(centerStart, bounds);
      centerOne.X -= cx;
      centerOne.Y -= cy;

      transform = Matrix3x2.Identity;
      transform.M31 = cx;
      transform.M32 = cy;

      if (brush.AllowEllipticGradients)
      {
        // Example: 200×100 bounds give M22 = 0.5, so the circle spans the full width and half the
        // height.
        if (bounds.Width > bounds.Height)
        {
          transform.M22 = bounds.Height / bounds.Width;
          centerOne.Y /= transform.M22;
        }
        else
        {
          transform.M11 = bounds.Width / bounds.Height;
          centerOne.X /= transform.M11;
        }
      }

      if (brush.CoverRectangle)
      {
        // CoverRectangle uses half the diagonal, times √2 for elliptic non-square bounds. Example:
        // 200×100 gives 111.8, or 158.1 when elliptic.
        radiusOne = (float) Math.Sqrt(bounds.Width * bounds.Width + bounds.Height * bounds.Height) / 2;
        if (isNotRegularEllipse && brush.AllowEllipticGradients)
        {
          radiusOne *= (float) Math.Sqrt(2);
        }
      }
      else
      {
        // Otherwise the radius is half the longer side, enlarged just past the focus when the
        // focus lies farther out. Example: focus (1, 1) in 200×100 is 111.8 from the center, so
        // the radius becomes 111.81.
        radiusOne = Math.Max(bounds.Width, bounds.Height) / 2;
        centerStart = brush.CenterOfStartCircle ?? brush.CenterOfEndCircle;

        //origin is at the center
        var xx = bounds.Width * (centerStart.X - 0.5f);
        var yy = bounds.Height * (centerStart.Y - 0.5f);

        var radiusTwo_ = (float)Math.Sqrt(xx * xx + yy * yy);

        if (radiusTwo_ > radiusOne)
        {
          radiusOne = radiusTwo_ + 0.01f;
        }
      }
      
      if (matrix.HasValue)
      {
        transform = Matrix3x2.Multiply(transform, matrix.Value);
      }
      transform = Matrix3x2.Multiply(transform, absoluteTransform);
    }

    /// <summary>
    /// Two-circle form: the brush supplies circles and extend flags, and only the transform is
    /// assembled here.
    /// </summary>
    private static void CalculateStartingPoints(RadialGradientBrush brush, RectangleF bounds, Matrix3x2? matrix, Matrix3x2 absoluteTransform,
      out Matrix3x2 transform, out PointF centerOne, out float radiusOne, out PointF centerTwo, out float radiusTwo, out bool extendStart, out bool extendEnd)
    {
      if (matrix.HasValue)
      {
        transform = matrix.Value * absoluteTransform;
      }
      else
      {
        transform = absoluteTransform;
      }

      brush.GetPoints(bounds, out centerOne, out centerTwo, out radiusOne, out radiusTwo, out extendStart, out extendEnd);
    }

    /// <summary>
    /// A single-circle gradient uses an outer circle of radiusOne at the origin and a zero-radius
    /// inner circle at the focus, with extend flags true, true, true, false.
    /// </summary>
    private static FontProgram CreateShadingObject(EldeRaDocument doc, RadialGradientBrush brush, RectangleF bounds, Matrix3x2? matrix, Matrix3x2 absoluteTransform)
    {
      if (brush.UseTwoCircles)
      {
        CalculateStartingPoints(brush, bounds, matrix, absoluteTransform, out var shadingTransform, out var centerOne, out var radiusOne,
          out var centerTwo, out var radiusTwo, out var extendStart, out var extendEnd);

        var radialShading = ImageObjectList.CreateRadial(doc,
          centerOne, radiusOne, centerTwo, radiusTwo, brush.StartColor, brush.EndColor, brush.GradientStops,
          brush.ExtendStartCircle, brush.ExtendEndCircle, extendStart, extendEnd);
        return new FontProgram { PatternType = 2, Matrix = shadingTransform, Shading = radialShading };
      }
      else
      {
        CalculateStartingPoints(brush, bounds, matrix, absoluteTransform, out var shadingTransform, out var centerOne, out var radiusOne);
        return new FontProgram
        {
          PatternType = 2,
          Matrix = shadingTransform,
          Shading = ImageObjectList.CreateRadial(doc,
            new PointF(0, 0), radiusOne, centerOne, 0, brush.StartColor, brush.EndColor, brush.GradientStops,
            true, true, true, false)
        };
      }
    }

    /// <summary>
    /// Mask variant of the radial shading, built without the brush matrix.
    /// </summary>
    private static FontProgram CreateMaskShadingObject(EldeRaDocument doc, RadialGradientBrush brush, RectangleF bounds,
      Matrix3x2 absoluteTransform)
    {
      if (brush.UseTwoCircles)
      {
        CalculateStartingPoints(brush, bounds, null, absoluteTransform, out var shadingTransform, out var centerOne, out var radiusOne,
          out var centerTwo, out var radiusTwo, out var extendStart, out var extendEnd);

        var radialShading = ImageObjectList.CreateRadialMask(doc,
          centerOne, radiusOne, centerTwo, radiusTwo, brush.StartColor, brush.EndColor, brush.GradientStops,
          brush.ExtendStartCircle, brush.ExtendEndCircle, extendStart, extendEnd);

        return new FontProgram { PatternType = 2, Matrix = shadingTransform, Shading = radialShading };
      }
      else
      {
        CalculateStartingPoints(brush, bounds, null, absoluteTransform, out var shadingTransform, out var centerOne, out var radiusOne);
        var radialShading = ImageObjectList.CreateRadialMask(doc,
          new PointF(0, 0), radiusOne, centerOne, 0, brush.StartColor, brush.EndColor, brush.GradientStops,
          true, true, true, false);
        return new FontProgram { PatternType = 2, Matrix = shadingTransform, Shading = radialShading };
      }
    }

    /// <summary>
    /// Builds an 8×8 tiling pattern for a hatch. With both colors visible it is a colored pattern.
    /// With only the back color visible it uses inverted bits and is painted with that color. With
    /// only the fore color visible it uses normal bits and that color. Returns null when neither
    /// color is visible.
    /// </summary>
    private FontProgram CreateHatchBackground(HatchBrush brush, out Color patternColor)
    {
      patternColor = Color.Transparent;

      HatchKey key;
      bool bics = false;

      if (ColorHelper.IsVisible(brush.BackColor) && ColorHelper.IsVisible(brush.ForeColor))
      {
        key = new HatchKey
        {
          Style = brush.Style,
          ForeColor = brush.ForeColor,
          BackColor = brush.BackColor,
          Inverted = false
        };
        bics = true;
      }
      else if (ColorHelper.IsVisible(brush.BackColor))
      {
        patternColor = brush.BackColor;
        key = new HatchKey
        {
          Style = brush.Style,
          ForeColor = Color.Transparent,
          BackColor = Color.Transparent,
          Inverted = true
        };
      }
      else if (ColorHelper.IsVisible(brush.ForeColor))
      {
        patternColor = brush.ForeColor;
        key = new HatchKey
        {
          Style = brush.Style,
          ForeColor = Color.Transparent,
          BackColor = Color.Transparent,
          Inverted = false
        };
      }
      else
      {
        return null;
      }

      // Patterns are cached per document by style, colors and inversion, so identical hatches
      // share one pattern object.
      if (_doc.ShadingCache.TryGetValue(key, out FontProgram result))
      {
        return result;
      }

      byte[] bitmask;
      if (!bics && key.Inverted)
      {
        bitmask = HatchData.GetInvertedPatternBits(brush.Style);
      }
      else
      {
        bitmask = HatchData.GetPatternBits(brush.Style);
      }

      // The bit tile is an image XObject drawn scaled to the 8×8 cell. A colored pattern first
      // fills the cell with the back color, then draws the bits in the fore color.
      var img = new HatchTile(Doc, bitmask);
      var resources = new PageResources();
      var imgRef = resources.AddXObject(img);
      var op = BitFlags.GetAsciiBytes("q 8 0 0 8 0 0 cm /" + imgRef.AsString() + " Do Q");
      byte[] content;
      if (bics)
      {
        using (var strm = new MemoryStream())
        {
          var csOut = new ContentWriter(_doc, strm, new ResourceDictionary(), false);
          csOut.SetColor(brush.BackColor, resources);
          WriteFilledRect(csOut, 8f, 8f);
          csOut.SetColor(brush.ForeColor, resources);
          csOut.WriteDelim();
          csOut.Write(op);
          content = strm.ToArray();
        }
      }
      else
      {
        content = op;
      }

      result = new FontProgram();
      result.PatternType = 1;
      // PaintType 1 (colored) when both colors are present, 2 (uncolored, color supplied at use)
      // otherwise; tiles repeat every 8 units.
      result.PaintType = bics ? 1 : 2;
      result.BBox = new RectangleF(0, 0, 8, 8);
      result.XStep = 8;
      result.YStep = 8;
      result.TilingType = 1;
      result.Matrix = Matrix3x2.Identity;
      result.Resources = resources;
      result.SetContent(content);
      _doc.ShadingCache.Add(key, result);
      return result;
    }

    /// <summary>
    /// Image objects of this document are used as they are. Inline images, image objects of other
    /// documents and all other images are converted through the document's image handlers. Null
    /// throws.
    /// </summary>
    private PdfWrapperBase GetNativeImage(IImage image)
    {
      PdfWrapperBase nativeimage;
      if (image is PdfInlineImage inlineImage)
      {
        nativeimage = _doc.ImageHandlers.GetImageHandler(inlineImage.GetNativeImage(Color.Black, Color.Transparent));
      }
      else if (image is PdfImageObjectBase pdfImage)
      {
        if (pdfImage.Doc == Doc)
        {
          nativeimage = pdfImage;
        }
        else
        {
          nativeimage = _doc.ImageHandlers.GetImageHandler(
            pdfImage.GetNativeImage(Color.Black, Color.Transparent));
        }
      }
      else if (image != null)
      {
        nativeimage = _doc.ImageHandlers.GetImageHandler(image);
      }
      else
      {
        throw new Exception(string.Format(Strings.UnknownImageType, image?.GetType().FullName));
      }
      return nativeimage;
    }

    /// <summary>
    /// Tiles the brush image as a colored tiling pattern. The tile is the image's pixel size at the
    /// canvas DPI: 300 px at 300 DPI on a 96 DPI canvas is 96 units, rounded to nearest. A DPI of 0
    /// or less counts as 96.
    /// </summary>
    private FontProgram CreateImageBackground(ImageBrush brush, Matrix3x2? matrix,
      Matrix3x2 absoluteTransform, RectangleF bounds)
    {
      var img = brush.Image;

      var resolution = Resolution;
      if (resolution <= 0)
      {
        resolution = 96;
      }
      var width = (int)(img.Width * resolution / img.HorizontalResolution + 0.5f);
      var height = (int)(img.Height * resolution / img.VerticalResolution + 0.5f);

      var nativeimage = GetNativeImage(brush.Image);

      var resources = new PageResources();

      var imgRef = resources.AddXObject(nativeimage);
      var op = BitFlags.GetAsciiBytes(
        string.Format("q {0} 0 0 {1} 0 0 cm /{2} Do Q", width, height, imgRef.AsString()));

      // The pattern matrix combines the offset to the bounds' corner, then the brush matrix, then
      // the page-space transform, and finally a y flip applied first to the tile.
      var offset = new Matrix3x2(1, 0, 0, 1, bounds.X, bounds.Y);

      Matrix3x2 shadingTransform;
      if (matrix.HasValue)
      {
        shadingTransform = matrix.Value * offset;
      }
      else
      {
        shadingTransform = offset;
      }

      //  The Matrix is concatenated with the CTM when the pattern is established.
      shadingTransform *= absoluteTransform;
      shadingTransform = Matrix3x2.Multiply(ContentInterpreterBase.YFlip, shadingTransform);

      var result = new FontProgram
      {
        PatternType = 1,
        PaintType = 1,
        BBox = new RectangleF(0, 0, width, height),
        XStep = width,
        YStep = height,
        TilingType = 1,
        Matrix = shadingTransform,
        Resources = resources
      };
      result.SetContent(op);

      return result;
    }

    /// <summary>
    ///   Writes a polyline built from the specified points to the content stream.
    /// </summary>
    /// <param name="points">The points.</param>
    private void WritePoints(PointF[] points)
    {
      // m starts at the first point and l draws to each following one; an empty array throws.
      _contentStream.BeginContentSection();
      _contentStream.WriteFloat(points[0].X);
      _contentStream.WriteFloat(points[0].Y);
      _contentStream.AsContentSection(PdfTokens.m);

      for (var i = 1; i < points.Length; i++)
      {
        _contentStream.BeginContentSection();
        _contentStream.WriteFloat(points[i].X);
        _contentStream.WriteFloat(points[i].Y);
        _contentStream.AsContentSection(PdfTokens.l);
      }
    }

    private void WriteRect(RectangleF rect)
    {
      _contentStream.BeginContentSection();
      _contentStream.WriteFloat(rect.X);
      _contentStream.WriteFloat(rect.Y);
      _contentStream.WriteFloat(rect.Width);
      _contentStream.WriteFloat(rect.Height);
      _contentStream.AsContentSection(PdfTokens.re);
    }

    /// <summary>
    /// Four cubics starting at the top center and going round through right, bottom and left, with
    /// handles 0.552 of each semi-axis. Example: (0, 0, 100×50) has center (50, 25) and handles
    /// 27.6 and 13.8 long. The last curve ends at the start point without h.
    /// </summary>
    private void WriteEllipse(RectangleF rect)
    {
      var left = rect.X;
      var top = rect.Y;
      var width = rect.Width;
      var height = rect.Height;
      var right = left + width;
      var bottom = top + height;

      width /= 2;
      height /= 2;

      var centerX = left + width;
      var centerY = top + height;

      var ox = width * 0.552f;
      var oy = height * 0.552f;

      _contentStream.BeginContentSection();
      _contentStream.WriteFloat(centerX);
      _contentStream.WriteFloat(top);
      _contentStream.AsContentSection(PdfTokens.m);
      _contentStream.BeginContentSection();
      _contentStream.WriteFloat(centerX + ox);
      _contentStream.WriteFloat(top);

      _contentStream.WriteFloat(right);
      _contentStream.WriteFloat(centerY - oy);

      _contentStream.WriteFloat(right);
      _contentStream.WriteFloat(centerY);
      _contentStream.AsContentSection(PdfTokens.c);
      _contentStream.BeginContentSection();
      _contentStream.WriteFloat(right);
      _contentStream.WriteFloat(centerY + oy);

      _contentStream.WriteFloat(centerX + ox);
      _contentStream.WriteFloat(bottom);

      _contentStream.WriteFloat(centerX);
      _contentStream.WriteFloat(bottom);
      _contentStream.AsContentSection(PdfTokens.c);
      _contentStream.BeginContentSection();
      _contentStream.WriteFloat(centerX - ox);
      _contentStream.WriteFloat(bottom);

      _contentStream.WriteFloat(left);
      _contentStream.WriteFloat(centerY + oy);

      _contentStream.WriteFloat(left);
      _contentStream.WriteFloat(centerY);
      _contentStream.AsContentSection(PdfTokens.c);
      _contentStream.BeginContentSection();
      _contentStream.WriteFloat(left);
      _contentStream.WriteFloat(centerY - oy);

      _contentStream.WriteFloat(centerX - ox);
      _contentStream.WriteFloat(top);

      _contentStream.WriteFloat(centerX);
      _contentStream.WriteFloat(top);
      _contentStream.AsContentSection(PdfTokens.c);
    }

    private void WriteRoundRect(RectangleF bounds, float rx, float ry)
    {
      // Non-positive radii draw a plain rectangle. Radii are capped at half the width or height,
      // and a capped radius drops the straight edges along that axis. Example: 100×40 with ry 30
      // gives ry 20 and no vertical edges. Corners are quarter-ellipse cubics with 0.552 handles,
      // starting at the top right.
      if (rx <= 0 || ry <= 0)
      {
        WriteRect(bounds);
        return;
      }

      var left = bounds.X;
      var top = bounds.Y;
      var width = bounds.Width;
      var height = bounds.Height;
      var right = left + width;
      var bottom = top + height;

      width /= 2;
      height /= 2;

      var hasX = true;
      if (rx >= width)
      {
        rx = width;
        hasX = false;
      }
      var hasY = true;
      if (ry >= height)
      {
        ry = height;
        hasY = false;
      }

      var ox = rx * 0.552f;
      var oy = ry * 0.552f;

      //start at right top corner (excluding the curvature)
      _contentStream.BeginContentSection();
      _contentStream.WriteFloat(right - rx);
      _contentStream.WriteFloat(top);
      _contentStream.AsContentSection(PdfTokens.m);
      _contentStream.BeginContentSection();
      _contentStream.WriteFloat(right - rx + ox);
      _contentStream.WriteFloat(top);

      _contentStream.WriteFloat(right);
      _contentStream.WriteFloat(top + ry - oy);

      _contentStream.WriteFloat(right);
      _contentStream.WriteFloat(top + ry);
      _contentStream.AsContentSection(PdfTokens.c);

      //right side
      if (hasY)
      {
        _contentStream.BeginContentSection();
        _contentStream.WriteFloat(right);
        _contentStream.WriteFloat(bottom - ry);
        _contentStream.AsContentSection(PdfTokens.l);
      }

      _contentStream.BeginContentSection();
      _contentStream.WriteFloat(right);
      _contentStream.WriteFloat(bottom - ry + oy);

      _contentStream.WriteFloat(right - rx + ox);
      _contentStream.WriteFloat(bottom);

      _contentStream.WriteFloat(right - rx);
      _contentStream.WriteFloat(bottom);
      _contentStream.AsContentSection(PdfTokens.c);

      //bottom side
      if (hasX)
      {
        _contentStream.BeginContentSection();
        _contentStream.WriteFloat(left + rx);
        _contentStream.WriteFloat(bottom);
        _contentStream.AsContentSection(PdfTokens.l);
      }

      _contentStream.BeginContentSection();
      _contentStream.WriteFloat(left + rx - ox);
      _contentStream.WriteFloat(bottom);

      _contentStream.WriteFloat(left);
      _contentStream.WriteFloat(bottom - ry + oy);

      _contentStream.WriteFloat(left);
      _contentStream.WriteFloat(bottom - ry);
      _contentStream.AsContentSection(PdfTokens.c);

      //left side
      if (hasY)
      {
        _contentStream.BeginContentSection();
        _contentStream.WriteFloat(left);
        _contentStream.WriteFloat(top + ry);
        _contentStream.AsContentSection(PdfTokens.l);
      }

      _contentStream.BeginContentSection();
      _contentStream.WriteFloat(left);
      _contentStream.WriteFloat(top + ry - oy);

      _contentStream.WriteFloat(left + rx - ox);
      _contentStream.WriteFloat(top);

      _contentStream.WriteFloat(left + rx);
      _contentStream.WriteFloat(top);
      _contentStream.AsContentSection(PdfTokens.c);

      //top side
      if (hasX)
      {
        _contentStream.BeginContentSection();
        _contentStream.WriteFloat(right - rx);
        _contentStream.WriteFloat(top);
        _contentStream.AsContentSection(PdfTokens.l);
      }
    }

    /// <summary>
    /// Writes every stroke parameter each time: width, dash, cap, join, miter limit and stroke
    /// color.
    /// </summary>
    private void SetPen(Color color, float width, float[] dashPattern, float dashOffset, LineCapStyle lineCap, LineJoinStyle lineJoin, float miterLimit)
    {
      _contentStream.SetLineWidth(width);
      _contentStream.SetDashPattern(dashOffset, dashPattern);
      _contentStream.SetLineCap(lineCap);
      _contentStream.SetLineJoin(lineJoin);
      _contentStream.SetMiterLimit(miterLimit);
      _contentStream.SetStrokeColor(color, _resources);
    }

    private void SetPen(Pen pen)
    {
      // The dash array comes from the pen or the style table and is copied before scaling by the
      // pen width, so the shared table stays unchanged. The offset is scaled too. Example: a
      // 3-wide Dash pen writes [6 6].
      var arr = pen.DashPattern;
      if (arr == null)
        arr = dashStylesTable[pen.DashStyle];
      if (arr != null)
      {
        arr = (float[])arr.Clone();

        for (var i = 0; i < arr.Length; i++)
        {
          arr[i] *= pen.Width;
        }
      }

      SetPen(pen.Color, pen.Width, arr, pen.DashOffset * pen.Width, lineCapTable[pen.LineCap],
        lineJoinTable[pen.LineJoin], pen.MiterLimit);
    }

    /// <summary>
    /// Null-safe equality: two nulls are equal, and one null against a value is not.
    /// </summary>
    private bool TextLayoutHandlerTagEquals(object tag1, object tag2)
    {
      if (tag1 == null && tag2 == null)
      {
        return true;
      }
      return tag1 != null && tag2 != null && tag1.Equals(tag2);
    }

    #endregion

    #endregion

    /// <summary>
    /// Writes the text matrix (Tm) for a run starting at x, y.
    /// </summary>
    private delegate void GlyphDrawer(ContentWriter writer, float x, float y, GlyphRun run);

    /// <summary>
    /// Horizontal and Vertical index textShowingTable; AdvanceMismatch and HasPlacement choose
    /// MainLoop's writing mode.
    /// </summary>
    [Flags]
    private enum GlyphRunFlags
    {
      None = 0,
      Horizontal = 1,
      Vertical = 2,
      AdvanceMismatch = 4,
      HasPlacement = 8,
      HorizontalAndVertical = Horizontal | Vertical,
    }

    /// <summary>
    /// One glyph of a run: the subset glyph to write and its layout info.
    /// </summary>
    private struct GlyphSlot
    {
      public FontGlyph Glyph;
      public GlyphInfo Info;
    }

    /// <summary>
    /// A clip and its serialized page-space clip operators.
    /// </summary>
    private class ClipEntry
    {
      public ClipRegion Clip;
      public byte[] Data;
    }

    /// <summary>
    /// DPI, canvas bounds and rotation angle in degrees, which ApplyCanvasState compares and
    /// stores.
    /// </summary>
    internal struct CanvasState
    {
      public float Dpi;
      public RectangleF Bounds;
      public int Angle;
    }
  }
}
