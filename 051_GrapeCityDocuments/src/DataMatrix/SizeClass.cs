/*
 * Declares two internal enums: SizeClass with three ordered categories, and TextAlignment2 with
 * None plus three horizontal positions.
 */
using System;
using System.Drawing;
using System.Text;
using ColorF = System.Drawing.Color;
using Y = System.Byte;
using B = System.Text.Encoding;
using aa = System.String;
using D = System.Char;
using P = System.Int32;
using E = GrapeCity.Documents.Barcode.BarCodeOptionsBase;

namespace GrapeCity.Documents.DataMatrix
{
  internal enum SizeClass
    {
      /// <summary>
      /// Small is 0, so a default SizeClass value is Small.
      /// </summary>
      Small,
      Medium,
      Large
    }
  internal enum TextAlignment2
  {
    /// <summary>
    /// None is 0, so a default-initialized TextAlignment2 reads as None.
    /// </summary>
    None, 
    Left,
    Center,
    Right
  }
}
