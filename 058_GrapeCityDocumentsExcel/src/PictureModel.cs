/*
 * Holds one picture's properties as CreatePictureModel reads them from JSON, for AddPicture to
 * apply; fields whose key is absent keep the defaults set here.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    internal class PictureModel
    {
        public string Name = null;
        public double Left = 0;
        public double Top = 0;
        public double Width = 0;
        public double Height = 0;
        public bool IsVisible = true;
        public string Source = null;
        public string BackColor = null;
        public double? BorderWidth = null;
        public string BorderColor = null;
        public string BorderStyle = null;
        public bool DynamicMove = true;
        public bool DynamicSize = true;
        public EdgeValues CropRect = null;
        public string ShapeName = null;
        public string AltText = null;
        public string Content = null;
        /// <summary>
        /// RestorePictures rebuilds a shape only when this is "1"; otherwise it stores
        /// PendingValues.
        /// </summary>
        public string TypeName = "1";
        public string PendingValues = null;
    }
}
