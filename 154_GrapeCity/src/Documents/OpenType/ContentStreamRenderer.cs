/*
 * Interprets content-stream operators into a mutable graphics state, a path under construction and
 * a pair of text matrices, and reports drawing through virtual hooks that subclasses override.
 * Initialize resets the state, seeds its transform from the constructor's matrix and runs the base
 * processor, which calls the overrides here once per operator. Saving and restoring push and pop
 * cloned GraphicsState copies; soft-mask handles can be shared between those copies, so a handle
 * is disposed only when neither the current state nor any saved one still refers to it. Forms are
 * drawn recursively by swapping in a new parser and resource set, while the outer resource sets
 * stay on a stack that font and pattern lookups fall back to.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Wrappers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Numerics;
using Font = GrapeCity.Documents.Pdf.Text.Font;
namespace GrapeCity.Documents.OpenType
{
  internal abstract partial class ContentStreamRenderer : ContentStreamProcessor, global::GrapeCity.Documents.Core.ResourceContext
  {
    /// <summary>
    /// Maps (x, y) to (x, 1 − y), turning a unit square upside down; for example (0.25, 0) becomes
    /// (0.25, 1).
    /// </summary>
    public static readonly Matrix3x2 FlipMatrix = new Matrix3x2(1f, 0f, 0f, -1f, 0f, 1f);
    /// <summary>
    /// Matrix given to the constructor; Initialize copies it into the state's Transform,
    /// savedMatrix and startMatrix.
    /// </summary>
    protected Matrix3x2 originMatrix;
    /// <summary>
    /// Transform in effect where the current form began, or originMatrix at top level; DrawForm
    /// sets it for the form and puts the outer value back when the form ends.
    /// </summary>
    protected Matrix3x2 savedMatrix;
    /// <summary>
    /// Set once by Initialize to originMatrix and not changed by form drawing.
    /// </summary>
    protected Matrix3x2 startMatrix;
    /// <summary>
    /// Resource sets of the enclosing content while a form runs, innermost last; FindFont and
    /// FindPatternResource search it from the end after the current set.
    /// </summary>
    protected readonly List<PageResources> resourceStack = new List<PageResources>();
    protected ContentStreamRenderer.GraphicsState graphicsState = new ContentStreamRenderer.GraphicsState();
    /// <summary>
    /// Saved copies of graphicsState; the current state is never on this stack, so mask checks look
    /// at both.
    /// </summary>
    protected Stack<ContentStreamRenderer.GraphicsState> stateStack = new Stack<ContentStreamRenderer.GraphicsState>();
    /// <summary>
    /// Shared by all path-construction operators and emptied by every painting operator and by
    /// EndPath, but not by clipping.
    /// </summary>
    protected ContentStreamRenderer.PathState pathState = new ContentStreamRenderer.PathState();
    /// <summary>
    /// Forms being drawn right now, so a form that reaches itself again through its own content is
    /// skipped instead of recursing without end.
    /// </summary>
    protected HashSet<FormXObject> activeForms = new HashSet<FormXObject>();
    public Matrix3x2 Document => this.originMatrix;
    public Matrix3x2 SavedMatrix => this.savedMatrix;
    public Matrix3x2 StartMatrix => this.startMatrix;
    public ContentStreamRenderer.GraphicsState State => this.graphicsState;
    public ContentStreamRenderer.PathState Path => this.pathState;
    /// <summary>
    /// Only stores the transform; nothing is processed until Initialize runs.
    /// </summary>
    public ContentStreamRenderer(ContentStreamParser parser, Matrix3x2 transform, PageResources resources, ErrorMode contentProcessor, ViewState viewState) : base(parser, contentProcessor, resources, viewState)
    {
      this.originMatrix = transform;
    }

    /// <summary>
    /// Compares by reference against the current state and every saved state, because PushState's
    /// clones can carry the same handle; a handle found anywhere here must not be disposed yet.
    /// </summary>
    private bool IsSoftMaskInUse(ContentStreamRenderer.SoftMaskHandle data)
    {
      if (this.graphicsState.Mask == data)
        return true;
      foreach (ContentStreamRenderer.GraphicsState state in this.stateStack)
      {
        if (state.Mask == data)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Takes the number of components from rs.bl; a negative count, or fewer operands than that,
    /// gives false with color left null. Otherwise rs.jt builds the color from parser.be, a null
    /// result is logged as a warning, and the first count entries of parser.be are removed whether
    /// or not parsing succeeded.
    /// </summary>
    protected bool TryParseColor(global::GrapeCity.Documents.Core.GroupKind rs, out global::GrapeCity.Documents.Core.GroupKind.PaintSpec color)
    {
      color = (global::GrapeCity.Documents.Core.GroupKind.PaintSpec) null;
      int count = rs.bl;
      if (count < 0)
      {
        return false;
      }
      else
      {
        if (!this.EnsureOperandCount(count))
          return false;
        color = rs.jt(this.parser.be, 0, this);
        if (color == null)
          EldeRaDocument.ParserLog?.AddItem((LogEntry) new LogEntryContentStreamProcessor(LogEntrySeverity.Warning, "Can't parse " + rs.GetType().Name + " color."));
        // Removing from the highest index down keeps the lower indices from shifting before they
        // are removed.
        for (int index = count - 1; index >= 0; --index)
          this.parser.be.RemoveAt(index);
        return color != null;
      }
    }

    /// <summary>
    /// A null font leaves the previous font on the state while the size is still updated, so text
    /// after a missing font resource keeps drawing with the earlier font.
    /// </summary>
    protected virtual void SetFontState(PdfName fontName, Font font, float size)
    {
      this.graphicsState.SoftMaskName = fontName;
      if (font != null)
        this.graphicsState.Font = font;
      this.graphicsState.FontSize = size;
    }

    protected virtual void OnColorSpaceLoaded(PdfName name, global::GrapeCity.Documents.Core.GroupKind colorSpace)
    {
    }

    protected virtual void OnColorSpaceSet(global::GrapeCity.Documents.Core.GroupKind.PaintSpec color)
    {
    }

    /// <summary>
    /// The four standard names map to fixed default colors without touching resources; any other
    /// name is looked up in the current resources only, and when that fails cs keeps its previous
    /// value and a warning is logged.
    /// </summary>
    protected virtual void ResolveColorSpace(PdfName name, ref global::GrapeCity.Documents.Core.GroupKind.PaintSpec cs)
    {
      if (name == PdfName.Std.DeviceGray)
      {
        cs = global::GrapeCity.Documents.Core.GraySpaces.GrayColor.Default;
        return;
      }
      if (name == PdfName.Std.DeviceRGB)
      {
        cs = global::GrapeCity.Documents.Core.ColorConversion.RgbColor.Default;
        return;
      }
      if (name == PdfName.Std.DeviceCMYK)
      {
        cs = global::GrapeCity.Documents.Core.CmykSpaces.CmykColor.Default;
        return;
      }
      if (name == PdfName.Std.Pattern)
      {
        cs = ShadingColorSpace.ShadingResourceRef.o;
        return;
      }
      // A found resource produces its starting color through CreateValue, and OnColorSpaceLoaded
      // runs after cs has already been replaced.
      global::GrapeCity.Documents.Core.GroupKind colorSpace = this.resources.o(name);
      if (colorSpace != null)
      {
        cs = colorSpace.CreateValue();
        this.OnColorSpaceLoaded(name, colorSpace);
      }
      else
        EldeRaDocument.ParserLog?.AddItem((LogEntry) new LogEntryContentStreamProcessor(LogEntrySeverity.Warning, string.Format("ColorSpace resource [{0}] not found.", (object) name)));
    }

    /// <summary>
    /// Parses operands with the count and parser taken from the color's current space (cs.bm); on
    /// success cs is replaced and OnColorSpaceSet runs, on failure cs and its space stay unchanged.
    /// </summary>
    protected virtual void ApplyStrokeColor(ref global::GrapeCity.Documents.Core.GroupKind.PaintSpec cs)
    {
      global::GrapeCity.Documents.Core.GroupKind.PaintSpec color;
      if (!this.TryParseColor(cs.bm, out color))
        return;
      cs = color;
      this.OnColorSpaceSet(cs);
    }

    /// <summary>
    /// Same steps as ApplyStrokeColor, including the OnColorSpaceSet call after a successful parse.
    /// </summary>
    protected virtual void ApplyFillColor(ref global::GrapeCity.Documents.Core.GroupKind.PaintSpec cs)
    {
      global::GrapeCity.Documents.Core.GroupKind.PaintSpec color;
      if (!this.TryParseColor(cs.bm, out color))
        return;
      cs = color;
      this.OnColorSpaceSet(cs);
    }

    /// <summary>
    /// Replaces cs with a gray color parsed from the operands; unlike the space-based setters it
    /// does not call OnColorSpaceSet.
    /// </summary>
    protected virtual void ApplyDeviceGrayColor(ref global::GrapeCity.Documents.Core.GroupKind.PaintSpec cs)
    {
      global::GrapeCity.Documents.Core.GroupKind.PaintSpec color;
      if (!this.TryParseColor(global::GrapeCity.Documents.Core.GroupKind.GrayColorSpace, out color))
        return;
      cs = color;
    }

    protected virtual void ApplyDeviceRgbColor(ref global::GrapeCity.Documents.Core.GroupKind.PaintSpec cs)
    {
      global::GrapeCity.Documents.Core.GroupKind.PaintSpec color;
      if (!this.TryParseColor(global::GrapeCity.Documents.Core.GroupKind.RgbColorSpace, out color))
        return;
      cs = color;
    }

    protected virtual void ApplyDeviceCmykColor(ref global::GrapeCity.Documents.Core.GroupKind.PaintSpec cs)
    {
      global::GrapeCity.Documents.Core.GroupKind.PaintSpec color;
      if (!this.TryParseColor(global::GrapeCity.Documents.Core.GroupKind.CmykColorSpace, out color))
        return;
      cs = color;
    }

    /// <summary>
    /// Runs for each painting operator while pathState still holds the path; the flag is true for
    /// every operator that strokes, and fillMode is null only when nothing is filled.
    /// </summary>
    protected virtual void OnPathPainted(bool fill, FillRule? fillMode)
    {
    }

    /// <summary>
    /// Receives a path together with a fill rule for clipping; Clip, ClipEvenOdd and DrawForm call
    /// it without clearing or copying the path first.
    /// </summary>
    protected virtual void OnPathPaint(ContentStreamRenderer.PathState path, FillRule fillMode)
    {
    }

    /// <summary>
    /// Called by PopState once for each clip added since the matching save, and once by DrawForm
    /// after a form's content.
    /// </summary>
    protected virtual void OnStateRestored()
    {
    }

    protected virtual void OnTextArray(PdfArray array)
    {
    }

    protected virtual void OnImage(PdfName name, PdfImageBase image)
    {
    }

    protected virtual void OnShading(PdfName name, PatternResource shading)
    {
    }

    /// <summary>
    /// Saves the state, applies the form matrix, swaps in the form's resources and a parser over
    /// the form's stream, runs the content, and in the finally block restores parser, resources,
    /// savedMatrix and state in that order. A form without a stream still gets its matrix,
    /// resources and bounds clip before everything is restored.
    /// </summary>
    protected virtual void DrawForm(PdfName name, FormXObject form)
    {
      this.PushState();
      ContentStreamParser savedParser = this.parser;
      PageResources savedResources = this.resources;
      bool flag = false;
      Matrix3x2 previousMatrix = this.savedMatrix;
      try
      {
        // Multiply(form, current) applies the form matrix before the outer transform, so form
        // coordinates are mapped into the enclosing space.
        this.graphicsState.CurrentMatrix = Matrix3x2.Multiply(form.Matrix, this.graphicsState.CurrentMatrix);
        this.graphicsState.Transform = Matrix3x2.Multiply(form.Matrix, this.graphicsState.Transform);
        this.savedMatrix = this.graphicsState.Transform;
        PageResources be = form.Resources;
        // The outer resources are pushed only when the form has its own set and an outer set
        // exists; the flag records the push so the finally block removes exactly that entry.
        if (be != null)
        {
          if (this.resources != null)
          {
            this.resourceStack.Add(this.resources);
            flag = true;
          }
          this.resources = be;
        }
        // The form bounds are passed to the clip hook with FillRule.a before the content runs, so
        // drawing is limited to the bounding box.
        ContentStreamRenderer.PathState clipPath = new ContentStreamRenderer.PathState();
        RectangleF bounds = form.Bounds;
        double x = (double) bounds.X;
        bounds = form.Bounds;
        double y = (double) bounds.Y;
        bounds = form.Bounds;
        double width = (double) bounds.Width;
        bounds = form.Bounds;
        double height = (double) bounds.Height;
        clipPath.AddRectangle((float) x, (float) y, (float) width, (float) height);
        this.OnPathPaint(clipPath, FillRule.a);
        using (Stream stream = form.GetStream())
        {
          if (stream != null)
          {
            // The new parser gets the document, the image-decoding setting and the form's
            // resources; the outer parser is kept in savedParser and put back in the finally
            // block.
            this.parser = (ContentStreamParser) new ContentStreamParser2(this.parser.Document, stream, this.parser.ShouldDecodeImages, this.resources);
            base.ProcessContentStream();
          }
        }
        // Runs only when the content finishes without an exception; the finally block restores the
        // state either way.
        this.OnStateRestored();
      }
      finally
      {
        this.parser = savedParser;
        this.resources = savedResources;
        if (flag)
          this.resourceStack.RemoveAt(this.resourceStack.Count - 1);
        this.savedMatrix = previousMatrix;
        this.PopState();
      }
    }

    protected virtual void OnBlendModeChanged(PdfBlendMode blendMode)
    {
    }

    protected virtual void OnSoftMaskChanged(ContentStreamRenderer.SoftMaskHandle data)
    {
    }

    protected virtual ContentStreamRenderer.SoftMaskHandle CreateSoftMask(SoftMask softMask) => (ContentStreamRenderer.SoftMaskHandle) null;

    /// <summary>
    /// Copies each value present in the ExtGState onto the state and leaves absent values as they
    /// were. Dash phase is applied only with a dash array and font size only with a font.
    /// OnBlendModeChanged runs only when the blend mode really changes, and the soft-mask steps run
    /// only when the ExtGState carries a soft-mask value.
    /// </summary>
    protected virtual void ApplyExtGState(PdfName gsName, ExtGStateWrapper gs)
    {
      ExtGStateWrapper.ExtGStateValues gsdata = gs.GetValues();
      if (gsdata.LineWidth.HasValue)
        this.graphicsState.LineWidth = gsdata.LineWidth.Value;
      if (gsdata.LineCap.HasValue)
        this.graphicsState.LineCap = gsdata.LineCap.Value;
      if (gsdata.LineJoin.HasValue)
        this.graphicsState.LineJoin = gsdata.LineJoin.Value;
      if (gsdata.MiterLimit.HasValue)
        this.graphicsState.MiterLimit = gsdata.MiterLimit.Value;
      if (gsdata.DashArray != null)
      {
        this.graphicsState.DashArray = gsdata.DashArray;
        if (gsdata.DashPhase.HasValue)
          this.graphicsState.DashPhase = gsdata.DashPhase.Value;
      }
      if (gsdata.RenderingIntent.HasValue)
        this.graphicsState.RenderingIntent = gsdata.RenderingIntent.Value;
      if (gsdata.OverprintStroke.HasValue)
      {
        this.graphicsState.OverprintFill = gsdata.OverprintStroke.Value;
        this.graphicsState.OverprintNonZero = gsdata.OverprintStroke.Value;
      }
      if (gsdata.OverprintFill.HasValue)
        this.graphicsState.OverprintNonZero = gsdata.OverprintFill.Value;
      if (gsdata.OverprintMode.HasValue)
        this.graphicsState.RenderFlags = gsdata.OverprintMode.Value;
      if (gsdata.Font != null)
      {
        this.graphicsState.Font = gsdata.Font;
        if (gsdata.FontSize.HasValue)
          this.graphicsState.FontSize = gsdata.FontSize.Value;
      }
      // Compares the current mode with the new one; setting the same mode twice changes nothing
      // and raises no callback.
      if (gsdata.BlendModeValue.HasValue)
      {
        PdfBlendMode pdfBlendMode = this.graphicsState.BlendMode;
        PdfBlendMode? nullable1 = gsdata.BlendModeValue;
        PdfBlendMode? nullable2 = nullable1.HasValue ? new PdfBlendMode?(nullable1.GetValueOrDefault()) : new PdfBlendMode?();
        if (!(pdfBlendMode == nullable2.GetValueOrDefault() & nullable2.HasValue))
        {
          this.graphicsState.BlendMode = gsdata.BlendModeValue.Value;
          this.OnBlendModeChanged(this.graphicsState.BlendMode);
        }
      }
      if (gsdata.BlackGeneration != null)
        this.graphicsState.FillColorSpace = gsdata.BlackGeneration;
      else if (gsdata.BlackGeneration2 != null)
        this.graphicsState.FillColorSpace = gsdata.BlackGeneration2;
      if (gsdata.UndercolorRemoval != null)
        this.graphicsState.StrokeColorSpace = gsdata.UndercolorRemoval;
      else if (gsdata.UndercolorRemoval2 != null)
        this.graphicsState.StrokeColorSpace = gsdata.UndercolorRemoval2;
      if (gsdata.TransferFunction != null)
        this.graphicsState.BlendSpace = gsdata.TransferFunction;
      else if (gsdata.TransferFunction2 != null)
        this.graphicsState.BlendSpace = gsdata.TransferFunction2;
      if (gsdata.Flatness.HasValue)
        this.graphicsState.TextRise = gsdata.Flatness.Value;
      if (gsdata.Smoothness.HasValue)
        this.graphicsState.CharacterScale = gsdata.Smoothness.Value;
      if (gsdata.StrokeAdjustment.HasValue)
        this.graphicsState.OverprintStroke = gsdata.StrokeAdjustment.Value;
      if (gsdata.TextKnockout.HasValue)
        this.graphicsState.StrokeAdjustment = gsdata.TextKnockout.Value;
      if (gsdata.StrokeAlphaValue.HasValue)
        this.graphicsState.StrokeAlpha = gsdata.StrokeAlphaValue.Value;
      if (gsdata.FillAlphaValue.HasValue)
        this.graphicsState.FillAlpha = gsdata.FillAlphaValue.Value;
      // A non-null soft-mask value first drops the active handle, reporting null to
      // OnSoftMaskChanged; the handle is disposed only if no saved state still refers to it, since
      // a later PopState may bring it back.
      if (gsdata.SoftMaskValue == null)
        return;
      this.graphicsState.SoftMask = gsdata.SoftMaskValue;
      ContentStreamRenderer.SoftMaskHandle data1 = this.graphicsState.Mask;
      if (data1 != null)
      {
        this.graphicsState.Mask = (ContentStreamRenderer.SoftMaskHandle) null;
        this.OnSoftMaskChanged((ContentStreamRenderer.SoftMaskHandle) null);
        if (!this.IsSoftMaskInUse(data1))
          data1.Dispose();
      }
      // Only a SoftMask value creates a new handle; any other non-null value leaves Mask null.
      // CreateSoftMask returns null in this class, so OnSoftMaskChanged is reached only when a
      // subclass creates a handle.
      if (!(gsdata.SoftMaskValue is SoftMask softMask))
        return;
      ContentStreamRenderer.SoftMaskHandle data2 = this.CreateSoftMask(softMask);
      this.graphicsState.Mask = data2;
      if (this.graphicsState.Mask == null)
        return;
      this.OnSoftMaskChanged(this.graphicsState.Mask);
    }

    /// <summary>
    /// Pushes a clone and keeps working on the current object, so later changes do not reach the
    /// saved copy. For example, the first save makes the stack count 1 and sets the current
    /// StackDepth to 1.
    /// </summary>
    protected virtual void PushState()
    {
      this.stateStack.Push((ContentStreamRenderer.GraphicsState) this.graphicsState.Clone());
      this.graphicsState.StackDepth = this.stateStack.Count;
    }

    /// <summary>
    /// Reads the current OpCount before popping, so clips added since the save can be undone
    /// through OnStateRestored. A restore with an empty stack does nothing.
    /// </summary>
    protected virtual void PopState()
    {
      int opCount = this.graphicsState.OpCount;
      if (this.stateStack.Count <= 0)
        return;
      ContentStreamRenderer.SoftMaskHandle previousMask = this.graphicsState.Mask;
      PdfBlendMode previousBlendMode = this.graphicsState.BlendMode;
      this.graphicsState = this.stateStack.Pop();
      ContentStreamRenderer.SoftMaskHandle mask = this.graphicsState.Mask;
      PdfBlendMode blendMode = this.graphicsState.BlendMode;
      // Mask changes are reported in two steps: null for the outgoing handle, then the restored
      // handle if there is one.
      if (mask != previousMask)
      {
        if (previousMask != null)
        {
          this.OnSoftMaskChanged((ContentStreamRenderer.SoftMaskHandle) null);
          if (!this.IsSoftMaskInUse(previousMask))
            previousMask.Dispose();
        }
        if (mask != null)
          this.OnSoftMaskChanged(mask);
      }
      if (previousBlendMode != blendMode)
        this.OnBlendModeChanged(blendMode);
      // Calls the hook once for each clip between the saved and current counts; for example, a
      // saved OpCount of 1 and a current count of 3 give two calls.
      for (int index = this.graphicsState.OpCount; index < opCount; ++index)
        this.OnStateRestored();
    }

    /// <summary>
    /// Multiply(translate, line matrix) applies the offset in text space before the line matrix, so
    /// it is scaled by that matrix. With a line matrix scaled by 2, tx = 3 moves 6 units. Both text
    /// matrices end up equal, starting a new line.
    /// </summary>
    protected virtual void TranslateText(float tx, float ty)
    {
      Matrix3x2 matrix3x2 = Matrix3x2.Identity;
      matrix3x2.M31 = tx;
      matrix3x2.M32 = ty;
      this.graphicsState.TextMatrix = Matrix3x2.Multiply(matrix3x2, this.graphicsState.TextLineMatrix);
      this.graphicsState.TextLineMatrix = this.graphicsState.TextMatrix;
    }

    /// <summary>
    /// Stores −ty in WordSpacing, which NextLine and the show-on-next-line operators later negate;
    /// for example, an offset of (0, −14) stores 14, and each following next-line moves by (0,
    /// −14).
    /// </summary>
    protected virtual void MoveTextLeading(float tx, float ty)
    {
      this.graphicsState.WordSpacing = -ty;
      this.TranslateText(tx, ty);
    }

    protected virtual void SetWordSpacing2(float t) => this.graphicsState.TextSkew = t;

    protected virtual void SetCharSpacing2(float s) => this.graphicsState.TextSpread = s;

    protected override void SaveState() => this.PushState();

    protected override void RestoreState() => this.PopState();

    /// <summary>
    /// Updates both matrices the same way: CurrentMatrix holds only operators applied since
    /// Initialize (it starts at identity), while Transform also includes originMatrix. With an
    /// origin that scales by 2 and a translation of 10, the point (0, 0) ends at (20, 0) under
    /// Transform and at (10, 0) under CurrentMatrix.
    /// </summary>
    protected override void ConcatenateMatrix(Matrix3x2 m)
    {
      this.graphicsState.CurrentMatrix = Matrix3x2.Multiply(m, this.graphicsState.CurrentMatrix);
      this.graphicsState.Transform = Matrix3x2.Multiply(m, this.graphicsState.Transform);
    }

    protected override void SetLineWidth(float wd) => this.graphicsState.LineWidth = wd;

    protected override void SetLineCap(int cap) => this.graphicsState.LineCap = (LineCapStyle) cap;

    protected override void SetLineJoin(int join) => this.graphicsState.LineJoin = (LineJoinStyle) join;

    protected override void SetMiterLimit(float miter) => this.graphicsState.MiterLimit = miter;

    protected override void SetDashPattern(float phase, float[] pattern)
    {
      this.graphicsState.DashArray = pattern;
      this.graphicsState.DashPhase = phase;
    }

    protected override void SetRenderingIntent(RenderingIntent ri) => this.graphicsState.RenderingIntent = ri;

    protected override void SetFlatness(float flatness) => this.graphicsState.TextRise = flatness;

    /// <summary>
    /// A missing graphics state resource is logged as a warning and leaves the state unchanged.
    /// </summary>
    protected override void SetGraphicsState(PdfName gsName)
    {
      ExtGStateWrapper extGState = this.resources.p(gsName);
      if (extGState != null)
        this.ApplyExtGState(gsName, extGState);
      else
        EldeRaDocument.ParserLog?.AddItem((LogEntry) new LogEntryContentStreamProcessor(LogEntrySeverity.Warning, string.Format("Graphics State Params resource [{0}] not found.", (object) gsName)));
    }

    protected override void MoveTo(float x, float y) => this.pathState.MoveTo(x, y);

    protected override void LineTo(float x, float y) => this.pathState.LineTo(x, y);

    protected override void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3) => this.pathState.CurveTo(x1, y1, x2, y2, x3, y3);

    protected override void CurveToV(float x2, float y2, float x3, float y3) => this.pathState.CurveToFromCurrent(x2, y2, x3, y3);

    protected override void CurveToY(float x1, float y1, float x3, float y3) => this.pathState.CurveToY(x1, y1, x3, y3);

    protected override void ClosePath() => this.pathState.ClosePath();

    protected override void AppendRectangle(float x, float y, float width, float height) => this.pathState.AddRectangle(x, y, width, height);

    /// <summary>
    /// Each painting operator reports the path first and then empties it, so the next construction
    /// operator starts a new path.
    /// </summary>
    protected override void Stroke()
    {
      this.OnPathPainted(true, new FillRule?());
      this.pathState.Clear();
    }

    protected override void CloseAndStroke()
    {
      this.pathState.ClosePath();
      this.OnPathPainted(true, new FillRule?());
      this.pathState.Clear();
    }

    /// <summary>
    /// Fill and FillEvenOdd differ only in the FillRule passed to the hook.
    /// </summary>
    protected override void Fill()
    {
      this.OnPathPainted(false, new FillRule?(FillRule.b));
      this.pathState.Clear();
    }

    protected override void FillEvenOdd()
    {
      this.OnPathPainted(false, new FillRule?(FillRule.a));
      this.pathState.Clear();
    }

    protected override void FillAndStroke()
    {
      this.OnPathPainted(true, new FillRule?(FillRule.b));
      this.pathState.Clear();
    }

    protected override void FillEvenOddAndStroke()
    {
      this.OnPathPainted(true, new FillRule?(FillRule.a));
      this.pathState.Clear();
    }

    protected override void CloseFillAndStroke()
    {
      this.pathState.ClosePath();
      this.OnPathPainted(true, new FillRule?(FillRule.b));
      this.pathState.Clear();
    }

    protected override void CloseFillAndStrokeEvenOdd()
    {
      this.pathState.ClosePath();
      this.OnPathPainted(true, new FillRule?(FillRule.a));
      this.pathState.Clear();
    }

    protected override void EndPath() => this.pathState.Clear();

    /// <summary>
    /// Does nothing for an empty path. The path is not cleared here; the painting operator or
    /// EndPath that follows clears it. OpCount counts the clip so PopState can make a matching
    /// OnStateRestored call.
    /// </summary>
    protected override void Clip()
    {
      if (this.pathState == null || this.pathState.Figures.Count <= 0)
        return;
      this.OnPathPaint(this.pathState, FillRule.b);
      ++this.graphicsState.OpCount;
    }

    protected override void ClipEvenOdd()
    {
      if (this.pathState == null || this.pathState.Figures.Count <= 0)
        return;
      this.OnPathPaint(this.pathState, FillRule.a);
      ++this.graphicsState.OpCount;
    }

    /// <summary>
    /// Both text matrices start at identity for each text object.
    /// </summary>
    protected override void BeginText()
    {
      this.graphicsState.TextMatrix = Matrix3x2.Identity;
      this.graphicsState.TextLineMatrix = Matrix3x2.Identity;
    }

    protected override void EndText()
    {
    }

    protected override void SetCharSpacing(float scale) => this.SetCharSpacing2(scale);

    protected override void SetWordSpacing(float wordSpacing) => this.SetWordSpacing2(wordSpacing);

    protected override void SetHorizontalScaling(float scaleX) => this.graphicsState.HorizontalScale = scaleX;

    protected override void SetTextLeading(float textLeading) => this.graphicsState.WordSpacing = textLeading;

    /// <summary>
    /// An empty name skips the lookup; a font that cannot be found is logged, but the size is still
    /// applied through SetFontState.
    /// </summary>
    protected override void SetFont(PdfName fontName, float size)
    {
      Font font = (Font) null;
      if (!PdfName.IsNullOrEmpty(fontName))
        font = this.FindFont(fontName);
      if (font == null)
        EldeRaDocument.ParserLog?.AddItem((LogEntry) new LogEntryContentStreamProcessor(LogEntrySeverity.Warning, string.Format("Font resource [{0}] not found.", (object) fontName)));
      this.SetFontState(fontName, font, size);
    }

    protected override void SetTextRenderingMode(int mode) => this.graphicsState.TextRenderingMode = (TextRenderingMode) mode;

    protected override void SetTextRise(float rise) => this.graphicsState.BaselineOffset = rise;

    protected override void MoveTextPosition(float tx, float ty) => this.TranslateText(tx, ty);

    protected override void MoveTextPositionAndSetLeading(float tx, float ty) => this.MoveTextLeading(tx, ty);

    protected override void SetTextMatrix(Matrix3x2 matrix)
    {
      this.graphicsState.TextMatrix = matrix;
      this.graphicsState.TextLineMatrix = matrix;
    }

    /// <summary>
    /// Moves down by the stored leading, as MoveTextLeading set it.
    /// </summary>
    protected override void NextLine() => this.TranslateText(0.0f, -this.graphicsState.WordSpacing);

    /// <summary>
    /// Wraps the single string in an array so every text operator ends in OnTextArray.
    /// </summary>
    protected override void ShowText(PdfString str) => this.OnTextArray(new PdfArray((IPdfObject) str));

    protected override void ShowTextOnNextLine(PdfString str)
    {
      this.TranslateText(0.0f, -this.graphicsState.WordSpacing);
      this.OnTextArray(new PdfArray((IPdfObject) str));
    }

    /// <summary>
    /// Sets both spacings, moves to the next line, then shows the string, the same order as
    /// set-spacing followed by a next-line show.
    /// </summary>
    protected override void ShowTextWithSpacing(float wordSpacing, float charSpacing, PdfString str)
    {
      this.SetWordSpacing2(wordSpacing);
      this.SetCharSpacing2(charSpacing);
      this.TranslateText(0.0f, -this.graphicsState.WordSpacing);
      this.OnTextArray(new PdfArray((IPdfObject) str));
    }

    protected override void ShowTextArray(PdfArray array) => this.OnTextArray(array);

    protected override void SetStrokeColorSpace(PdfName name) => this.ResolveColorSpace(name, ref this.graphicsState.StrokeColor);

    protected override void SetFillColorSpace(PdfName name) => this.ResolveColorSpace(name, ref this.graphicsState.FillColor);

    /// <summary>
    /// Returns true whether or not the operands parsed.
    /// </summary>
    protected override bool SetStrokeColor()
    {
      this.ApplyStrokeColor(ref this.graphicsState.StrokeColor);
      return true;
    }

    protected override bool SetFillColor()
    {
      this.ApplyStrokeColor(ref this.graphicsState.FillColor);
      return true;
    }

    protected override bool SetStrokeColorN()
    {
      this.ApplyFillColor(ref this.graphicsState.StrokeColor);
      return true;
    }

    protected override bool SetFillColorN()
    {
      this.ApplyFillColor(ref this.graphicsState.FillColor);
      return true;
    }

    protected override bool SetStrokeGray()
    {
      this.ApplyDeviceGrayColor(ref this.graphicsState.StrokeColor);
      return true;
    }

    protected override bool SetFillGray()
    {
      this.ApplyDeviceGrayColor(ref this.graphicsState.FillColor);
      return true;
    }

    protected override bool SetStrokeRgb()
    {
      this.ApplyDeviceRgbColor(ref this.graphicsState.StrokeColor);
      return true;
    }

    protected override bool SetFillRgb()
    {
      this.ApplyDeviceRgbColor(ref this.graphicsState.FillColor);
      return true;
    }

    protected override bool SetStrokeCmyk()
    {
      this.ApplyDeviceCmykColor(ref this.graphicsState.StrokeColor);
      return true;
    }

    protected override bool SetFillCmyk()
    {
      this.ApplyDeviceCmykColor(ref this.graphicsState.FillColor);
      return true;
    }

    protected override void SetGlyphWidth(float wx, float wy)
    {
    }

    protected override void SetGlyphWidthAndBoundingBox(float wx, float wy, float llx, float lly, float urx, float ury)
    {
    }

    /// <summary>
    /// A missing shading resource is logged and nothing is drawn.
    /// </summary>
    protected override void PaintShading(PdfName patternName)
    {
      PatternResource shading = this.resources.r(patternName);
      if (shading != null)
        this.OnShading(patternName, shading);
      else
        EldeRaDocument.ParserLog?.AddItem((LogEntry) new LogEntryContentStreamProcessor(LogEntrySeverity.Warning, string.Format("Shading resource [{0}] not found.", (object) patternName)));
    }

    /// <summary>
    /// An image goes to OnImage, a form to DrawForm, and any other wrapper kind is ignored without
    /// a log entry.
    /// </summary>
    protected override void DrawXObject(PdfName name)
    {
      PdfWrapperBase wrapperBase = this.resources.t(name);
      if (wrapperBase == null)
      {
        EldeRaDocument.ParserLog?.AddItem((LogEntry) new LogEntryContentStreamProcessor(LogEntrySeverity.Warning, string.Format("XObject resource [{0}] not found.", (object) name)));
      }
      else
      {
        if (!(wrapperBase is PdfImageBase image))
        {
          if (!(wrapperBase is FormXObject key))
            return;
          // Add returns false while the same form is already being drawn further up, so a form
          // that contains itself is skipped.
          if (this.activeForms.Add(key))
          {
            this.DrawForm(name, key);
            this.activeForms.Remove(key);
          }
        }
        else
          this.OnImage(name, image);
      }
    }

    protected override void MarkPoint(PdfName name)
    {
    }

    protected override void MarkPointWithProperties(PdfName tag, IPdfDict pl, PdfName propertyName)
    {
    }

    protected override void BeginCompatibility()
    {
    }

    protected override void EndCompatibility()
    {
    }

    /// <summary>
    /// Inline images have no resource name, so null is passed as the name.
    /// </summary>
    protected override void DrawInlineImage(PdfInlineImage image) => this.OnImage((PdfName) null, (PdfImageBase) image);

    public Matrix3x2 GetGlyphTransform() => this.graphicsState.BuildMatrix();

    /// <summary>
    /// Builds a scale from font size and horizontal scale (a percentage) plus a baseline offset,
    /// then applies the text matrix. With size 12, scale 50 and offset 2, M11 = 12·50/100 = 6, M22
    /// = 12 and M32 = 2.
    /// </summary>
    public Matrix3x2 GetGlyphMatrix()
    {
      Matrix3x2 identity = Matrix3x2.Identity;
      identity.M11 = this.graphicsState.FontSize * this.graphicsState.HorizontalScale / 100f;
      identity.M22 = this.graphicsState.FontSize;
      identity.M32 = this.graphicsState.BaselineOffset;
      identity = Matrix3x2.Multiply(identity, this.graphicsState.TextMatrix);
      return identity;
    }

    /// <summary>
    /// Resets the state before the transform fields are set, because Reset puts CurrentMatrix back
    /// to identity. Runs the whole content stream once.
    /// </summary>
    public virtual void Initialize()
    {
      this.graphicsState.Reset();
      this.graphicsState.Transform = this.originMatrix;
      this.savedMatrix = this.originMatrix;
      this.startMatrix = this.originMatrix;
      this.graphicsState.CurrentMatrix = Matrix3x2.Identity;
      try
      {
        base.ProcessContentStream();
      }
      finally
      {
        // Disposes the masks of the current state and of every state left on the stack by
        // unbalanced saves, whether processing ended normally or threw.
        ContentStreamRenderer.SoftMaskHandle mask = this.graphicsState.Mask;
        if (mask != null)
          mask.Dispose();
        foreach (ContentStreamRenderer.GraphicsState state in this.stateStack)
        {
          ContentStreamRenderer.SoftMaskHandle stateMask = state.Mask;
          if (stateMask != null)
            stateMask.Dispose();
        }
      }
    }

    /// <summary>
    /// Searches the current resources, then the saved outer sets from innermost to outermost;
    /// returns null when no set has the name.
    /// </summary>
    public Font FindFont(PdfName fontName)
    {
      Font font = (Font) null;
      if (this.resources != null)
        font = this.resources.q(fontName);
      if (font == null)
      {
        for (int index = this.resourceStack.Count - 1; index >= 0 && font == null; --index)
          font = this.resourceStack[index].q(fontName);
      }
      return font;
    }

    /// <summary>
    /// Uses the same innermost-first search as FindFont.
    /// </summary>
    public ColorSpaceResource FindPatternResource(PdfName xobjectName)
    {
      ColorSpaceResource xobjectCache = (ColorSpaceResource) null;
      if (this.resources != null)
        xobjectCache = this.resources.s(xobjectName);
      if (xobjectCache == null)
      {
        for (int index = this.resourceStack.Count - 1; index >= 0 && xobjectCache == null; --index)
          xobjectCache = this.resourceStack[index].s(xobjectName);
      }
      return xobjectCache;
    }

    /// <summary>
    /// Dash lengths and phase are divided by the line width, floored at 1, because the pen measures
    /// dashes in widths. With width 2, pattern [6, 3] and phase 1, the pen gets [3, 1.5] and offset
    /// 0.5; with width 0.5 the divisor stays 1. A null or empty dash array gives a solid pen, and w
    /// rather than LineWidth sets the pen width.
    /// </summary>
    public GrapeCity.Documents.Drawing.Pen CreatePen(System.Drawing.Color c, float w)
    {
      GrapeCity.Documents.Drawing.Pen pen = new GrapeCity.Documents.Drawing.Pen(c);
      pen.LineCap = GrapeCity.Documents.OpenType.GraphicsState.LineCapMap[this.graphicsState.LineCap];
      pen.LineJoin = GrapeCity.Documents.OpenType.GraphicsState.LineJoinMap[this.graphicsState.LineJoin];
      pen.MiterLimit = this.graphicsState.MiterLimit;
      if (this.graphicsState.DashArray != null && this.graphicsState.DashArray.Length != 0)
      {
        float[] numArray = new float[this.graphicsState.DashArray.Length];
        float lineWidth = Math.Max(1f, this.graphicsState.LineWidth);
        pen.DashOffset = this.graphicsState.DashPhase / lineWidth;
        for (int index = 0; index < numArray.Length; ++index)
          numArray[index] = this.graphicsState.DashArray[index] / lineWidth;
        pen.DashPattern = numArray;
      }
      else
        pen.DashStyle = DashStyle.Solid;
      pen.Width = w;
      return pen;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public float ComputeHorizontalOffset(float w0, int charCode, int wordBreak) => this.graphicsState.ComputeGray(w0, charCode, wordBreak);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void ApplyHorizontalOffset(float w0, int charCode, int wordBreak) => this.ApplyHorizontalShift(this.ComputeHorizontalOffset(w0, charCode, wordBreak));

    /// <summary>
    /// Multiplies the translation before the text matrix, so tx is in text-space units and is
    /// scaled by the matrix; TextLineMatrix is left unchanged.
    /// </summary>
    public virtual void ApplyHorizontalShift(float tx)
    {
      Matrix3x2 matrix3x2 = Matrix3x2.Identity;
      matrix3x2.M31 = tx;
      this.graphicsState.TextMatrix = Matrix3x2.Multiply(matrix3x2, this.graphicsState.TextMatrix);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public float ComputeVerticalOffset(float w0, int charCode, int wordBreak) => this.graphicsState.ComputeLinear(w0, charCode, wordBreak);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void ApplyVerticalOffset(float w0, int charCode, int wordBreak) => this.ApplyVerticalShift(this.ComputeVerticalOffset(w0, charCode, wordBreak));

    /// <summary>
    /// Same as ApplyHorizontalShift, along the text-space y axis.
    /// </summary>
    public virtual void ApplyVerticalShift(float ty)
    {
      Matrix3x2 matrix3x2 = Matrix3x2.Identity;
      matrix3x2.M32 = ty;
      this.graphicsState.TextMatrix = Matrix3x2.Multiply(matrix3x2, this.graphicsState.TextMatrix);
    }

    /// <summary>
    /// Converts a thousandths-of-text-space adjustment to text space with the sign reversed: −250
    /// at size 10 gives 2.5.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public float ToTextHorizontalOffset(float number) => -number * this.graphicsState.FontSize / 1000f;

    /// <summary>
    /// Same conversion as ToTextHorizontalOffset, also scaled by the horizontal-scale percentage:
    /// −250 at size 10 and scale 50 gives 1.25.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public float ToTextSpaceOffset(float number) => -number * this.graphicsState.FontSize / 1000f * this.graphicsState.HorizontalScale / 100f;

    /// <summary>
    /// Sums the numeric entries before the first non-empty string and applies the total once.
    /// drawGlyphIndex ends at that string, or at Count when there is none. Non-numeric entries and
    /// empty strings are stepped over without adding anything. For [−120, 30, (abc)] at size 12 and
    /// scale 100, the sum is −90, the index is 2 and the shift is 1.08.
    /// </summary>
    public void AdjustHorizontalTj(PdfArray array, out int drawGlyphIndex)
    {
      drawGlyphIndex = 0;
      float number = 0.0f;
      while (drawGlyphIndex < array.Count)
      {
        if (array[drawGlyphIndex] is PdfString pdfString && pdfString.Count > 0)
          break;
        if (IPdfArrayExt.TryGetFloat((IPdfArray) array, drawGlyphIndex, out float element, true))
          number += element;
        ++drawGlyphIndex;
      }
      if (drawGlyphIndex <= 0)
        return;
      float number1 = this.ToTextSpaceOffset(number);
      this.ApplyHorizontalShift(number1);
    }

    /// <summary>
    /// Vertical counterpart of AdjustHorizontalTj; the sum ignores horizontal scale and moves along
    /// y. For [−500, (x)] at size 10 the shift is 5.
    /// </summary>
    public void AdjustVerticalTj(PdfArray array, out int drawGlyphIndex)
    {
      drawGlyphIndex = 0;
      float number = 0.0f;
      while (drawGlyphIndex < array.Count)
      {
        if (array[drawGlyphIndex] is PdfString pdfString && pdfString.Count > 0)
          break;
        if (IPdfArrayExt.TryGetFloat((IPdfArray) array, drawGlyphIndex, out float element, true))
          number += element;
        ++drawGlyphIndex;
      }
      if (drawGlyphIndex <= 0)
        return;
      float number1 = this.ToTextHorizontalOffset(number);
      this.ApplyVerticalShift(number1);
    }

    /// <summary>
    /// The state type pushed on and popped from stateStack. It adds to the base state a second
    /// matrix, a clip counter and the soft-mask handle, all reset by Reset.
    /// </summary>
    public class GraphicsState : GrapeCity.Documents.OpenType.GraphicsState
    {
      /// <summary>
      /// Same transforms as Transform but without originMatrix, since Initialize starts it at
      /// identity.
      /// </summary>
      public Matrix3x2 CurrentMatrix;
      /// <summary>
      /// Number of clips applied while this state was current; a saved copy keeps its count, and
      /// PopState compares the two.
      /// </summary>
      public int OpCount;

      /// <summary>How many states are saved (q without Q) while this one is current.</summary>
      public int StackDepth;

      // The names some callers use for the state's members.
      public Matrix3x2 Matrix => this.Transform;
      public Matrix3x2 an => this.Transform;
      public Matrix3x2 ewt => this.CurrentMatrix;
      public PdfBlendMode au => this.BlendMode;
      public SoftMaskBase bk => this.SoftMask;
      public GrapeCity.Documents.Pdf.Text.Font bl => this.Font;
      public float bn => this.FontSize;
      public float bo => this.TextSpread;
      public float bp => this.TextSkew;
      public float bq => this.HorizontalScale;
      public TextRenderingMode bs => this.TextRenderingMode;
      /// <summary>
      /// A handle here may also be held by saved copies; IsSoftMaskInUse decides whether it can be
      /// disposed.
      /// </summary>
      public ContentStreamRenderer.SoftMaskHandle Mask;

      /// <summary>
      /// Only the two resource-reference color kinds can give true, and only when the referenced
      /// resource exists and its a member equals 255; every other stroke color gives false.
      /// </summary>
      public bool IsStrokeOpaque()
      {
        if (this.StrokeColor is ShadingColorSpace.ShadingResourceRef shading)
        {
          ColorSpaceResource resource = shading.q;
          return resource != null && resource.a == (int) byte.MaxValue;
        }
        if (!(this.StrokeColor is ColorSpaceHolder.PatternResourceRef pattern))
          return false;
        ColorSpaceResource resource1 = pattern.q;
        return resource1 != null && resource1.a == (int) byte.MaxValue;
      }

      public bool IsFillOpaque()
      {
        if (this.FillColor is ShadingColorSpace.ShadingResourceRef shading)
        {
          ColorSpaceResource resource = shading.q;
          return resource != null && resource.a == (int) byte.MaxValue;
        }
        if (!(this.FillColor is ColorSpaceHolder.PatternResourceRef pattern))
          return false;
        ColorSpaceResource resource1 = pattern.q;
        return resource1 != null && resource1.a == (int) byte.MaxValue;
      }

      /// <summary>
      /// Disposes the mask without checking saved states, then clears the field so the handle is
      /// not disposed a second time.
      /// </summary>
      public override void Reset()
      {
        base.Reset();
        this.CurrentMatrix = Matrix3x2.Identity;
        this.OpCount = 0;
        if (this.Mask == null)
          return;
        this.Mask.Dispose();
        this.Mask = (ContentStreamRenderer.SoftMaskHandle) null;
      }

      public override void CopyFrom(GrapeCity.Documents.OpenType.GraphicsState source)
      {
        base.CopyFrom(source);
      }
    }

    /// <summary>
    /// Holds a path as figures of segments, together with the last point reached, which the curve
    /// operator that starts at the current point uses.
    /// </summary>
    internal class PathState
    {
      public List<ContentStreamRenderer.PathFigure> Figures = new List<ContentStreamRenderer.PathFigure>();
      private float currentX;
      private float currentY;

      public bool IsEmpty() => this.Figures.Count <= 0;

      /// <summary>
      /// An empty path gives RectangleF.Empty. The figures are replayed into a PathBuilder with
      /// alternate filling, and the bounds are measured after ctm is applied.
      /// </summary>
      public RectangleF GetBounds(Matrix3x2 ctm)
      {
        if (this.Figures.Count <= 0)
          return RectangleF.Empty;
        PathBuilder pathBuilder = new PathBuilder(this.Figures.Count, false);
        foreach (ContentStreamRenderer.PathFigure figure in this.Figures)
        {
          pathBuilder.BeginFigure(figure.StartX, figure.StartY);
          foreach (ContentStreamRenderer.PathSegment segment in figure.Segments)
            segment.Append(pathBuilder);
          pathBuilder.EndFigure(figure.IsClosed);
        }
        GraphicsPath path = pathBuilder.ToPath(FillMode.Alternate);
        return path.GetBounds(ctm);
      }

      /// <summary>
      /// Deep copy: each figure and segment is cloned, so changes to the copy do not touch this
      /// path.
      /// </summary>
      public ContentStreamRenderer.PathState Clone()
      {
        ContentStreamRenderer.PathState pathState = new ContentStreamRenderer.PathState()
        {
          currentX = this.currentX,
          currentY = this.currentY
        };
        foreach (ContentStreamRenderer.PathFigure figure in this.Figures)
          pathState.Figures.Add(figure.Clone());
        return pathState;
      }

      public void Clear() => this.Figures.Clear();

      /// <summary>
      /// An open figure with no segments is reused instead of leaving an empty figure behind; two
      /// moves to (0, 0) and then (5, 5), followed by a line, give one figure starting at (5, 5).
      /// </summary>
      public void MoveTo(float x, float y)
      {
        this.currentX = x;
        this.currentY = y;
        ContentStreamRenderer.PathFigure figure = this.CurrentFigure;
        if (figure != null && figure.Segments.Count <= 0)
        {
          figure.StartX = x;
          figure.StartY = y;
        }
        else
          this.Figures.Add(new ContentStreamRenderer.PathFigure()
          {
            StartX = x,
            StartY = y
          });
      }

      /// <summary>
      /// Dropped when there is no open figure, which includes the time after a close until the next
      /// move.
      /// </summary>
      public void LineTo(float x, float y)
      {
        ContentStreamRenderer.PathFigure figure = this.CurrentFigure;
        if (figure == null)
          return;
        figure.Segments.Add((ContentStreamRenderer.PathSegment) new ContentStreamRenderer.LineSegment()
        {
          X = x,
          Y = y
        });
        this.currentX = x;
        this.currentY = y;
      }

      public void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3)
      {
        ContentStreamRenderer.PathFigure figure = this.CurrentFigure;
        if (figure == null)
          return;
        figure.Segments.Add((ContentStreamRenderer.PathSegment) new ContentStreamRenderer.CurveSegment()
        {
          Control1X = x1,
          Control1Y = y1,
          Control2X = x2,
          Control2Y = y2,
          EndX = x3,
          EndY = y3
        });
        this.currentX = x3;
        this.currentY = y3;
      }

      /// <summary>
      /// Uses the current point as the first control point.
      /// </summary>
      public void CurveToFromCurrent(float x2, float y2, float x3, float y3) => this.CurveTo(this.currentX, this.currentY, x2, y2, x3, y3);

      /// <summary>
      /// Uses the end point as the second control point.
      /// </summary>
      public void CurveToY(float x1, float y1, float x2, float y2) => this.CurveTo(x1, y1, x2, y2, x2, y2);

      public void ClosePath()
      {
        ContentStreamRenderer.PathFigure figure = this.CurrentFigure;
        if (figure == null)
          return;
        // Marks the figure closed, so CurrentFigure becomes null and later lines or curves are
        // dropped until the next move.
        figure.IsClosed = true;
      }

      /// <summary>
      /// Adds one closed figure through four corners: x = 10, y = 20, width 30, height 40 give (10,
      /// 20), (40, 20), (40, 60) and (10, 60). The current point ends at (x, y + height).
      /// </summary>
      public void AddRectangle(float x, float y, float width, float height)
      {
        this.MoveTo(x, y);
        this.LineTo(x + width, y);
        this.LineTo(x + width, y + height);
        this.LineTo(x, y + height);
        this.ClosePath();
      }

      /// <summary>
      /// The last figure if it is still open; null when there are no figures or the last one is
      /// closed.
      /// </summary>
      public ContentStreamRenderer.PathFigure CurrentFigure => this.Figures.Count <= 0 || this.Figures[this.Figures.Count - 1].IsClosed ? (ContentStreamRenderer.PathFigure) null : this.Figures[this.Figures.Count - 1];
    }

    /// <summary>
    /// A start point, its segments in order, and whether the figure closes back to the start.
    /// </summary>
    internal class PathFigure
    {
      public List<ContentStreamRenderer.PathSegment> Segments = new List<ContentStreamRenderer.PathSegment>();
      public float StartX;
      public float StartY;
      public bool IsClosed;

      public ContentStreamRenderer.PathFigure Clone()
      {
        ContentStreamRenderer.PathFigure figure = new ContentStreamRenderer.PathFigure()
        {
          StartX = this.StartX,
          StartY = this.StartY,
          IsClosed = this.IsClosed
        };
        foreach (ContentStreamRenderer.PathSegment segment in this.Segments)
          figure.Segments.Add(segment.Clone());
        return figure;
      }
    }

    internal abstract class PathSegment
    {
      public abstract void Append(PathBuilder builder);

      /// <summary>
      /// A shallow copy is enough because the segment types shown hold only float fields.
      /// </summary>
      public virtual ContentStreamRenderer.PathSegment Clone() => (ContentStreamRenderer.PathSegment) this.MemberwiseClone();
    }

    internal class LineSegment : ContentStreamRenderer.PathSegment
    {
      public float X;
      public float Y;

      public override void Append(PathBuilder builder) => builder.AddLine(this.X, this.Y);

      /// <summary>
      /// Formats as "X; Y".
      /// </summary>
      public override string ToString() => string.Format("{0}; {1}", new object[2]
      {
         (object) this.X,
         (object) this.Y
      });
    }

    internal class CurveSegment : ContentStreamRenderer.PathSegment
    {
      public float Control1X;
      public float Control1Y;
      public float Control2X;
      public float Control2Y;
      public float EndX;
      public float EndY;

      /// <summary>
      /// Adds a cubic Bézier from the builder's current point through both control points to the
      /// end point.
      /// </summary>
      public override void Append(PathBuilder builder) => builder.AddCubicBezier(new PointF(this.Control1X, this.Control1Y), new PointF(this.Control2X, this.Control2Y), new PointF(this.EndX, this.EndY));
    }

    /// <summary>
    /// Owns an optional disposable resource for a soft mask; the state copies that share it decide
    /// when Dispose is called.
    /// </summary>
    public class SoftMaskHandle : IDisposable
    {
      public Rectangle Bounds;
      public object Resource;

      ~SoftMaskHandle() => this.Release(false);

      /// <summary>
      /// The finalizer passes false, so it never touches Resource; only Dispose releases it.
      /// Clearing the field makes a second Dispose do nothing.
      /// </summary>
      protected void Release(bool disposing)
      {
        if (!disposing)
          return;
        (this.Resource as IDisposable)?.Dispose();
        this.Resource = (object) null;
      }

      /// <summary>
      /// Suppresses finalization after releasing, since the finalizer has nothing left to do.
      /// </summary>
      public void Dispose()
      {
        this.Release(true);
        GC.SuppressFinalize((object) this);
      }
    }
  }
}
