/*
 * Builds, searches, walks and serializes a tree of content-stream operators. BuildOperators runs
 * an OperatorRecorder, a ContentStreamRenderer subclass, over a parsed stream. Each override lets
 * the base renderer do its work and appends a matching operator object, so the list follows the
 * stream's order. Operators drawn inside a form XObject are nested in that DoFormXObject's own
 * Operators list, which is why GetOperator, Flat, Enumerate and WriteToContentStream all descend
 * into it. A PdfOperatorPosition's Index is the path of list indices from the top list down to one
 * operator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Operators
{
  // BT, ET, BDC, BMC, DP, EMC, MP, BX, EX, BI, ID, EI
  public class OperatorList : List<OperatorBase>
  {
    /// <summary>
    /// Turns renderer callbacks into operator objects. Four lists act as stacks of open context.
    /// _bt gathers path-construction operators until a painting or clipping operator takes them.
    /// The marked-content, compatibility and form XObject stacks decide which nested lists also
    /// receive each operator.
    /// </summary>
    private class OperatorRecorder : ContentStreamRenderer
    {
      public readonly OperatorList Output;

      /// <summary>
      /// Set once a recorded operator holds a reference to the current graphicsState. The next
      /// state change then clones it first, so later changes go to a fresh copy instead of the
      /// object already handed out.
      /// </summary>
      bool _isDirty;

      /// <summary>
      /// Path-construction operators since the last painting, clipping or end-path operator. The
      /// list is handed to that operator and replaced, not cleared, so the operator keeps its own
      /// list.
      /// </summary>
      private List<OperatorBase> _bt = new List<OperatorBase>();
      private List<BeginMarkedContent> _beginMarkedContents = new List<BeginMarkedContent>();
      private List<BeginCompatibilitySection> _beginCompatibilitySections = new List<BeginCompatibilitySection>();
      private List<DoFormXObject> _formXObjects = new List<DoFormXObject>();
      /// <summary>
      /// When true, text layout receives a clone of operatorPosition; otherwise it receives
      /// PdfOperatorPosition.Empty.
      /// </summary>
      bool _includeTextPosition;

      public OperatorRecorder(ContentStreamParser parser, Matrix3x2 stateMatrix,
        PageResources resources,
        OperatorList operators,
        ErrorMode errorMode,
        ViewState viewState,
        bool includeTextPosition)
        : base(parser, stateMatrix, resources, errorMode, viewState)
      {
        Output = operators;
        _includeTextPosition = includeTextPosition;
      }

      /// <summary>
      /// If a form XObject is open, the operator goes to the innermost open form's list instead of
      /// Output. It is also added to the innermost open marked-content sequence and compatibility
      /// section, so one operator can appear in up to three lists.
      /// </summary>
      void AddOperator(OperatorBase op)
      {
        if (_formXObjects.Count > 0)
        {
          _formXObjects[_formXObjects.Count - 1].Operators.Add(op);
        }
        else
        {
          Output.Add(op);
        }
        if (_beginMarkedContents.Count > 0)
        {
          _beginMarkedContents[_beginMarkedContents.Count - 1].Operators.Add(op);
        }
        if (_beginCompatibilitySections.Count > 0)
        {
          _beginCompatibilitySections[_beginCompatibilitySections.Count - 1].Operators.Add(op);
        }
      }

      /// <summary>
      /// Called before the base renderer changes text, line, color or matrix state. An operator
      /// that kept the old graphicsState reference therefore still sees the values it was recorded
      /// with.
      /// </summary>
      void UpdateDirtyState()
      {
        if (_isDirty)
        {
          graphicsState = (GraphicsState)graphicsState.Clone();
          _isDirty = false;
        }
      }

      // General Graphics State

      protected override void SaveState()
      {
        base.SaveState();
        AddOperator(SaveGraphicsState.Instance);
      }

      protected override void RestoreState()
      {
        base.RestoreState();
        AddOperator(RestoreGraphicsState.Instance);
      }

      protected override void ConcatenateMatrix(Matrix3x2 stateMatrix)
      {
        UpdateDirtyState();
        base.ConcatenateMatrix(stateMatrix);
        // The recorded operator holds the cm operand as given, not the combined matrix that the
        // base renderer keeps.
        AddOperator(new ModifyTransformationMatrix(stateMatrix));
      }

      protected override void SetLineWidth(float width)
      {
        UpdateDirtyState();
        base.SetLineWidth(width);
        AddOperator(new SetLineWidth(width));
      }

      protected override void SetLineCap(int lineCap)
      {
        UpdateDirtyState();
        base.SetLineCap(lineCap);
        AddOperator(new SetLineCapStyle(lineCap));
      }

      protected override void SetLineJoin(int lineJoin)
      {
        UpdateDirtyState();
        base.SetLineJoin(lineJoin);
        AddOperator(new SetLineJoinStyle(lineJoin));
      }

      protected override void SetMiterLimit(float mitterLimit)
      {
        UpdateDirtyState();
        base.SetMiterLimit(mitterLimit);
        AddOperator(new SetMiterLimit(mitterLimit));
      }

      protected override void SetDashPattern(float v, float[] array)
      {
        UpdateDirtyState();
        base.SetDashPattern(v, array);
        AddOperator(new SetLineDashPattern(v, array));
      }

      protected override void SetRenderingIntent(RenderingIntent ri)
      {
        UpdateDirtyState();
        base.SetRenderingIntent(ri);
        AddOperator(new SetRenderingIntent(ri));
      }

      protected override void SetFlatness(float tolerance)
      {
        UpdateDirtyState();
        base.SetFlatness(tolerance);
        AddOperator(new SetFlatnessTolerance(tolerance));
      }

      protected override void SetGraphicsState(PdfName name)
      {
        UpdateDirtyState();
        base.SetGraphicsState(name);
        // Stores the graphics-state resource resolved from resources by name next to the name
        // itself.
        AddOperator(new SetGraphicsState(name, resources.GetGS(name)));
      }

      // Path Construction

      protected override void MoveTo(float x, float y)
      {
        base.MoveTo(x, y);
        var op = new MoveTo(x, y);
        AddOperator(op);
        // Path operators also go into _bt, so the operator that ends the path carries its own
        // construction steps as well as appearing in the flat output.
        _bt.Add(op);
      }

      protected override void LineTo(float x, float y)
      {
        base.LineTo(x, y);
        var op = new LineTo(x, y);
        AddOperator(op);
        _bt.Add(op);
      }

      protected override void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3)
      {
        base.CurveTo(x1, y1, x2, y2, x3, y3);
        var op = new CubicBezierTo1(x1, y1, x2, y2, x3, y3);
        AddOperator(op);
        _bt.Add(op);
      }

      protected override void CurveToV(float x2, float y2, float x3, float y3)
      {
        base.CurveToV(x2, y2, x3, y3);
        var op = new CubicBezierTo2(x2, y2, x3, y3);
        AddOperator(op);
        _bt.Add(op);
      }

      protected override void CurveToY(float x1, float y1, float x3, float y3)
      {
        base.CurveToY(x1, y1, x3, y3);
        var op = new CubicBezierTo3(x1, y1, x3, y3);
        AddOperator(op);
        _bt.Add(op);
      }

      protected override void ClosePath()
      {
        base.ClosePath();
        AddOperator(CloseSubPath.Instance);
        _bt.Add(CloseSubPath.Instance);
      }

      protected override void AppendRectangle(float x, float y, float width, float height)
      {
        base.AppendRectangle(x, y, width, height);
        var op = new AddRect(new RectangleF(x, y, width, height));
        AddOperator(op);
        _bt.Add(op);
      }

      protected override void Stroke()
      {
        // _bt is swapped for a new list before painting, and pathState is cloned before
        // base.Stroke runs. The recorded operator therefore keeps the path as it stood when
        // painting began.
        var bt = _bt;
        _bt = new List<OperatorBase>();

        var path = pathState.Clone();

        base.Stroke();
        AddOperator(new StrokePath(bt, path, graphicsState));
        // The StrokePath now references graphicsState, so the next state change must clone it
        // before modifying anything.
        _isDirty = true;
      }

      protected override void CloseAndStroke()
      {
        var bt = _bt;
        _bt = new List<OperatorBase>();

        var path = pathState.Clone();
        // The snapshot is closed here to match the close-and-stroke operator, which closes the
        // current subpath before stroking it.
        path.ClosePath();

        base.CloseAndStroke();
        AddOperator(new CloseStrokePath(bt, path, graphicsState));
        _isDirty = true;
      }

      protected override void Fill()
      {
        var bt = _bt;
        _bt = new List<OperatorBase>();

        var path = pathState.Clone();

        base.Fill();
        AddOperator(new FillNonZeroWindingPath(bt, path, graphicsState));
        _isDirty = true;
      }

      protected override void FillEvenOdd()
      {
        var bt = _bt;
        _bt = new List<OperatorBase>();

        var path = pathState.Clone();

        base.FillEvenOdd();
        AddOperator(new FillEvenOddPath(bt, path, graphicsState));
        _isDirty = true;
      }

      protected override void FillAndStroke()
      {
        var bt = _bt;
        _bt = new List<OperatorBase>();

        var path = pathState.Clone();

        base.FillAndStroke();
        AddOperator(new FillStrokeNonZeroWindingPath(bt, path, graphicsState));
        _isDirty = true;
      }

      protected override void FillEvenOddAndStroke()
      {
        var bt = _bt;
        _bt = new List<OperatorBase>();

        var path = pathState.Clone();

        base.FillEvenOddAndStroke();
        AddOperator(new FillStrokeEvenOddPath(bt, path, graphicsState));
        _isDirty = true;
      }

      protected override void CloseFillAndStroke()
      {
        var bt = _bt;
        _bt = new List<OperatorBase>();

        var path = pathState.Clone();
        path.ClosePath();

        base.CloseFillAndStroke();
        AddOperator(new CloseFillStrokeNonZeroWindingPath(bt, path, graphicsState));
        _isDirty = true;
      }

      protected override void CloseFillAndStrokeEvenOdd()
      {
        var bt = _bt;
        _bt = new List<OperatorBase>();

        var path = pathState.Clone();
        path.ClosePath();

        base.CloseFillAndStrokeEvenOdd();
        AddOperator(new CloseFillStrokeEvenOddPath(bt, path, graphicsState));
        _isDirty = true;
      }

      protected override void EndPath()
      {
        var bt = _bt;
        _bt = new List<OperatorBase>();

        var path = pathState.Clone();

        base.EndPath();
        // Ending a path without painting is recorded as a ClosePath operator that still receives
        // the collected _bt list, the path snapshot and the state.
        AddOperator(new ClosePath(bt, path, graphicsState));
        _isDirty = true;
      }

      protected override void Clip()
      {
        // Clipping takes _bt the same way painting does. For "x y w h re W n", the rectangle goes
        // to the clip operator, and the following EndPath receives an empty _bt.
        var bt = _bt;
        _bt = new List<OperatorBase>();

        var path = pathState.Clone();

        base.Clip();
        AddOperator(new SetClippingPathNonZeroWinding(bt, path, graphicsState));
        _isDirty = true;
      }

      protected override void ClipEvenOdd()
      {
        var bt = _bt;
        _bt = new List<OperatorBase>();

        var path = pathState.Clone();

        base.ClipEvenOdd();
        AddOperator(new SetClippingPathEvenOdd(bt, path, graphicsState));
        _isDirty = true;
      }

      // Text objects

      protected override void BeginText()
      {
        base.BeginText();
        // The global:: qualifier is required because inside this class the name BeginText resolves
        // to the overriding method, not to the operator class.
        AddOperator(global::GrapeCity.Documents.Pdf.Operators.BeginText.Instance);
      }

      protected override void EndText()
      {
        base.EndText();
        AddOperator(global::GrapeCity.Documents.Pdf.Operators.EndText.Instance);
      }

      // Text state

      protected override void SetCharSpacing(float charSpacing)
      {
        UpdateDirtyState();
        base.SetCharSpacing(charSpacing);
        AddOperator(new SetCharacterSpacing(charSpacing));
      }

      protected override void SetWordSpacing(float wordSpacing)
      {
        UpdateDirtyState();
        base.SetWordSpacing(wordSpacing);
        AddOperator(new SetWordSpacing(wordSpacing));
      }

      protected override void SetHorizontalScaling(float textHorizontalScaling)
      {
        UpdateDirtyState();
        base.SetHorizontalScaling(textHorizontalScaling);
        AddOperator(new SetTextHorizontalScaling(textHorizontalScaling));
      }

      protected override void SetTextLeading(float textLeading)
      {
        UpdateDirtyState();
        base.SetTextLeading(textLeading);
        AddOperator(new SetTextLeading(textLeading));
      }

      protected override void SetFont(PdfName fontResource, float fontSize)
      {
        UpdateDirtyState();
        base.SetFont(fontResource, fontSize);
        // The font stays null when there are no resources or the name is empty, but the operator
        // is still recorded with the resource name and size.
        GrapeCity.Documents.Pdf.Text.Font font = null;
        if (resources != null && !PdfName.IsNullOrEmpty(fontResource))
        {
          font = resources.GetFont(fontResource);
        }
        AddOperator(new SetTextFontAndSize(font, fontResource, fontSize));
      }

      protected override void SetTextRenderingMode(int textRenderingMode)
      {
        UpdateDirtyState();
        base.SetTextRenderingMode(textRenderingMode);
        AddOperator(new SetTextRenderingMode(textRenderingMode));
      }

      protected override void SetTextRise(float textRise)
      {
        UpdateDirtyState();
        base.SetTextRise(textRise);
        AddOperator(new SetTextRise(textRise));
      }

      // Text positioning

      protected override void MoveTextPosition(float tx, float ty)
      {
        UpdateDirtyState();
        base.MoveTextPosition(tx, ty);
        AddOperator(new MoveToNextLine(tx, ty));
      }

      protected override void MoveTextPositionAndSetLeading(float tx, float ty)
      {
        UpdateDirtyState();
        base.MoveTextPositionAndSetLeading(tx, ty);
        AddOperator(new MoveToNextLineUpdateLeading(tx, ty));
      }

      protected override void SetTextMatrix(Matrix3x2 matrix)
      {
        UpdateDirtyState();
        base.SetTextMatrix(matrix);
        AddOperator(new SetTextMatrix(matrix));
      }

      protected override void NextLine()
      {
        UpdateDirtyState();
        base.NextLine();
        AddOperator(MoveToStartNextLine.Instance);
      }

      // Text showing

      protected override void ShowText(PdfString str)
      {
        // base.ShowText runs first, so gs holds the state after the base renderer handled the
        // string. The first UpdateDirtyState resolves any earlier pending clone. Marking dirty and
        // cloning again then leaves graphicsState as a new copy, so later changes through
        // graphicsState do not reach gs.
        base.ShowText(str);
        UpdateDirtyState();
        var gs = graphicsState;
        _isDirty = true;

        UpdateDirtyState();

        // Without a font, or when Layout throws, the exception is swallowed and a ShowText with
        // null layout is recorded, still holding the raw string.
        if (graphicsState.Font != null)
        {
          // A single string is wrapped in a PdfArray so that Layout receives the same shape as a
          // TJ array.
          var array = new PdfArray();
          array.Add(str);
          try
          {
            // operatorPosition is cloned so that later changes to the recorder's position do not
            // alter the position kept with this text.
            var text = graphicsState.Font.Layout(this,
              array, true, _includeTextPosition ? operatorPosition.Clone() : PdfOperatorPosition.Empty);
            AddOperator(new ShowText(text, gs, str));
          }
          catch
          {
            AddOperator(new ShowText(null, gs, str));
          }
        }
        else
        {
          AddOperator(new ShowText(null, gs, str));
        }
      }

      /// <summary>
      /// Uses the same snapshot, layout and fallback sequence as ShowText; only the recorded
      /// operator type differs.
      /// </summary>
      protected override void ShowTextOnNextLine(PdfString str)
      {
        base.ShowTextOnNextLine(str);
        UpdateDirtyState();
        var gs = graphicsState;
        _isDirty = true;

        UpdateDirtyState();

        if (graphicsState.Font != null)
        {
          var array = new PdfArray();
          array.Add(str);
          try
          {
            var text = graphicsState.Font.Layout(this,
              array, true, _includeTextPosition ? operatorPosition.Clone() : PdfOperatorPosition.Empty);
            AddOperator(new ShowText1(text, gs, str));
          }
          catch
          {
            AddOperator(new ShowText1(null, gs, str));
          }
        }
        else
        {
          AddOperator(new ShowText1(null, gs, str));
        }
      }

      /// <summary>
      /// Uses the same sequence as ShowText; the word and character spacing operands aw and ac are
      /// kept in the operator whether or not layout succeeds.
      /// </summary>
      protected override void ShowTextWithSpacing(float aw, float ac, PdfString str)
      {
        base.ShowTextWithSpacing(aw, ac, str);
        UpdateDirtyState();
        var gs = graphicsState;
        _isDirty = true;

        UpdateDirtyState();

        if (graphicsState.Font != null)
        {
          var array = new PdfArray();
          array.Add(str);
          try
          {
            var text = graphicsState.Font.Layout(this,
              array, true, _includeTextPosition ? operatorPosition.Clone() : PdfOperatorPosition.Empty);
            AddOperator(new ShowText2(aw, ac, text, gs, str));
          }
          catch
          {
            AddOperator(new ShowText2(aw, ac, null, gs, str));
          }
        }
        else
        {
          AddOperator(new ShowText2(aw, ac, null, gs, str));
        }
      }

      /// <summary>
      /// The TJ array is passed to Layout as is, with its strings and numeric adjustments. On
      /// failure the array itself is kept in the operator.
      /// </summary>
      protected override void ShowTextArray(PdfArray array)
      {
        base.ShowTextArray(array);
        UpdateDirtyState();
        var gs = graphicsState;
        _isDirty = true;

        UpdateDirtyState();

        if (graphicsState.Font != null)
        {
          try
          {
            var text = graphicsState.Font.Layout(this,
              array, true, _includeTextPosition ? operatorPosition.Clone() : PdfOperatorPosition.Empty);
            AddOperator(new ShowTextGlyphPositioning(text, gs, array));
          }
          catch
          {
            AddOperator(new ShowTextGlyphPositioning(null, gs, array));
          }
        }
        else
        {
          AddOperator(new ShowTextGlyphPositioning(null, gs, array));
        }
      }

      // Type 3 fonts

      protected override void SetGlyphWidth(float wx, float wy)
      {
        base.SetGlyphWidth(wx, wy);
        AddOperator(new Type3SetWidth(wx, wy));
      }

      protected override void SetGlyphWidthAndBoundingBox(float wx, float wy, float llx, float lly, float urx, float ury)
      {
        base.SetGlyphWidthAndBoundingBox(wx, wy, llx, lly, urx, ury);
        AddOperator(new Type3SetWidthAndBoundingBox(wx, wy, llx, lly, urx, ury));
      }

      // Color

      protected override void SetStrokeColorSpace(PdfName name)
      {
        UpdateDirtyState();
        base.SetStrokeColorSpace(name);
        // The name is recorded together with the color space the base renderer resolved into
        // graphicsState.
        AddOperator(new SetColorSpaceStroking(name,
          graphicsState.StrokeColor.ColorSpace));
      }

      protected override void SetFillColorSpace(PdfName name)
      {
        UpdateDirtyState();
        base.SetFillColorSpace(name);
        AddOperator(new SetColorSpaceNonStroking(name,
          graphicsState.FillColor.ColorSpace));
      }

      protected override bool SetStrokeColor()
      {
        UpdateDirtyState();
        // The operator is added whether or not base reports success, and it holds whatever
        // StrokeColor is after the call. The base result is passed back to the caller.
        var result = base.SetStrokeColor();
        AddOperator(new SetColor1Stroking(graphicsState.StrokeColor));
        return result;
      }

      protected override bool SetFillColor()
      {
        UpdateDirtyState();
        var result = base.SetFillColor();
        AddOperator(new SetColor1NonStroking(graphicsState.FillColor));
        return result;
      }

      protected override bool SetStrokeColorN()
      {
        UpdateDirtyState();
        var result = base.SetStrokeColorN();
        AddOperator(new SetColor2Stroking(graphicsState.StrokeColor));
        return result;
      }

      protected override bool SetFillColorN()
      {
        UpdateDirtyState();
        var result = base.SetFillColorN();
        AddOperator(new SetColor2NonStroking(graphicsState.FillColor));
        return result;
      }

      protected override bool SetStrokeGray()
      {
        UpdateDirtyState();
        var result = base.SetStrokeGray();
        AddOperator(new SetColorGrayStroking(graphicsState.StrokeColor));
        return result;
      }

      protected override bool SetFillGray()
      {
        UpdateDirtyState();
        var result = base.SetFillGray();
        AddOperator(new SetColorGrayNonStroking(graphicsState.FillColor));
        return result;
      }

      protected override bool SetStrokeRgb()
      {
        UpdateDirtyState();
        var result = base.SetStrokeRgb();
        AddOperator(new SetColorRGBStroking(graphicsState.StrokeColor));
        return result;
      }

      protected override bool SetFillRgb()
      {
        UpdateDirtyState();
        var result = base.SetFillRgb();
        AddOperator(new SetColorRGBNonStroking(graphicsState.FillColor));
        return result;
      }

      protected override bool SetStrokeCmyk()
      {
        UpdateDirtyState();
        var result = base.SetStrokeCmyk();
        AddOperator(new SetColorCMYKStroking(graphicsState.StrokeColor));
        return result;
      }

      protected override bool SetFillCmyk()
      {
        UpdateDirtyState();
        var result = base.SetFillCmyk();
        AddOperator(new SetColorCMYKNonStroking(graphicsState.FillColor));
        return result;
      }

      // Images

      protected override void DrawInlineImage(PdfInlineImage image)
      {
        base.DrawInlineImage(image);
        // The inline image operator keeps a reference to graphicsState, so the state is marked
        // dirty below.
        AddOperator(new InlineImage(image,
          graphicsState, resources));
        _isDirty = true;
      }

      // XObjects

      protected override void PaintShading(PdfName name)
      {
        // Records the shading resolved from resources by name.
        var shading = resources.GetShading(name);
        AddOperator(new DrawShading(name, shading));
        _isDirty = true;
      }

      protected override void DrawXObject(PdfName name)
      {
        graphicsState.GetFillColor(out Color c);

        var obj = resources.GetXObject(name);

        // The DoFormXObject is added to the current list and then pushed while base.DrawXObject
        // renders the form's content, so every operator recorded during that call lands in
        // op.Operators. It is popped afterwards, and nested forms build a tree this way.
        if (obj is FormXObject formXObject)
        {
          var op = new DoFormXObject(name, graphicsState, resources, formXObject);
          AddOperator(op);
          _formXObjects.Add(op);
          base.DrawXObject(name);
          _formXObjects.RemoveAt(_formXObjects.Count - 1);
          _isDirty = true;
        }
        else if (obj is PdfImage)
        {
          AddOperator(new DoImage(name, graphicsState, resources, (PdfImage)obj));
          base.DrawXObject(name);
          _isDirty = true;
        }
        else if (obj is PdfImageHandler)
        {
          AddOperator(new DoImageWrapper(name, graphicsState, resources, (PdfImageHandler)obj));
          base.DrawXObject(name);
          _isDirty = true;
        }
      }

      // Marked content

      protected override void MarkPoint(PdfName name)
      {
        base.MarkPoint(name);
        AddOperator(new MarkedContentPoint(name));
      }

      protected override void MarkPointWithProperties(PdfName name, IPdfDict properties, PdfName propertiesName)
      {
        base.MarkPointWithProperties(name, properties, propertiesName);
        AddOperator(new MarkedContentPointWithParams(name, properties, propertiesName));
      }

      /// <summary>
      /// Unlike AddOperator, this writes to Output even while a form XObject is open, and it does
      /// not add the operator to an enclosing marked-content sequence. Only the innermost
      /// compatibility section also receives it. The operator is then pushed so that later
      /// operators are also collected into it.
      /// </summary>
      protected override void BeginMarkedContent(PdfName name)
      {
        base.BeginMarkedContent(name);
        var op = new BeginMarkedContent(name);
        _beginMarkedContents.Add(op);
        Output.Add(op);
        if (_beginCompatibilitySections.Count > 0)
        {
          _beginCompatibilitySections[_beginCompatibilitySections.Count - 1].Operators.Add(op);
        }
      }

      protected override void BeginMarkedContentWithProperties(PdfName name, IPdfDict properties, PdfName propertiesName)
      {
        base.BeginMarkedContentWithProperties(name, properties, propertiesName);
        BeginMarkedContentWithParams op;
        // If the base call left an optional-content scope as the last content-state entry, the
        // sequence is recorded as a BeginLayer with that scope's identifier and visibility.
        var scope = contentState[contentState.Count - 1] as OptionalContentScope;
        if (scope != null)
        {
          op = new BeginLayer(name, properties, propertiesName, scope.Identifier, scope.IsVisible);
        }
        else
        {
          op = new BeginMarkedContentWithParams(name, properties, propertiesName);
        }
        _beginMarkedContents.Add(op);
        Output.Add(op);
        if (_beginCompatibilitySections.Count > 0)
        {
          _beginCompatibilitySections[_beginCompatibilitySections.Count - 1].Operators.Add(op);
        }
      }

      /// <summary>
      /// Pops the innermost open sequence to pair it with this end operator. For "BMC A, BMC B,
      /// EMC, EMC", the first end pairs with B and the second with A. An unmatched end gets a null
      /// begin.
      /// </summary>
      protected override void EndMarkedContent()
      {
        base.EndMarkedContent();
        BeginMarkedContent begin = null;
        if (_beginMarkedContents.Count > 0)
        {
          begin = _beginMarkedContents[_beginMarkedContents.Count - 1];
          _beginMarkedContents.RemoveAt(_beginMarkedContents.Count - 1);
        }
        Output.Add(new EndMarkedContent(begin));
      }

      // Compatibility

      protected override void BeginCompatibility()
      {
        // The section is pushed so that later operators are collected into it, and it is added to
        // the innermost open marked-content sequence.
        base.BeginCompatibility();
        var cmp = new BeginCompatibilitySection();
        _beginCompatibilitySections.Add(cmp);
        Output.Add(cmp);
        if (_beginMarkedContents.Count > 0)
        {
          _beginMarkedContents[_beginMarkedContents.Count - 1].Operators.Add(cmp);
        }
      }

      protected override void EndCompatibility()
      {
        base.EndCompatibility();
        // Pairs with the innermost open section, or with null when none is open.
        BeginCompatibilitySection cmp = null;
        if (_beginCompatibilitySections.Count > 0)
        {
          cmp = _beginCompatibilitySections[_beginCompatibilitySections.Count - 1];
          _beginCompatibilitySections.RemoveAt(_beginCompatibilitySections.Count - 1);
        }
        Output.Add(new EndCompatibilitySection(cmp));
      }
    }

    //==========================================================================================
    // methods

    public OperatorList() 
      : base()
    {
    }

    /// <summary>
    /// Every index except the last must select a DoFormXObject in the current list, and the walk
    /// then descends into that form's Operators. For Index [3, 1], this[3] must be a form, and the
    /// result is that form's list with index 1. The method returns false on an empty path, an index
    /// past the end, or a non-form step.
    /// </summary>
    public bool GetOperator(PdfOperatorPosition pop, out OperatorList ol, out int olIndex)
    {
      ol = null;
      olIndex = -1;

      if (pop.Index == null || pop.Index.Length == 0)
      {
        return false;
      }

      var operators = this;
      int n = pop.Index.Length - 1;
      for (var i = 0; i < n; i++)
      {
        if (pop.Index[i] >= operators.Count)
        {
          return false;
        }
        var doFormXObject = operators[pop.Index[i]] as DoFormXObject;
        if (doFormXObject == null)
        {
          return false;
        }
        operators = doFormXObject.Operators;
      }

      var index = pop.Index[n];
      if (index >= operators.Count)
      {
        return false;
      }

      ol = operators;
      olIndex = index;

      return true;
    }

    /// <summary>
    /// Follows the same walk as GetOperator. It also tracks resources, starting with resourceStack
    /// and switching to a form's Resources whenever that is non-null, so a form without its own
    /// resources inherits the enclosing ones.
    /// </summary>
    internal bool GetOperatorWithResource(PdfOperatorPosition pop, PageResources resourceStack, out OperatorList ol, out int olIndex,
      out PageResources resource)
    {
      ol = null;
      olIndex = -1;
      resource = null;

      if (pop.Index == null || pop.Index.Length == 0)
      {
        return false;
      }

      var operators = this;
      resource = resourceStack;

      int n = pop.Index.Length - 1;
      for (var i = 0; i < n; i++)
      {
        if (pop.Index[i] >= operators.Count)
        {
          return false;
        }
        var doFormXObject = operators[pop.Index[i]] as DoFormXObject;
        if (doFormXObject == null)
        {
          return false;
        }

        var r = doFormXObject.FormXObject.Resources;
        if (r != null)
        {
          resource = r;
        }

        operators = doFormXObject.Operators;
      }

      var index = pop.Index[n];
      if (index >= operators.Count)
      {
        return false;
      }

      ol = operators;
      olIndex = index;

      return true;
    }

    /// <summary>
    /// Pickup all operators in DoFormXObject.
    /// </summary>
    /// <returns>Flattened list of operators.</returns>
    public OperatorList Flat()
    {
      // The result is in depth-first order, and each DoFormXObject is kept before its children.
      // For [q, Do(form: [cm, f]), Q], the result is [q, Do, cm, f, Q].
      var op = new OperatorList();
      Flat(this, op);
      return op;
    }

    static void Flat(OperatorList operators, OperatorList dest)
    {
      foreach (var op in operators)
      {
        dest.Add(op);

        var doFormXObject = op as DoFormXObject;
        if (doFormXObject != null && doFormXObject.Operators != null)
        {
          Flat(doFormXObject.Operators, dest);
        }
      }
    }

    internal static OperatorList BuildOperators(ContentStreamParser parser, Matrix3x2 stateMatrix,
      PageResources resources, ErrorMode errorMode,
      ViewState viewState, bool includeTextPosition)
    {
      var operators = new OperatorList();
      // The recorder writes into operators, which is returned after Initialize finishes.
      new OperatorRecorder(parser, stateMatrix, resources, operators, errorMode, viewState, includeTextPosition).Initialize();
      return operators;
    }

    internal static OperatorList BuildFromStream(Page page, Stream stream,
      RectangleF bounds, float dpiX, float dpiY, ErrorMode errorMode,
      ViewState viewState, bool includeTextPosition)
    {
      // A page without a content stream yields an empty list.
      if (stream == null)
      {
        return new OperatorList();
      }

      var resources = page.Resources;
      var parser = new ContentStreamParser2(page.Doc, stream, true, resources);
      var stateMatrix = page.GetUserToDeviceMatrix(dpiX, dpiY, false);
      var size = page.GetRenderSize(dpiX, dpiY);

      // m maps the full render size onto bounds by scaling and then offsetting. For a render size
      // of 600x800 and bounds (10, 20, 300, 400), the scale is 0.5 on both axes and the offset is
      // (10, 20). In System.Numerics row-vector order, Multiply(stateMatrix, m) applies
      // stateMatrix first, then m.
      Matrix3x2 m = Matrix3x2.Identity;
      m.M31 = bounds.X;
      m.M32 = bounds.Y;
      m.M11 = bounds.Width / size.Width;
      m.M22 = bounds.Height / size.Height;

      return OperatorList.BuildOperators(parser, Matrix3x2.Multiply(stateMatrix, m),
        resources, errorMode, viewState, includeTextPosition);
    }

    internal static OperatorList BuildFromPage(Page page,
      RectangleF bounds, ViewState viewState, float dpiX, float dpiY, ErrorMode errorMode,
      bool includeTextPosition)
    {
      // The page stream is disposed once the list has been built.
      using (var stream = page.GetStream())
      {
        return OperatorList.BuildFromStream(page, stream, bounds, dpiX, dpiY, errorMode,
          viewState, includeTextPosition);
      }
    }

    public static OperatorList Build(Page page,
      RectangleF bounds, ViewState viewState, float dpiX, float dpiY, bool ignoreErrors, bool includeTextPosition)
    {
      using (var stream = page.GetStream())
      {
        // ignoreErrors selects ErrorMode.Ignore; otherwise errors use ErrorMode.Throw.
        return OperatorList.BuildFromStream(page, stream, bounds, dpiX, dpiY,
          ignoreErrors ? ErrorMode.Ignore : ErrorMode.Throw, viewState, includeTextPosition);
      }
    }

    public static OperatorList Build(Page page,
      RectangleF bounds, ViewState viewState, float dpiX, float dpiY, bool ignoreErrors)
    {
      return Build(page, bounds, viewState, dpiX, dpiY, ignoreErrors, false);
    }

    public static OperatorList Build(Page page,
      RectangleF bounds, float dpiX, float dpiY, bool ignoreErrors)
    {
      return Build(page, bounds, null, dpiX, dpiY, ignoreErrors);
    }

    public static OperatorList Build(Page page,
      float dpiX, float dpiY, bool ignoreErrors, bool includeTextPosition)
    {
      // Bounds equal to the render size make m in BuildFromStream the identity: the scale is width
      // / width = 1 and the offset is 0.
      var size = page.GetRenderSize(dpiX, dpiY);
      var rc = new RectangleF(0, 0, size.Width, size.Height);
      return OperatorList.BuildFromPage(page, rc, null, dpiX, dpiY,
        ignoreErrors ? ErrorMode.Ignore : ErrorMode.Throw, includeTextPosition);
    }

    public static OperatorList Build(Page page,
      float dpiX, float dpiY, bool ignoreErrors)
    {
      return Build(page, dpiX, dpiY, ignoreErrors, false);
    }

    // OperatorList -> ContentStream
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void WriteOperators(IEnumerable<OperatorBase> operators, Stream stream, EldeRaDocument doc)
    {
      // Operators are written in order at the top level only; the lists nested inside
      // DoFormXObject are not written into this stream.
      var dest = new ContentWriter(doc, stream, null, false);
      foreach (var op in operators)
      {
        op.WriteTo(dest);
      }
    }

    /// <summary>
    /// Writes the operators into a memory stream that replaces cs's content. Each DoFormXObject
    /// with a form attached also has that form's own content rewritten, recursively, from its
    /// nested Operators.
    /// </summary>
    internal static void WriteToContentStream(EldeRaDocument doc, ContentStream cs, IEnumerable<OperatorBase> operators)
    {
      MemoryStream ms = new MemoryStream();
      var writer = new ContentWriter(doc, ms, null, false);
      foreach (var op in operators)
      {
        op.WriteTo(writer);
        var formXObject = op as DoFormXObject;
        if (formXObject != null && formXObject.FormXObject != null)
        {
          WriteToContentStream(doc, formXObject.FormXObject, formXObject.Operators);
        }
      }
      cs.SetContent(ms, false);
    }

    /// <summary>
    /// The callback gets each operator's position, with a form's children visited right after its
    /// DoFormXObject. Returning false stops the whole walk, and the method then returns false. The
    /// same Position object is passed to every call and keeps changing.
    /// </summary>
    public static bool Enumerate(IList<OperatorBase> operators, Func<PdfOperatorPosition, OperatorBase, bool> callbackMethod)
    {
      var args = new EnumerateState()
      {
        Position = new PdfOperatorPosition(),
        Callback = callbackMethod,
      };
     
      return Enumerate(operators, ref args);
    }

    /// <summary>
    /// Passed by ref, so every recursion level works on the same Position and callback.
    /// </summary>
    struct EnumerateState
    {
      public PdfOperatorPosition Position;
      public Func<PdfOperatorPosition, OperatorBase, bool> Callback;
    }

    static bool Enumerate(IList<OperatorBase> operators, ref EnumerateState args)
    {
      bool res = true;

      // Each list opens a new position level on entry. Inc runs after each operator and its
      // children, so the position handed to the callback follows the operator's place in the
      // nesting.
      args.Position.Push();

      for (int i = 0; i < operators.Count; i++)
      {
        OperatorBase op = operators[i];
        res = args.Callback(args.Position, op);
        if (!res)
        {
          break;
        }

        DoFormXObject formXObject = op as DoFormXObject;
        if (formXObject != null)
        {
          res = Enumerate(formXObject.Operators, ref args);
          if (!res)
          {
            break;
          }
        }

        args.Position.Inc();
      }

      // Pop also runs after a break, so every level undoes its own Push before returning.
      args.Position.Pop();

      return res;
    }
  }
}
