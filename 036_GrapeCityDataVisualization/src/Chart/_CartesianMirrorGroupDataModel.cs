/*
 * Extends a Cartesian group with a mirror detail value, a direction flag and a link to a paired
 * mirror group. The detail value and the flag are fixed at construction, while the link starts
 * null and is set afterwards through _mirrorGroup.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianMirrorGroupDataModel : _CartesianGroupDataModel, ICartesianMirrorGroupDataModel
    {
        #region 变量
        private readonly IDetailValue mirrorDetailValue;
        private readonly bool isForwardDirection;
        private ICartesianMirrorGroupDataModel mirrorGroup;
        #endregion
        #region 构造
        public _CartesianMirrorGroupDataModel(
            ICartesianPlotDataModel plot, 
            IDimension xDimension, 
            IDimension yDimension, 
            IEncodingDefinition xDefinition, 
            IValueEncodingDefinition valueDefinition, 
            IDataSlices dataSlices, 
            IDetailValue mirrorDetailValue, 
            bool isForwardDirection) : 
            base(plot, xDimension, yDimension, xDefinition, valueDefinition, dataSlices)
        {
            // Callers must assign the paired group before reading it; until then _mirrorGroup is
            // null.
            _mirrorGroup = null;
            this.mirrorDetailValue = mirrorDetailValue;
            this.isForwardDirection = isForwardDirection;
        }
        #endregion

        public ICartesianMirrorGroupDataModel _mirrorGroup
        {
            get { return mirrorGroup; }
            set { mirrorGroup = value; }
        }

        /// <summary>
        /// Returns the detail value given to the constructor.
        /// </summary>
        public IDetailValue _mirrorDimension()
        {
            return mirrorDetailValue;
        }
        public bool _isForwardDirection()
        {
            return isForwardDirection;
        }
    }
}
