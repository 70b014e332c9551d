/*
 * Wraps a PictureShape core as a shape of type and kind Picture. Picture format and the auto shape
 * type are read and written straight through the core. Duplicate copies the core and wraps the
 * copy in a new PictureShape3.
 */
using GrapeCity.Documents.Drawing;

using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
  /// <summary>
  /// Encapsulates an Excel picture
  /// </summary>
  internal class PictureShape3 : ShapeBase2
  {
    #region AddinMembers

    internal PictureShape Core
    {
      get => this.owner as PictureShape;
      set => this.owner = value;
    }

    /// <summary>
    /// Gets formatting properties for a picture.
    /// </summary>
    public override IPictureFormat PictureFormat => this.Core.PictureFormat;

    public override AutoShapeType AutoShapeType
    {
      get => Core.AutoShapeType;
      set => Core.AutoShapeType = value;
    }

    public override ShapeType Type => ShapeType.Picture;

    public override ShapeKind Kind => ShapeKind.Picture;

    public override IShape Duplicate()
    {
      return GetOrCreateExtension<PictureShape3>(Core.Duplicate());
    }
    #endregion AddinMembers
  }
}
