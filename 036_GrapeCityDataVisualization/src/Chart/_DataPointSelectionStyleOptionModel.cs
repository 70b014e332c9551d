/*
 * Selection style model that adds an adorners flag to the data point style model. The constructor
 * copies the flag from a source option, the property setter notifies listeners, and the underscore
 * accessors read and write the field directly.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _DataPointSelectionStyleOptionModel : _DataPointStyleOptionModel, GrapeCity.DataVisualization.Options.ISelectionStyleOption, GrapeCity.DataVisualization.Options.IDataPointStyleOption, GrapeCity.DataVisualization.Options.IOption, GrapeCity.DataVisualization.Options.IInternalSelectionStyleOption, GrapeCity.DataVisualization.Options.IInternalDataPointStyleOption
    {
        public static _DataPointSelectionStyleOptionModel _buildEmptySelectionStyleOption()
        {
            return new _DataPointSelectionStyleOptionModel(null);
        }

        private bool _adorners;

        public bool adorners
        {
            get
            {
                return _adorners;
            }
            set
            {
                // Only a real change raises the property-changed notification, so assigning the
                // current value again is silent.
                if (_adorners != value)
                {
                    _adorners = value;
                    _onPropertyChanged(nameof(adorners));
                }
            }
        }

        public bool _getAdorners()
        {
            return _adorners;
        }

        /// <summary>
        /// Writes the field without raising any change notification, unlike the adorners setter.
        /// </summary>
        public void _setAdorners(bool value)
        {
            _adorners = value;
        }

        public _DataPointSelectionStyleOptionModel(GrapeCity.DataVisualization.Options.ISelectionStyleOption option) : base(option)
        {
            if (option != null)
            {
                _adorners = option.adorners;
            }
        }
    }
}
