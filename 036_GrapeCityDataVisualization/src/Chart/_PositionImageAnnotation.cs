/*
 * Image annotation built on the rectangle annotation. During layout it sizes the anchored box from
 * imageWidth and imageHeight, keeping the image's natural aspect ratio when only one of them is
 * given. Rendering then draws the image into that box. Without an image, layout and render both
 * return early.
 */
namespace GrapeCity.DataVisualization.Chart
{

    public class _PositionImageAnnotation : _PositionRectangleAnnotation
    {
        /// <summary>
        /// Only replaced by the setter below, which ignores null.
        /// </summary>
        private IImageInfo _image;

        /// <summary>
        /// Optional requested size; when null, the other dimension or the base layout decides.
        /// </summary>
        private double? _imageWidth;

        private double? _imageHeight;

        public _PositionImageAnnotation()
        {
        }

        public double? imageWidth
        {
            get
            {
                return this._imageWidth;
            }
            set
            {
                this._imageWidth = value;
            }
        }

        public double? imageHeight
        {
            get
            {
                return this._imageHeight;
            }
            set
            {
                this._imageHeight = value;
            }
        }

        public IImageInfo image
        {
            get
            {
                return this._image;
            }
            set
            {
                // A null value is ignored, so once an image is set it cannot be cleared through
                // this property.
                if (value == null)
                {
                    return;
                }

                this._image = value;
            }
        }

        /// <summary>
        /// Zero stroke width, so the box the base lays out is not inset for a border.
        /// </summary>
        protected override double _strokeWidth()
        {
            return 0d;
        }

        protected override void _layoutAnnotation(
          IRender render,
          IAttachmentAgent agent,
          IRenderContext context)
        {
            IImageInfo imageInfo = this._image;
            // Without an image, base layout is skipped as well.
            if (imageInfo == null)
            {
                return;
            }
            IAnchoredTransformInfo anchoredTransformInfo =
            this._getMatrixTransformInfo() as IAnchoredTransformInfo;
            // Natural size comes from the image info and is used only for the aspect ratio.
            double naturalWidth = imageInfo.width._toNonNullNumber(0.0);
            double naturalHeight = imageInfo.height._toNonNullNumber(0.0);
            // A zero or negative natural dimension returns before the base layout runs, which also
            // avoids dividing by zero below.
            if (naturalWidth <= 0.0 || naturalHeight <= 0.0)
            {
                return;
            }

            double aspectRatio = naturalWidth / naturalHeight;
            double? size = this.imageWidth;
            // With only a width, the height follows the aspect ratio. Example: a 200×100 image
            // (ratio 2) with imageWidth 50 gets height 25.
            if (size.HasValue)
            {
                anchoredTransformInfo._setWidth(size.Value);

                if (!this.imageHeight.HasValue)
                {
                    anchoredTransformInfo._setHeight(size.Value / aspectRatio);
                }
            }

            // With only a height, the width follows the ratio. With both set, each is applied as
            // given and the ratio is ignored. With neither set, the box is left as the base sizes
            // it.
            size = this.imageHeight;
            if (size.HasValue)
            {
                anchoredTransformInfo._setHeight(size.Value);
                if (!this.imageWidth.HasValue)
                {
                    anchoredTransformInfo._setWidth(size.Value * aspectRatio);
                }
            }
            // Base layout runs after the width and height are set, so it works with the
            // image-derived size.
            base._layoutAnnotation(render, agent, context);
        }

        protected override void _renderAnnotation(IRender render, IRenderContext context)
        {

            // Nothing is drawn until an image has been assigned.
            if (this._image == null)
            {
                return;
            }

            IAnchoredTransformInfo anchoredTransformInfo =
            this._getMatrixTransformInfo() as IAnchoredTransformInfo;
            // The image fills the laid-out box exactly and is drawn with the annotation's matrix.
            render.beginTransform();
            render.drawImage(this._image, anchoredTransformInfo._getLeft(), anchoredTransformInfo._getTop(),
            anchoredTransformInfo._getWidth(), anchoredTransformInfo._getHeight(), null, this._matrix);
            render.restoreTransform();
        }
    }
}
