/*
 * Base definition for data-label overlays. It passes the plot definition, option and display to
 * the overlay base, exposes the option typed as IDataLabelOption, and leaves it to the subclass to
 * create the label view for a point.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseDataLabelDefinition<TOption>
        : _BaseOverlayDefinition<TOption>,
            IDataLabelDefinition
        where TOption : IDataLabelOption
    {
        public abstract IDataLabelView _getDataLabelView(IPointView pointView);

        public _BaseDataLabelDefinition(
            IPlotDefinition plotDefinition,
            TOption option,
            OverlayDisplay display
        ) : base(plotDefinition, option, display)
        {
        }

        public IDataLabelOption _getDataLabelOption()
        {
            return (IDataLabelOption)_option;
        }

        /// <summary>
        /// Virtual so a subclass can supply another clone maker; by default it returns one shared
        /// static instance.
        /// </summary>
        public virtual ICloneMaker<IDataLabelOption> dataLabelCloneMarker
        {
            get
            {
                return _DataLabelOptionCloneMaker._dataLabelOptionCloneMaker;
            }
        }
    }
}
