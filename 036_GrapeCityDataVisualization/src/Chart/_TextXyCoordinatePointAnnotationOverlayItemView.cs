/*
 * Text annotation anchored at an x/y coordinate. Its text and style come from the overlay option,
 * overridden by inner properties. It builds a _PositionTextAnnotation and keeps a list of grouped
 * child views that are laid out with it. During layout, base._layoutContent places the own
 * annotation first, with its width capped at the plot width by _beforeAnnotationLayout.
 * _layoutGroup then lays out the grouped views and shifts them and the annotation together along
 * the text's direction.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Text.Json;
using IRender = GrapeCity.DataVisualization.Chart.IRender;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _TextXyCoordinatePointAnnotationOverlayItemView : _XyCoordinateValueCartesianAnnotationOverlayItemView, ITextXyCoordinateValueCartesianAnnotationOverlayItemView
    {
        public _TextXyCoordinatePointAnnotationOverlayItemView(ICartesianAnnotationOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, string groupName)
            : base(overlayView, overlayGroupView)
        {
            this._groupedViews = new List<IGroupedTextXyCoordinateValueCartesianAnnotationOverlayItemView>();
            this._groupNameValue = groupName;
        }

        /// <summary>
        /// Takes the inner "text" property with the option's text as fallback, then turns it into a
        /// string or null.
        /// </summary>
        public string text => _AnyTypeUtility._toStringOrNull(_innerProperty("text", option112().text, true));

        public ITextStyleOption textStyle
        {
            get
            {
                // Returns null when no inner "textStyle" exists, so callers skip that override.
                // Otherwise it wraps the value in a new _TextStyleOption.
                var innerOption = _innerProperty("textStyle", null, true);
                if (innerOption == null){
                    return null;
                }
                var style = new _TextStyleOption();
                style.assign(innerOption);
                return style;
            }
        }

        #region in-direct child overlay item group management

        private readonly List<IGroupedTextXyCoordinateValueCartesianAnnotationOverlayItemView> _groupedViews;

        private readonly string _groupNameValue;

        public List<IGroupedTextXyCoordinateValueCartesianAnnotationOverlayItemView> _getGroupedViews()
        {
            // Returns the field itself, so changes made by callers reach _layoutGroup directly.
            return this._groupedViews;
        }

        public string _groupName()
        {
            return this._groupNameValue;
        }

        public void _attach(IGroupedTextXyCoordinateValueCartesianAnnotationOverlayItemView itemView)
        {
            // Null views and views already in the list are ignored, so each grouped view is laid
            // out and translated once per pass.
            if (itemView != null && this._groupedViews.indexOf(itemView) == -1)
            {
                this._groupedViews.push(itemView);
            }
        }

        #endregion

        #region host attachment

        public AttachmentAgentManager _hostAttachmentManager()
        {
            return new AttachmentAgentManager(new AttachmentAgent[]
            {
                new _CartesianCoordinatePointTextAnnotationOverlayItemViewAttachmentAgent(this),
            });
        }

        #endregion
        #region option

        public ITextOverlayOption option112()
        {
            // The `as` cast gives null when the overlay option is not an ITextOverlayOption.
            return _ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as ITextOverlayOption;
        }

        #endregion
        #region layout
        public _PositionTextAnnotation _positionTextAnnotation()
        {
            return _annotation as _PositionTextAnnotation;
        }

        protected override IAnnotation _createAnnotation()
        {
            // Overflow and alignment come from the option's text style, and position, placement,
            // angle and width from the option itself.
            return new _PositionTextAnnotation(option112().textStyle.overflow, option112().textStyle.alignment)
            {
                position = option112().position,
                placement = option112().placement,
                rotate = option112().angle,
                fixedWidth = option112().width,
            };
        }

        IStyle _linkeInternalStyleModel;

        IStyle _linkeStyle()
        {
            if (_linkeInternalStyleModel == null)
            {
                // Built on first use and cached, so the overlay option's style is read only once
                // per view.
                this._linkeInternalStyleModel = _StyleUtility._buildStyle(null, "stroke", null, "stroke_width", 0, null, null);
                _OptionUtility._applyStyleOption(this._linkeInternalStyleModel, _ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption().style);
            }
            return this._linkeInternalStyleModel;
        }

        protected override void _customizeAnnotationStyle(IAnnotation annotation)
        {
            // Works on _cloneOf's result rather than on the cached model, which every annotation
            // of this view shares.
            var linkStyle = _StyleCloneMaker._styleCloneMaker._cloneOf(this._linkeStyle());

            {
                // The defaults come first. The option text style, the data-point style model and
                // the instance textStyle are then applied in that order, so later sources take
                // over where they set a value.
                linkStyle.textFill = "#000000";
                linkStyle.fontSize = "12";
                _OptionUtility._applyTextStyleOption(linkStyle, this.option112().textStyle);
                _OptionUtility._applyDataPointStyleOption(linkStyle, this._internalStyleOptionModel);
                _OptionUtility._applyTextStyleOption(linkStyle, this.textStyle);
                annotation._applyCustomStyle(linkStyle);
                return;
            }
        }

        protected override void _customizeAnnotation(IAnnotation annotation)
        {
            var annotationInner = annotation as _PositionTextAnnotation;
            var text = this.text;
            // Excel-style expressions go through _parseExcelExpression. Any other text has its
            // bound values resolved against the parent view.
            if (_OverlayExpression._isExcelExpression(text))
            {
                annotationInner.text = this._parseExcelExpression(text);
            }
            else
            {
                annotationInner.text = AnnotationLib._parseTextBoundValues(this._getParentView(), text);
            }
        }
        #endregion
        #region layout
        protected override void _beforeAnnotationLayout()
        {
            // Keeps the text from growing wider than the plot area's rectangle.
            _positionTextAnnotation().maxWidth = _cartesianAnnotationOverlayView()._getCartesianPlotView()._rectangle().width;
        }

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            // The own annotation has to be laid out first, because _layoutGroup reads its shape.
            base._layoutContent(render, context);
            this._layoutGroup(render, context);
        }

        void _layoutGroup(IRender render, IRenderContext context)
        {
            foreach(var groupItemView in _groupedViews)
            {
                // Grouped views are laid out before the outer box is computed, so their current
                // boxes are used.
                groupItemView._layout(render, context);
            }
            var box = _positionTextAnnotation()._toShape();
            if (box == null)
            {
                // With no shape, the grouped views keep their positions and nothing is shifted.
                return;
            }
            var boxInner = _CartesianCoordinatePointTextAnnotationOverlayItemViewAttachmentAgent._calcOutterBox(box, this._groupedViews);

            var point = boxInner.center;
            var shape = default(_RectangleShape);
            {
                // A rectangle template is copied from the text annotation and resized to the
                // combined box. Laying it out shows where a box that size would be placed.
                var boundsShape = _PositionRectangleAnnotation._createTemplateFrom(this._positionTextAnnotation());
                boundsShape.width = boxInner.size.width;
                boundsShape.height = boxInner.size.height;
                boundsShape._layout(render, context);
                shape = boundsShape._toShape();
            }
            var spread = new Vector(Math.cos(box.angle), Math.sin(box.angle));
            var center = Vector.pointSub(point, shape.center);

            // The offset is the part of (combined centre minus template centre) that lies along
            // the text angle. For angle 0, with spread (1,0), combined centre (50,20) and template
            // centre (40,25), the difference is (10,-5) and the dot product is 10. The result is
            // an offset of (10,0), and the perpendicular part is dropped.
            var centerVector = center.dot(spread);
            var projectPoint = Vector.endPoint(point, spread, centerVector);


            var offsetX = projectPoint.x - point.x;
            var offsetY = projectPoint.y - point.y;

            // A zero offset leaves every transform unchanged.
            if (offsetX != 0 || offsetY != 0)
            {
                //layout self
                (this._positionTextAnnotation()._getMatrixTransformInfo() as IAnchoredTransformInfo).translate(offsetX, offsetY);
                //layout group
                foreach(var groupItemView in _groupedViews)
                {
                    // Each grouped view gets the same offset as the annotation, so the group keeps
                    // its layout relative to the text.
                    groupItemView._rectangleBoxTextSymbolAnnotation().__transformInfo().translate(offsetX, offsetY);
                }
            }
        }
        #endregion
    }
}
