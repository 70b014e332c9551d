/*
 * Tile brush that holds a System.Drawing.Image to paint with; the image starts null and is kept by
 * reference only, so whoever sets it keeps charge of its lifetime.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    internal sealed class ImageBrush : TileBrush
    {
        #region Constructors

        public ImageBrush()
        {
        }
        #endregion

        #region Non Public Fields

        private System.Drawing.Image _image;

        #endregion

        #region Public Properties

        public System.Drawing.Image Image
        {
            get { return _image; }
            set { _image = value; }
        }
        #endregion
    }
}
