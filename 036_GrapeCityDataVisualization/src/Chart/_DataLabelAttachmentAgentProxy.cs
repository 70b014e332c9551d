/*
 * Exposes the position and placement of a multifunctional data label option through
 * IAnnotationPosition. Both are read from the wrapped option on every access, so they follow later
 * changes to it.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    // 可以让其它非 ILegendPointView 的类(比如 _SeriesElement)得到  annotation 定位信息
    public class _DataLabelAttachmentAgentProxy : IQueryInterface, IAnnotationPosition
    {
        private readonly IMultiFunctionalDataLabelOption _option;
        public AnnotationPosition position
        {
            get
            {
                return _option.position;
            }
        }

        public Placement placement
        {
            get
            {
                return _option.placement;
            }
        }

        public _DataLabelAttachmentAgentProxy(IMultiFunctionalDataLabelOption option)
        {
            _option = option;
        }

        /// <summary>
        /// Answers only for the legend encoding definition builder name. Any other name yields
        /// null.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name == Interop._LegendEncodingDefinitionBuilderPlugin)
            {
                return this;
            }
            return null;
        }
    }
}
