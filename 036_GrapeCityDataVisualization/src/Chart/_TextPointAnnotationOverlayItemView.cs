/*
 * Base item view that anchors one annotation to a Cartesian point view. The constructor creates
 * the annotation through the subclass hook and applies the option's offset when it parses as a
 * coordinate. It then binds to the point's attachment manager, and the point becomes the parent
 * view only if that binding succeeds. The identity comes from the point and owner ids. Base
 * readiness checks for layout and render apply in one bind state only.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public abstract partial class _TextPointAnnotationOverlayItemView : _AnnotationOverlayItemView
    {
        protected readonly ICartesianPointView _pointView;
        protected abstract IAnnotation _createAnnotation();

        public _TextPointAnnotationOverlayItemView(
            IAnnotationOverlayView overlayView,
            ICartesianPointView pointView
        ) : base(overlayView)
        {
            // Assigned before _createAnnotation runs, so an override can read the point view. The
            // override is called from this constructor, before any subclass constructor body, so
            // it must not rely on subclass fields.
            _pointView = pointView;
            _updateAnnotation(
                _createAnnotation()
            );
            {
                var offset = _ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption().offset;
                var coordinateOffset = AnnotationLib._parseCoordinateValue(offset);
                // When the offset does not parse, the annotation keeps the offsets it was created
                // with.
                if (coordinateOffset != null)
                {
                    _annotation.xOffset = coordinateOffset.x;
                    _annotation.yOffset = coordinateOffset.y;
                }
            }
            _bindPointView(pointView);
        }

        protected override string _createIdentityContent()
        {
            // The point id and the owner id are joined and passed through md5(), so the same point
            // under the same overlay view always gives the same identity.
            return $@"{_pointView._id()}{_ownerView._id()}".md5();
        }

        public IAnnotationOverlayView _textAnnotationOverlayView()
        {
            return _ownerView;
        }

        public void _bindPointView(ICartesianPointView pointView)
        {
            if (pointView != null)
            {
                var attachmentManager = pointView._getAttachmentAgentManager();
                if (_bindAttachmentManager(attachmentManager, _id()))
                {
                    // The parent view is set only when binding succeeds; otherwise it is left
                    // unchanged.
                    ___parentView = pointView;
                }
            }
        }

        protected override bool _isLayoutContextReady()
        {
            // In every other bind state, readiness is reported as true without the base checks.
            if (bindStateType == _IdentityViewBindStateType._AH)
            {
                return base._isLayoutContextReady();
            }

            return true;
        }

        protected override bool _isRenderContextReady()
        {
            if (bindStateType == _IdentityViewBindStateType._AH)
            {
                return base._isRenderContextReady();
            }

            return true;
        }
    }
}
