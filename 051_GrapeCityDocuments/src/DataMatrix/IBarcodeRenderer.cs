/*
 * Declares internal contracts for a renderer and a symbol validator, plus a ParseMode enum. The
 * renderer exposes its text, options, scale, text visibility and composite type, measures a size,
 * and draws onto an IDrawingDevice. The validator runs string checks and builds pattern elements
 * through AppendChar and AppendSeparator, which it exposes as Segments.
 */
using System.Collections.Generic;
using System.Text;
using ColorF = System.Drawing.Color;
using B = System.Text.Encoding;
using System.Drawing;
using GrapeCity.Documents.Barcode;
using E = GrapeCity.Documents.Barcode.BarCodeOptionsBase;

namespace GrapeCity.Documents.DataMatrix
{
  internal interface IBarcodeRenderer
  {
    void SetOption(string a, bool b);
    string Text { get; }
    bool IsEnabled { get; }
    E Options { get; }
    /// <summary>
    /// Draw passes the color on each call, since the fill methods of IDrawingDevice take no color.
    /// </summary>
    void Draw(IDrawingDevice a, ColorF b, PointF c);
    SizeF Measure(SizeF a);
    float Scale { get; set; }
    bool ShowText { get; set; }
    Barcode.GS1CompositeType CompositeType { get; set; }
  }

  internal interface ISymbolValidator
  {
    bool IsSupported(string a);
    bool IsKnownSymbol(string a);
    void SetChecksum(bool a);
    bool IsNumeric(string a);
    bool IsAlphanumeric(string a);
    bool IsBinary(string a);
    bool IsPrintable(string a);
    IEnumerable<BarPatternEncoder.PatternElement> Segments { get; }
    void AppendChar(char a);
    void AppendSeparator(char a);
  }
  internal enum ParseMode
  {
    Default,
    Extended,
    Strict
  }
}
