/*
 * Draws a text label with a background rectangle, optionally over an image, rotated by a stored
 * angle, and answers layout and hit-test queries about it. Setters store the image, its scale, the
 * anchor location and the angle. _refresh must run before _box or _contain: it rebuilds the
 * rotation matrix and then recomputes the label offset and the rotated bounding box from it. _draw
 * renders through that same matrix and _contain maps points back through its inverse, so drawing
 * and hit testing agree.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using System.Linq;
namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANLabelShape : _LabelShape, IGCESLabelShapePrototype
    {
        private double _angle = 0;
        IMatrix _matrix;
        private IImageInfo _image;

        IRectangle _boundingBox;
        /// <summary>
        /// Fractional anchor inside the scaled image, multiplied by the image width and height in
        /// _SetShapeSize.
        /// </summary>
        private List<double> _location;
        /// <summary>
        /// Factors applied to the image's own width and height.
        /// </summary>
        private List<double> _scale;
        /// <summary>
        /// Local top-left of the background rectangle; its entries are overwritten in place on each
        /// refresh.
        /// </summary>
        private readonly List<double> _shapeBegin;
        private BELROVANPosition _positionInR = BELROVANPosition.Outside;
        public _BELROVANLabelShape(string text) : base(text)
        {
            this._location = new List<double>() { 0, 0 };
            this._scale = new List<double>() { 1, 1 };
            this._shapeBegin = new List<double>() { 0, 0 };
        }

        public void _setImageShape(IImageInfo image)
        {
            this._image = image;
        }

        public void _setShapeLocation(double x, double y)
        {
            this._location = new List<double>() { x, y };
        }

        public void _setShapeScale(double sx, double sy)
        {
            this._scale = new List<double>() { sx, sy };
        }

        /// <summary>
        /// Acts as both getter and setter: a non-null value is stored first, and the current
        /// position is returned either way.
        /// </summary>
        public BELROVANPosition _position(BELROVANPosition? value = null)
        {
            if (value != null)
            {
                this._positionInR = (BELROVANPosition)value;
            }
            return this._positionInR;
        }

        public void _setAngle(double value)
        {
            this._angle = (double)value;
        }

        /// <summary>
        /// A null layouter is ignored, so the junctionLayouter already in place stays.
        /// </summary>
        public void _setJunctionLayouter(IJunctionLayouter layouter)
        {
            if (layouter != null)
            {
                junctionLayouter = (IJunctionLayouter)layouter;
            }
        }

        public override void _refresh(IRender render)
        {
            base._refresh(render);

            if (this._matrix == null)
            {
                this._matrix = new Matrix();
            }
            else
            {
                this._matrix.reset();
            }
            // The rotation must be in the matrix before _SetShapeSize, which transforms the
            // bounding corners through it.
            this._matrix.rotate(this._angle);

            _SetShapeSize();
        }

        public override IRectangle _box()
        {
            // Returns a clone so callers cannot alter the stored box; the field is null until the
            // first _refresh.
            return this._boundingBox.clone();
        }

        public override void _draw(IRender render)
        {
            // An empty string draws nothing, not even the image or the background.
            if (_text == "")
            {
                return;
            }
            render.drawGroup(null, null, this._matrix, this._drawShapeAndLabel);
        }

        public override bool _contain(IPoint pt)
        {
            var pInLocal = _MatrixUtility._transformPoint(this._matrix.invert(), pt);
            var shapeSize = this._size;
            // Half-open test in unrotated local coordinates: a point on the right or bottom border
            // counts as outside, and a null _size yields false.
            return shapeSize != null && pInLocal.x >= _shapeBegin[0] && pInLocal.x < _shapeBegin[0] + shapeSize.width
                && pInLocal.y >= _shapeBegin[1] && pInLocal.y < (_shapeBegin[1] + shapeSize.height);
        }


        /// <summary>
        /// With no image, the box spans _size and _shapeBegin stays at the origin. With an image,
        /// the box spans the scaled image and the label is offset so its center sits at location
        /// times image size. For example, image width 40, scale 1, location 0.5 and label width 20
        /// give a _shapeBegin x of 40·0.5 − 10 = 10.
        /// </summary>
        private void _SetShapeSize()
        {
            var allWidth = this._size.width;
            var allHeight = this._size.height;

            this._shapeBegin[0] = 0;
            this._shapeBegin[1] = 0;

            if (this._image != null)
            {
                allWidth = _NativeExtension._toNonNullNumber(this._image.width, 0) * this._scale[0];
                this._shapeBegin[0] += allWidth * this._location[0] - this._size.width / 2;

                allHeight = _NativeExtension._toNonNullNumber(this._image.height, 0) * this._scale[1];
                this._shapeBegin[1] += allHeight * this._location[1] - this._size.height / 2;
            }

            // The four corners are rotated, and their minimum and maximum give an axis-aligned
            // box; unrotated, a 20×10 box stays (0, 0, 20, 10).
            var p = _MatrixUtility._transformCurve(this._matrix, new List<double>() { 0, allWidth, 0, allWidth }, new List<double>() { 0, 0, allHeight, allHeight });
            var x = Math.min(p._xs.ToArray());
            var y = Math.min(p._ys.ToArray());
            var w = Math.max(p._xs.ToArray()) - x;
            var h = Math.max(p._ys.ToArray()) - y;
            this._boundingBox = new _Rectangle(x, y, w, h);
        }

        private void _drawShapeAndLabel(IRender render)
        {
            render.beginTransform();

            double roundBeginX = this._shapeBegin[0];
            double roundBeginY = this._shapeBegin[1];
            if (this._image != null)
            {
                // The image is drawn at the local origin, so the _shapeBegin offset from
                // _SetShapeSize places the label relative to it.
                var imageWidth = _NativeExtension._toNonNullNumber(this._image.width, 0) * this._scale[0];
                var imageHeight = _NativeExtension._toNonNullNumber(this._image.height, 0) * this._scale[1];
                render.drawImage(this._image, 0, 0, imageWidth, imageHeight);
            }

            _StyleUtility._applyAllStyle(render, this._backgroundStyle());
            var sWidth = _NativeExtension._toNonNullNumber(render.strokeWidth, 0);
            // Insetting by half the stroke width keeps the stroke inside _size; for example, size
            // 50×20 with stroke 2 gives a 48×18 rectangle at begin + 1.
            var rect = new _Rectangle(roundBeginX + sWidth / 2, roundBeginY + sWidth / 2, this._size.width - sWidth, this._size.height - sWidth);
            render.drawRect(rect.left, rect.top, rect.width, rect.height);
            render.restoreTransform();
            // Text starts a full stroke width in, uses the measured text size, and is word-broken
            // and centered.
            rect = new _Rectangle(roundBeginX + sWidth, roundBeginY + sWidth, this._textSize.width, this._textSize.height);
            render.beginTransform();
            _StyleUtility._applyAllStyle(render, this._textStyle());
            render.drawMultiLineString(this._text, rect, TextOverflow.WordBreak, HAlign.Center);
            render.restoreTransform();
        }
    }
}
