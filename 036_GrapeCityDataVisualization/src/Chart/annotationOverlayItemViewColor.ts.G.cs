namespace GrapeCity.DataVisualization.Chart
{

    public class _AnnotationOverlayItemViewColorBuilder
    {
        readonly IAnnotationOverlayView _ref;
        public _AnnotationOverlayItemViewColorBuilder(IAnnotationOverlayView annotaionOverlayView)
        {
            _ref = annotaionOverlayView;
        }

        public bool _shouldApplyColorFromPalette()
        {
            if (_ref == null)
            {
                return false;
            }
            var option = _ref._getAnnotationOverlayDefinition()._getAnnotationOverlayOption();
            var type = option.type;
            if (type == Enums.AnnotationType.line)
            {
                return option.style == null
                    ? false
                    : option.style.stroke == null;
            }
            else if (type == Enums.AnnotationType.rectangle ||
                type == Enums.AnnotationType.ellipse)
            {
                return (option.style == null)
                    ? false
                    : (option.style.fill == null || option.style.stroke == null);
            }
            return false;
        }
    }
}
