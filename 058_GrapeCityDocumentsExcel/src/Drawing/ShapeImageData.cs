/*
 * Groups a shape's image attributes with its picture data. Clone copies the fields and gives the
 * copy picture.Clone() in place of the shared picture reference, leaving picture null when it was
 * null.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class ShapeImageData
  {
    internal string encoding;
    internal string fileName;
    internal string source;
    internal string sourceType;
    internal string description;
    internal string relationId;
    internal string altText;
    internal string target;
    internal bool isCompressed;
    internal bool isCropped;
    internal GrapeCity.Documents.Excel.Drawing.OOModels.ImageData picture;

    #region 公开方法
    public ShapeImageData Clone()
    {
      var copy = (ShapeImageData)MemberwiseClone();
      if (picture != null)
        copy.picture = picture.Clone();
      return copy;
    }
    #endregion
  }
}
