/*
 * Describes one slice of overlay input: a list of point views, the name of the value field to read
 * from them, an optional owning series, and the isLower and isRange flags. The flags are set at
 * construction and can be changed later through the properties. The detail key is read from the
 * series' data model and is null when the slice has no series. _CartesianOverlayDataSlicer builds
 * slices with no series when it pools points from several series.
 */
namespace GrapeCity.DataVisualization.Chart {
    public class _CartesianOverlayDataSlice {
        private bool _isLower;
        private bool _isRange;
        private readonly System.Collections.Generic.List<ICartesianPointView> _pointViewList;
        private readonly string _valueFieldName;
        private readonly ICartesianSeriesView _ownerSeriesView;
        public bool isLower {
            get {
                return this._isLower;
            }
            set {
                this._isLower = value;
            }
        }
        public bool isRange {
            get {
                return this._isRange;
            }
            set {
                this._isRange = value;
            }
        }
        /// <summary>
        /// The list is kept by reference, so later changes to the caller's list show through
        /// _pointViews. Leaving seriesView as null makes _detailKey return null.
        /// </summary>
        public _CartesianOverlayDataSlice(System.Collections.Generic.List<ICartesianPointView> pointViews, string valueField, ICartesianSeriesView seriesView = null, bool isLower = false, bool isRange = false) {
            this._pointViewList = pointViews;
            this._valueFieldName = valueField;
            this._ownerSeriesView = seriesView;
            this.isRange = isRange;
            this.isLower = isLower;
        }
        public System.Collections.Generic.List<ICartesianPointView> _pointViews() {
            return this._pointViewList;
        }
        public GrapeCity.DataVisualization.Options.DataValueType _detailKey() {
            return _getDetailKey(_seriesView());
        }
        public ICartesianSeriesView _seriesView() {
            return this._ownerSeriesView;
        }
        public string _valueField() {
            return this._valueFieldName;
        }
        /// <summary>
        /// Static, so a detail key can be read from a series without building a slice; a null
        /// series yields null.
        /// </summary>
        public static GrapeCity.DataVisualization.Options.DataValueType _getDetailKey(ICartesianSeriesView seriesView) {
            if (seriesView != null) {
                return seriesView._getCartesianSeriesDataModel()._detail();
            }
            return null;
        }
    }
}
