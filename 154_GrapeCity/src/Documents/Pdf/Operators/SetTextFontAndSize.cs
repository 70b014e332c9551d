/*
 * Holds the "Tf" font selection. The resource name and the size are written and compared, while
 * the Font object is neither written nor compared and here appears only in Desc.
 */
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class SetTextFontAndSize : OperatorBase
  {
    public readonly Font Font;
    public readonly PdfName FontName;
    public readonly float FontSize;
    public SetTextFontAndSize(Font font, PdfName fontName, float fontSize)
    {
      this.Font = font;
      this.FontName = fontName;
      this.FontSize = fontSize;
    }

    public override string Name => "Tf";

    /// <summary>
    /// Font may be null, and the null-conditional access then leaves those two slots empty.
    /// </summary>
    public override string Desc => string.Format("Set Text Font and Size to [{0} {1} ({2} [{3}])]", (object)this.FontName, (object)this.FontSize, (object)this.Font?.BaseFont, (object)this.Font?.ObjID);

    internal override void WriteOperands(ContentWriter writer)
    {
      writer.WriteName(this.FontName);
      writer.WriteFloat(this.FontSize);
    }

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      // Two operators that name the same resource at the same size match even if their Font
      // objects differ.
      return other is SetTextFontAndSize op && this.FontName == op.FontName && (double)this.FontSize == (double)op.FontSize;
    }
  }
}
