/*
 * Refers to a named graphics-state resource through the "gs" operator. Only DictName is written
 * and compared, while the optional resource wrapper adds detail to the Desc text.
 */
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Operators
{
  internal class SetGraphicsState : OperatorBase
  {
    public readonly PdfName DictName;
    /// <summary>
    /// The public constructor leaves this null, and Desc then shows only the name.
    /// </summary>
    internal ExtGStateWrapper GraphicsStateResource;

    public SetGraphicsState(PdfName dictName) => this.DictName = dictName;

    internal SetGraphicsState(PdfName dictName, ExtGStateWrapper graphicsStateResource)
    {
      this.DictName = dictName;
      this.GraphicsStateResource = graphicsStateResource;
    }

    public override string Name => "gs";

    public override string Desc
    {
      get
      {
        // Extra parts are appended in a fixed order: PDF ID, SoftMask, BlendMode, StrokeAlpha,
        // then NonstrokeAlpha.
        string str1 = string.Format("Set Graphics State to [{0}]", (object)this.DictName);
        if (this.GraphicsStateResource != null)
        {
          // A null ID formats as empty, giving " PDF ID: []".
          int? objId = this.GraphicsStateResource.ObjID.ID;
          string str2 = str1 + string.Format(" PDF ID: [{0}]", (object)objId);
          if (this.GraphicsStateResource.SoftMask != null)
          {
            string str3 = str2 + " SoftMask: ";
            // There are three cases: a named mask shows its name, a SoftMask shows its Subtype
            // plus its form object ID when present, and anything else shows its runtime type name.
            if (this.GraphicsStateResource.SoftMask is SoftMaskBase.NameSoftMask nameSoftMask)
            {
              str3 += nameSoftMask.name?.ToString();
            }
            else
            {
              if (this.GraphicsStateResource.SoftMask is SoftMask softMask)
              {
                str3 = str3 + softMask.Subtype?.ToString();
                FormXObject formXobject = softMask.FormXObject;
                if (formXobject != null)
                  str3 = str3 + string.Format(", XObject: [{0}]", (object)formXobject.ObjID);
              }
              else
                str3 += this.GraphicsStateResource.SoftMask.GetType().Name;
            }
            str2 = str3;
          }
          if (this.GraphicsStateResource.BlendMode.HasValue)
          {
            string str4 = str2;
            string str5 = string.Format(" BlendMode: {0}", (object)this.GraphicsStateResource.BlendMode.Value);
            str2 = str4 + str5;
          }
          if (this.GraphicsStateResource.StrokeAlpha.HasValue)
            str2 += string.Format(" StrokeAlpha: {0}", (object)this.GraphicsStateResource.StrokeAlpha.Value);
          // FillAlpha is labelled NonstrokeAlpha; for example, 0.5 appends " NonstrokeAlpha: 0.5",
          // formatted with the current culture.
          if (this.GraphicsStateResource.FillAlpha.HasValue)
            str2 += string.Format(" NonstrokeAlpha: {0}", (object)this.GraphicsStateResource.FillAlpha.Value);
          str1 = str2;
        }
        return str1;
      }
    }

    internal override void WriteOperands(ContentWriter writer) => writer.WriteName(this.DictName);

    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other))
        return false;
      // The resource wrapper is ignored, so two operators with the same name but different
      // wrappers count as the same.
      return other is SetGraphicsState op && this.DictName == op.DictName;
    }
  }
}
