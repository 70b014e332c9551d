/*
 * A data label drawn for a whole stacked bar cluster, built from a fixed text and a data label
 * option. Setting shape resolves an image through the plot definition's image provider and hands
 * it to the label content. Layout adds a connecting line when the option asks for one.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;


using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _BELROVANClusterLabelFrame : _BaseDataLabelFrame<IGCESLabelShapePrototype>
    {
        public IGCESDataLabelOption option { get; set; }

        private string _shape;
        public string shape
        {
            get { return this._shape; }
            set
            {
                // A null value is applied every time and clears the image. A non-null value equal
                // to the current one is skipped, so the image provider is not asked again.
                if (value == null || value != this._shape)
                {
                    this._shape = value;
                    if (value == null)
                    {
                        this._getContent()._setImageShape(null);
                    }
                    else
                    {
                        this._getContent()._setImageShape(_plotView._getDefinition()._imageProvider.getImageInfo(value));
                    }
                }
            }
        }

        private readonly IPlotView _plotView;

        /// <summary>
        /// The data label of a stacked cluster of bars: the given text, styled by the option, with
        /// the option's connecting line style.
        /// </summary>
        public _BELROVANClusterLabelFrame(IPlotView plotView, string text, IGCESDataLabelOption option)
            : base(plotView, () => text, option != null ? option.connectingLineStyle : null)
        {
            _plotView = plotView;
            this.option = option;
        }

        /// <summary>
        /// Runs the base layout first, then can only switch the connecting line on. A type other
        /// than Line leaves whatever the base layout set.
        /// </summary>
        public override void _layoutLabel(IRender render, IRenderContext context)
        {
            base._layoutLabel(render, context);
            if (this.option.connectingLineType == ConnectingLineType.Line)
            {
                this.showConnectingLine = true;
            }
        }
    }
}
