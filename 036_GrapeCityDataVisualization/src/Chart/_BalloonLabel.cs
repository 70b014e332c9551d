/*
 * A chart label shape that draws a balloon outline with text centred inside it. A refresh measures
 * the text at a width of 38 with ellipsis overflow and stores its size. It also builds a bounding
 * rectangle that is widened to cover text larger than the fixed balloon size, plus a matrix from
 * the balloon path's bounding box onto that size, along with its inverse. Drawing needs a prior
 * refresh, and _renderRefresh refreshes only while the dirty flag is raised. Hit testing checks
 * the rectangle first, then passes the point mapped by the inverse matrix to the base path test.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BalloonLabel : _PathPrototype, ILabelShapePrototype
    {
        /// <summary>
        /// Created on first measurement and reused for every later one.
        /// </summary>
        private _TextMetricsResult widthMeasuring;
        private string text;
        /// <summary>
        /// Measured text size from the last refresh; _draw centres the text with it.
        /// </summary>
        private ISize size;
        /// <summary>
        /// Raised by the constructor and by text changes; _renderRefresh uses it to skip
        /// remeasuring.
        /// </summary>
        private bool dirty;
        private ITextStyleOption _textStyle;
        private IStyleOption _backgroundStyle;
        public ITextStyleOption textStyle { get { return _textStyle; } set { _textStyle = value; } }
        public IStyleOption backgroundStyle { get { return _backgroundStyle; } set { _backgroundStyle = value; } }
        /// <summary>
        /// Null until the first refresh, so _box returns null, while _junction and _contain return
        /// null and false until then.
        /// </summary>
        private IRectangle rectangle;
        /// <summary>
        /// matrix maps balloon path coordinates into label space; invMatrix maps back for hit
        /// testing.
        /// </summary>
        private IMatrix matrix, invMatrix;

        static private IStyle _defaultBackgroundStyle;
        static private IStyle _defaultTextStyle;

        /// <summary>
        /// Synchronized static methods lock on the type, so concurrent first calls build a single
        /// cached default.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private static IStyle getDefaultBackgroundStyle()
        {
            if (_defaultBackgroundStyle == null)
                _defaultBackgroundStyle = _StyleUtility._buildStyle(null, ARGB.rgb(i: 0x000000), null, ARGB.rgb(i: 0x000000), 0.0, null, false);

            return _defaultBackgroundStyle;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private static IStyle getDefaultTextStyle()
        {
            if (_defaultTextStyle == null)
            {
                var fs = (double?)null;
                // Every argument is null, so the text fill and font size are set directly
                // afterwards.
                _defaultTextStyle = _StyleUtility._buildStyle(fs, null, fs, null, fs, null, null);
                _defaultTextStyle.textFill = ARGB.rgb(i: 0xffffff);
                _defaultTextStyle.fontSize = "12px";
            }
            return _defaultTextStyle;
        }

        public _BalloonLabel(string text)
        {
            this.widthMeasuring = null;
            this.text = text;
            this.dirty = true;
        }

        public string _getText()
        {
            return this.text;
        }
        public void _setText(string value)
        {
            // Setting the same text again leaves the flag alone and avoids a remeasure.
            if (this.text != value)
            {
                this.text = value;
                this._dirty();
            }
        }
        protected void _dirty() { this.dirty = true; }

        protected override List<IPath> _paths()
        {
            var path = _PathBuilder._defaultPathBuilder._buildPathFromExpression(@"M512,64c247.424,0,448,172.576,448,384c0,0.436-0.053,0.863-0.066,1.297C960.25,448.553,960,448.281,960,448
                c0,6.035-0.367,12.004-1.002,17.899c-0.648,6.008-1.607,11.859-2.828,17.605c-0.623,2.928-1.328,5.816-2.105,8.662"
            );
            return new List<IPath>(){ path };
        }
        private IStyle makeTextStyle()
        {
            // Options are applied to a clone, so the shared default keeps its values for every
            // label.
            IStyle style = _StyleCloneMaker._styleCloneMaker._cloneOf(getDefaultTextStyle());
            _OptionUtility._applyTextStyleOption(style, textStyle);
            return style;
        }

        private IStyle makeBackgroundStyle()
        {
            IStyle style = _StyleCloneMaker._styleCloneMaker._cloneOf(getDefaultBackgroundStyle());
            _OptionUtility._applyDataLabelStyleFromStyleOption(style, backgroundStyle);
            return style;
        }

        public override IRectangle _box()
        {
            return rectangle;
        }

        public override IPoint _junction(IMatrix matrix, PointAttachInfo info)
        {
            if (rectangle == null)
                return null;
            // Bottom centre of the fixed balloon size; for a size of 40 by 30 this is (20, 30)
            // before the matrix is applied.
            var pt = new _Point(this.get_width() / 2.0, this.get_height());
            // Only a transformation matrix is applied here, other attributes of the info: allowClipping & allowRotation are ignored forever.
            return _MatrixUtility._transformPoint(matrix, pt, null);
        }
        protected IMultiLineStringMetricsResult _measureMultiLineString(IRender render, string s, double width, TextOverflow overflow)
        {
            if (this.widthMeasuring == null)
                this.widthMeasuring = new _TextMetricsResult();
            return this.widthMeasuring.measureMultiLineString(render, s, width, overflow, null);
        }
        /// <summary>
        /// This will try refresh when necessary.
        /// </summary>
        public override void _renderRefresh(IRender render)
        {
            if (this.dirty)
                this._refresh(render);
            // Cleared in both branches, so a second call does nothing until the text changes.
            this.dirty = false;
        }
        public override void _refresh(IRender render)
        {
            // The begin and restore pair brackets the style change below, so the caller's render
            // state comes back afterwards.
            render.beginTransform();
            // Text is wrapped at a width of 38 and cut with an ellipsis.
            IMultiLineStringMetricsResult textbox = _measureMultiLineString(render, text, 38.0, TextOverflow.Ellipsis);
            // Stored as a clone, kept apart from the measuring result object.
            this.size = textbox.size.clone();

            var width = this.get_width();
            var height = this.get_height();
            IRectangle boundingRect = new _Rectangle(0, 0, width, height);

            // The box grows symmetrically. For example, text 50 wide on a balloon 40 wide gives a
            // left of -5 and a width of 50.
            if (textbox.size.width > width)
            {
                boundingRect.left -= (textbox.size.width - width) / 2.0;
                boundingRect.width = textbox.size.width;
            }
            if (textbox.size.height > height)
            {
                boundingRect.top -= (textbox.size.height - height) / 2.0;
                boundingRect.height = textbox.size.height;
            }

            _StyleUtility._applyAllStyle(render, this.makeTextStyle());

            var balloonBBox = this.get_balloonBBox();

            var matrix = new Matrix(null);
            matrix.translate(-balloonBBox.left, -balloonBBox.top);

            // The scale is the balloon size over the path box size; a box 46 wide on a balloon 23
            // wide gives scaleX 0.5.
            var scaleY = height / balloonBBox.height;
            var scaleX = width / balloonBBox.width;

            matrix.scale(scaleX, scaleY);

            render.restoreTransform();
            this.rectangle = boundingRect;
            this.matrix = matrix;
            // Kept for _contain, which needs label points in path coordinates.
            this.invMatrix = matrix.invert();
            this.dirty = false;
        }
        private double get_width() { return _OverlayConstants.PathBalloonSize.width; }
        private double get_height() { return _OverlayConstants.PathBalloonSize.height; }
        /// <summary>
        /// The centre of the fixed balloon size, used as the text anchor in _draw.
        /// </summary>
        private IPoint get_junctionPoint() { return new _Point(_OverlayConstants.PathBalloonSize.width / 2, _OverlayConstants.PathBalloonSize.height / 2); }
        private IRectangle get_balloonBBox()
        {
            var bboxCoords = _OverlayConstants.PathBalloonBBox;
            // The array is read as left, top, width, height, which matches the _Rectangle
            // constructor order used in _refresh.
            return new _Rectangle(bboxCoords[0], bboxCoords[1], bboxCoords[2], bboxCoords[3]);
        }
        public override void _draw(IRender render)
        {
            // The matrix is set only by _refresh, so nothing is drawn before the first refresh.
            if (this.matrix == null) return;

            render.beginTransform();
            var junction = this.get_junctionPoint();

            // Make background and text styles.
            var backgroundStyle = this.makeBackgroundStyle();
            var textStyle = this.makeTextStyle();

            var path = _PathBuilder._defaultPathBuilder._buildPathFromExpression("M49,36c12.704,0,23-10.296,23-23S61.704-10,49-10,26-0.197,26,12.507C26.006,25.178,36.302,35.475,49,36z");
            _StyleUtility._applyAllStyle(render, backgroundStyle);
            render.drawPath(path, default(PathFillType), default(LineCap), default(LineJoin), null, this.matrix);
            render.restoreTransform();
            render.beginTransform();
            // Centres the text on the junction. For example, a size of 30 by 14 at centre (20, 20)
            // gives a left of 5 and a top of 13.
            var position = new _Rectangle(junction.x - size.width / 2, junction.y - size.height / 2, size.width, size.height);
            _StyleUtility._applyAllStyle(render, textStyle);
            render.drawMultiLineString(text, position, TextOverflow.Ellipsis, HAlign.Center, null, null, null);
            render.restoreTransform();
        }
        public override bool _contain(IPoint pt)
        {
            var box = this._box();
            if (box != null)
            {
                // The left and top edges count as inside, while the right and bottom edges do not.
                if (pt.x >= box.left && pt.x < box.right && pt.y >= box.top && pt.y < box.bottom)
                {
                    pt = _MatrixUtility._transformPoint(this.invMatrix, pt, null);
                }
                else
                    return false;

                // The base test receives the point in path coordinates when it lies inside the
                // box.
                return base._contain(pt);
            }
            return false;
        }
    }
}
