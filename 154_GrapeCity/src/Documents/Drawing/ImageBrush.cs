/*
 * Describes a fill that paints with an IImage, and counts as visible once an image is set.
 */
using System.Drawing;

namespace GrapeCity.Documents.Drawing
{
    internal class ImageBrush : Brush
    {
        private IImage _image;

        public ImageBrush() { }

        public ImageBrush(IImage image)
        {
            _image = image;
        }

        public ImageBrush(ImageBrush source)
        {
            _image = source._image;
        }

        public override bool Visible => _image != null;

        public IImage Image
        {
            get => _image;
            set => _image = value;
        }

        protected override bool SameBrush(Brush brush)
        {
            ImageBrush ib = brush as ImageBrush;
            // Compares image references, so brushes match only when they hold the same image
            // object; a clone shares its source's image.
            return ib != null
                && _image == ib._image;
        }

        internal override Brush Clone()
        {
            return new ImageBrush(this);
        }
    }
}
