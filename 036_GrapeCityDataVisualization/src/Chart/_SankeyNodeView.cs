/*
 * Provides the shared behaviour of a Sankey node view: it holds the node's data value, its own
 * copies of the plot's node text and tooltip options, and a palette color, all set once in the
 * constructor from the owning plot's definition. Subclasses supply the shape, weight, index,
 * adorner points and tooltip text, and this class turns them into tooltip lookups, tooltip content
 * and a layered render style. The style option model and the adorner point list are created on
 * first read and cached. The adorner cache is cleared by _afterShapeChanged, so it is rebuilt from
 * the current shape. Hover and selection are plain flags that are read when the style is computed.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// @internal
    /// </summary>
    public abstract class _SankeyNodeView :
            _BaseView<ISankeyPlotView>,
            ISankeyNodeView, ISankeyNodeModel, IShowTooltipModel
    {
        public _SankeyNodeView(
            ISankeyPlotView ownerView,
            DataValueType value,
            ISankeyNodeStyleBuilder nodeStyleBuilder = null
        ) :
            base(ownerView)
        {
            _value = value;
            // When no builder is passed, a default _SankeyNodeStyleBuilder is used, so the color
            // and style calls below always have a builder.
            _nodeStyleBuilder = nodeStyleBuilder == null ?
                new _SankeyNodeStyleBuilder() :
                nodeStyleBuilder;
            // The text and tooltip options are cloned from the plot definition, so changing them
            // on one node does not change the options the plot shares; each stays null when the
            // plot defines none.
            _textOption = _initTextOption(_getSankeyPlotView()._getSankeyPlotDefinition());
            _tooltipOption = _initTooltipOption(_getSankeyPlotView()._getSankeyPlotDefinition());
            // The color is built last because the color builder receives this node, and by then
            // the value, builder and options are already set.
            _paletteColor = _nodeStyleBuilder._nodeColorBuilder._buildNodeColor(this);
        }

        protected void _afterShapeChanged()
        {
            // Dropping the cached points makes the next _getAdornerLocations call rebuild them
            // from the current shape, so this has to run whenever the node's shape changes.
            _adornerLocations = null;
        }

        public abstract double _weight();

        public abstract int _getIndex();

        public DataValueType value { get => _value; }

        public IPlotConfigTextOption text { get => _textOption; }

        public IPlotConfigTooltipOption tooltip { get => _tooltipOption; }


        public IDataPointStyleOption style
        {
            // The style model is created from the plot's node style option on first access and
            // reused after that, so edits made through it persist on this node.
            get
            {
                if (_style == null)
                {
                    _style = _createStyle();
                }
                return _style;
            }
        }

        public bool hover { get => _isHover(); set => _updateHover(value); }

        public bool selected { get => _isSelected(); set => _updateSelected(value); }

        public ElementType type => ElementType.SankeyNode;

        public IViewModel parent => _getSankeyPlotView();

        public DataValueType _value { get; private set; }

        public ISankeyNodeStyleBuilder _nodeStyleBuilder { get; private set; }

        public IPlotConfigTextOption _textOption { get; private set; }

        public IPlotConfigTooltipOption _tooltipOption { get; private set; }

        public IColor _paletteColor { get; private set; }

        public ISankeyPlotView _getSankeyPlotView() => _ownerView;

        public ISankeyNodeModel _toSankeyNodeModel() => this;

        public IDataPointStyleOption _internalStyle()
        {
            // This returns the style model only once it exists and reports a change; if style was
            // never read or nothing changed, callers get null.
            if (_style != null && _style._isChanged())
            {
                return _style;
            }
            return null;
        }

        public bool _isHover()
        {
            return _hover;
        }

        public void _updateHover(bool value)
        {
            if (_hover != value)
            {
                _hover = value;
            }
        }

        public List<IPoint> _getAdornerLocations()
        {
            if (_adornerLocations == null)
            {
                _adornerLocations = _createAdornerLocations();
            }
            return _adornerLocations;
        }

        public bool _isSelected()
        {
            return _selected;
        }

        public void _updateSelected(bool value)
        {
            if (_selected != value)
            {
                _selected = value;
            }
        }

        public void _applyConditionFormattingRule(IConditionalFormattingRule rule)
        {
            // The rule is evaluated against this node as its model, so it may change this node's
            // own options or style.
            rule._evaluate(this);
        }

        public void _afterApplyConditionFormattingRules()
        {
        }

        public bool contains(IPoint point)
        {
            // Any point counts as inside, so queryRelatedTooltipViewModel decides only by whether
            // tooltip content exists.
            return true;
        }

        public ITooltipContent _tooltipContent()
        {
            var html = _createTooltipHtmlContent(_tooltipOption);
            // A null or empty HTML string from the subclass means no tooltip, and the text style
            // is built only when there is content.
            if (html != null && html.Length > 0)
            {
                var style = _createTooltipTextStyle(_getSankeyPlotView()._getSankeyPlotDefinition(), _tooltipOption);
                return new _TextTooltipContent(html, style);
            }
            return null;
        }

        public IShowTooltipModel queryRelatedTooltipViewModel(double x, double y)
        {
            if (contains(new _Point(x, y)))
            {
                // The full tooltip content is built here only to test for null, then thrown away.
                if (_tooltipContent() != null)
                {
                    return this;
                }
            }
            return null;
        }

        public override IQueryInterface queryInterface(string name)
        {
            // These four names answer with this node itself; any other name is passed on to the
            // base view.
            if (name == "ISelectingView" || name == "ISankeyNodeView" || name == "ISelectingModel" || name == "ISankeyNodeModel")
            {
                return this;
            }
            return base.queryInterface(name);
        }

        List<IPoint> _adornerLocations;

        protected abstract IShape _shape();

        /// <summary>
        /// Each read builds a new one-item list around the subclass's shape, so changing the list
        /// does not affect the node.
        /// </summary>
        public List<IShape> shapes { get => new List<IShape>() { _shape() }; }

        bool _selected = false;

        bool _hover = false;

        protected abstract List<IPoint> _createAdornerLocations();

        _DataPointStyleOptionModel _style;

        _DataPointStyleOptionModel _createStyle()
        {
            var nodeOption = _getSankeyPlotView()._getSankeyPlotDefinition()._getSankeyPlotConfigOption().node;
            // Without a node option in the plot config, a model with a null style is still
            // returned, so style never yields null.
            if (nodeOption != null)
            {
                return new _DataPointStyleOptionModel(nodeOption.style);
            }
            return new _DataPointStyleOptionModel(null);
        }

        IPlotConfigTextOption _initTextOption(ISankeyPlotDefinition plot)
        {
            var textOption = plot._getNodeTextOption();
            if (textOption != null)
            {
                // The clone is cast with as, so a clone of another type gives null rather than an
                // exception.
                return _PlotConfigTextOptionCloneMarker._plotConfigTextOptionCloneMarker._cloneOf(textOption) as IPlotConfigTextOption;
            }
            return null;
        }

        IPlotConfigTooltipOption _initTooltipOption(ISankeyPlotDefinition plot)
        {
            var tooltipOption = plot._getNodeTooltipOption();
            if (tooltipOption != null)
            {
                return _PlotConfigTooltipOptionCloneMarker._plotConfigTooltipOptionCloneMarker._cloneOf(tooltipOption);
            }
            return null;
        }

        /// <summary>
        /// calculate the style by priority:
        /// default, then selected or unselected (when the plot area has a selection), then hover
        /// </summary>
        protected IStyle _calculateStyle(ISankeyNodeStyleBuilder nodeStyleBuilder, ISankeyNodeView nodeView, IRenderContext context)
        {
            // The layers are applied in order, and later ones override earlier ones. For example,
            // with a selection in the plot area, a selected node that is also hovered gets the
            // default style, then the selected style, then the hover style, while
            // unpickedNodeStyle stays null.
            var nodeStyle = nodeStyleBuilder._buildNodeStyle(nodeView);
            IStyle pickedNodeStyle = null;
            IStyle unpickedNodeStyle = null;
            IStyle hoverNodeStyle = null;
            // With no selection anywhere in the plot area, neither the selected nor the unselected
            // layer is built, so a node gets only its default style and, if hovered, the hover
            // style.
            if (context.hasSelectionInPlotArea)
            {
                // context.selected also counts, so the render context can give a node the selected
                // layer even when its own flag is false.
                if (_isSelected() || context.selected)
                {
                    pickedNodeStyle = nodeStyleBuilder._buildNodeSelectedStyle(this);
                }
                else
                {
                    unpickedNodeStyle = nodeStyleBuilder._buildNodeUnselectedStyle(this);
                }
            }

            if (_isHover())
            {
                hoverNodeStyle = nodeStyleBuilder._buildNodeHoverStyle(nodeView);
            }

            var allStyle = _StyleUtility._buildStyle();
            _StyleUtility._applyAllStyle(allStyle, nodeStyle);
            _StyleUtility._applyAllStyle(allStyle, pickedNodeStyle);
            _StyleUtility._applyAllStyle(allStyle, unpickedNodeStyle);
            _StyleUtility._applyAllStyle(allStyle, hoverNodeStyle);

            return allStyle;
        }

        IStyle _createTooltipTextStyle(ISankeyPlotDefinition plot, IPlotConfigTooltipOption tooltipOption)
        {
            // The default text style is cloned, so the shared default is left unchanged. The
            // layers then go, from lowest to highest priority: root fill and line, root text,
            // tooltip fill and line, plot text, tooltip text.
            var textStyle = _StyleCloneMaker._styleCloneMaker._cloneOf(_ViewUtility._defaultTextStyle());
            var rootOption = plot._dvConfigOption;
            _OptionUtility._applyFillStyleFromStyleOption(textStyle, rootOption.style);
            _OptionUtility._applyLineStyleFromStyleOption(textStyle, rootOption.style);
            _OptionUtility._applyTextStyleOption(textStyle, rootOption.textStyle);
            _OptionUtility._applyFillStyleFromStyleOption(textStyle, tooltipOption.style);
            _OptionUtility._applyLineStyleFromStyleOption(textStyle, tooltipOption.style);
            _OptionUtility._applyTextStyleOption(textStyle, plot._plotConfigOption.textStyle);
            _OptionUtility._applyTextStyleOption(textStyle, tooltipOption.textStyle);

            return textStyle;
        }

        protected string _toHtml(string str)
        {
            // Null or whitespace-only input gives an empty string. For "a\nb", two lines are
            // built, and each line's pieces from StringObject._parse are appended between
            // _startLine and _endLine.
            if (str != null && str.trim().Length > 0)
            {
                var arr = str.split("\n");
                var builder = new _ContentHtmlBuilder();
                foreach (var f in arr)
                {
                    builder._startLine();
                    foreach (var obj in StringObject._parse(f))
                    {
                        builder._append(obj);
                    }
                    builder._endLine();
                }
                return builder._html();
            }
            return "";
        }

        /// <summary>
        /// 被重写
        /// </summary>
        protected abstract string _createTooltipHtmlContent(IPlotConfigTooltipOption tooltipOption);
    }

}
