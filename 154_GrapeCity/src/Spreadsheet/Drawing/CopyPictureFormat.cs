namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The form of a copied picture (CopyPicture, camera screenshots, drawing visuals): Picture (vector, the
    /// CopyPicture default) or Bitmap. Numbered from 0 like PictureAppearance beside it.
    /// </summary>
    public enum CopyPictureFormat
    {
        Picture = 0,
        Bitmap = 1,
    }
}
