/*
 * Describes one data point as a chart view. It links back to its plot view and lays itself out
 * with a render and a render context. It carries x and y coordinate lists, style options for the
 * normal, selected and unselected states, and data label, tooltip and shape objects. It also
 * exposes its data item, data slices and aggregated values. Through its inherited interfaces, one
 * implementation also takes the hover, selection, identity, legend, animation, view model and
 * conditional formatting roles.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IPointView : IView, IQueryInterface, IHoverView, IAdornerSelectingView, ISelectingView, IIdentityView, ISupportConditionalFormattingRuleView, ISupportLegendColorView, ISupportLegendShapeView, ISupportLegendSizeView, ISupportLegendLightnessView, ISupportLegendBackgroundColorView, IAnimationView, IViewModel
    {
        IPlotView _getPlotView();

        void _layout(IRender render, IRenderContext context);

        /// <summary>
        /// _legendFiltered is a read-write flag, kept apart from the _isFiltered query declared
        /// below.
        /// </summary>
        bool _legendFiltered { get; set; }

        bool _isFiltered();

        IDataLabelOption _getTextOption();

        /// <summary>
        /// 'floated' is true when 'position' of shape === 'float'
        /// </summary>
        bool _floated { get; set; }

        double _scale { get; set; }

        /// <summary>
        /// The x and y coordinate lists are exposed as getter and setter method pairs, and each
        /// setter takes a whole List&lt;double&gt;.
        /// </summary>
        List<double> _getXs();
        void _setXs(List<double> xs);

        List<double> _getYs();
        void _setYs(List<double> ys);

        /// <summary>
        /// The style defined in 'CartesianPointViewData'
        /// </summary>
        IStyle _externalStyle { get; set; }

        // The Id of Chart.Core.PointView isn't to be unique but rathor
        // an identity of the model it projects, so, there's no 'setId()' here.
        new void cloneId(IPointView source);

        IModelProxy _modelProxy();

        AttachmentAgentManager _getAttachmentAgentManager();

        IDataLabelContent _dataLabel();

        /// <summary>
        /// The instance parameter is optional and defaults to null, so callers may omit it.
        /// </summary>
        IDataLabelView _dataLabelView(IDataLabelView instance = null);

        IShape _backgroundShape();

        /// <summary>
        /// These three accessors return IDataPointStyleOption for the normal, selected and
        /// unselected states. The public style property uses the same type, while selectedStyle and
        /// unselectedStyle below use ISelectionStyleOption.
        /// </summary>
        IDataPointStyleOption _internalStyle();

        IDataPointStyleOption _internalSelectedStyle();

        IDataPointStyleOption _internalUnselectedStyle();

        ITooltipContent _tooltipContent();

        string _createTooltipHtmlContent(IPlotConfigTooltipOption option);

        IShowTooltipModel queryRelatedTooltipViewModel(double x, double y);

        bool contains(IPoint point);

        IPointLayoutListView _pointLayoutListView();

        IShape _shape();

        IDataLabelView _createDataLabelView(IPlotConfigTextOption option);

        double _getStyleSymbolSize();

        string _getStyleSymbolShape();

        /// <summary>
        /// Background colour and stroke width each have three getters, one per state, in the same
        /// normal, selected and unselected order as the internal style accessors.
        /// </summary>
        IColorOption _getStyleBackgroundColor();

        IColorOption _getSelectedStyleBackgroundColor();

        IColorOption _getUnselectedStyleBackgroundColor();

        IStrokeWidthOption _getStyleStrokeWidth();

        IStrokeWidthOption _getSelectedStyleStrokeWidth();

        IStrokeWidthOption _getUnselectedStyleStrokeWidth();

        IColor _getPointColor();

        /// <summary>
        /// _toLines returns a List&lt;string&gt;, and _toHtml returns one string for the same kind
        /// of input.
        /// </summary>
        List<string> _toLines(string str);
        string _toHtml(string str);

        IStyle _calculateStyle(IRenderContext context);

        /// <summary>
        /// item maps field name strings to DataValueType values and is read-only through this
        /// interface.
        /// </summary>
        Dictionary<string, DataValueType> item { get; }
        IDataPointStyleOption style { get; }
        ISelectionStyleOption selectedStyle { get; }
        ISelectionStyleOption unselectedStyle { get; }
        IDataLabelOption text { get; }
        IPlotConfigTooltipOption tooltip { get; }

        /// <summary>
        /// additionalKind is the only settable string on the point view.
        /// </summary>
        string additionalKind { get; set; }

        bool _isEmptyModel();

        /// <summary>
        /// 获取一个已经聚合过的值。
        /// 如果要获取的值原本就存在，则直接返回。
        /// 如果原本为空，则按照 配置中的聚合方式 执行聚合后返回。
        /// 如果指定了aggregate，给出的结果为强制进行该聚合计算的结果。
        /// </summary>
        /// <param name="dataField"></param>
        /// <param name="aggregate">取值时强制使用的聚合方式</param>
        /// <returns></returns>
        DataValueType _getAggregateValue(IDataField dataField, Aggregate? aggregate);

        /// <summary>
        /// _dataIndex is declared as a double, not an integer type.
        /// </summary>
        IDataSlices _dataSlices { get; }

        double _dataIndex { get; }
    }
}
