/*
 * Represents one rectangular node of an XY Sankey plot. It stores the rectangle it is given during
 * layout, draws that rectangle with optional rounded corners from the plot's node options,
 * hit-tests against it, and offers its four corners as adorner locations. Its weight comes from
 * the flows in its _incomes and _outcomes lists. The same lists drive the default tooltip
 * template, which the template engine parses and evaluates against a proxy of the node. Drawing
 * and hit-testing have nothing to work with until _setRectangle, called through _layout, has
 * supplied a rectangle.
 */
using String = System.String;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
using Extensions = GrapeCity.DataVisualization.TypeScript.Extensions;

namespace GrapeCity.DataVisualization.Chart
{    
    public class _SankeyXyNodeView : _SankeyNodeView, ISankeyXyNodeView
    {
        /// <summary>
        /// Assigned only through _setRectangle, and null until layout has run.
        /// </summary>
        private IRectangle _rectangle;

        public _SankeyXyNodeView(ISankeyXyPlotView ownerView, DataValueType value, ISankeyNodeStyleBuilder nodeStyleBuilder = null)
            : base(ownerView, value, nodeStyleBuilder)
        {
            // Both flow lists start empty; the weight and the default tooltip read whatever flows
            // are added to them later.
            this._incomes = new List<ISankeyXyFlowView>();
            this._outcomes = new List<ISankeyXyFlowView>();
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            IStyle style = default(IStyle);
            ISankeyNodeOption node = default(ISankeyNodeOption);

            // Nothing is drawn until a rectangle has been assigned.
            if (this._rectangle == null)
                return;

            render.beginTransform();

            node = this._sankeyPlotView()._sankeyPlotDefinition()._getSankeyPlotConfigOption().node;

            style = base._calculateStyle(this._nodeStyleBuilder, this, context);
            _StyleUtility._applyStyle(render, style);

            IBorderRadiusOption borderRadiusOption = node != null ? node.borderRadius : null;

            // When the plot has no node options, the border-radius option is null; a null path
            // from the builder falls back to a plain rectangle.
            IPath path = _PathUtility._buildRectangleWithBorderRadius(_rectangle.left, _rectangle.top, _rectangle.width, _rectangle.height, borderRadiusOption);
            if (path != null)
            {
                render.drawPath(path);
            }
            else
            {
                render.drawRect(_rectangle.left, _rectangle.top, _rectangle.width, _rectangle.height);
            }

            render.restoreTransform();
        }

        protected override IShape _shape()
        {
            IRectangle rectangle = this._rectangle;
            // Builds the shape from the rectangle's centre, width and height.
            return new _RectangleShape(rectangle.center.x, rectangle.center.y, rectangle.width, rectangle.height, 0);
        }

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // Nodes on another z level are never hit in this pass.
            if (this._zLevel != currentZLevel)
                return null;

            IRectangle rectangle = this._rectangle;

            if (rectangle != null && rectangle.contains(point))
            {
                HitTestResult result = new HitTestResult(point, this, this, ElementType.Rectangle);
                // A point inside the rectangle that the prediction rejects yields null at once,
                // without falling through to the base test.
                if (prediction != null && !prediction.predicate(result))
                    return null;

                return result;
            }

            // Points outside the rectangle, or any point before layout, are passed to the base hit
            // test.
            return base._hitTest(point, currentZLevel, prediction);
        }

        private double _calculateWeightIns()
        {
            double result = 0;
            foreach (ISankeyXyFlowView item in this._incomes)
            {
                // Flows with a null or NaN weight are skipped, so one missing value does not turn
                // the whole sum into NaN.
                if (item._weight != null && !Functions.isNaN(item._weight))
                    result += item._weight.Value;
            }

            return result;
        }

        private double _calculateWeightOuts()
        {
            double result = 0;
            foreach (ISankeyXyFlowView item in this._outcomes)
            {
                if (item._weight != null && !Functions.isNaN(item._weight))
                    result += item._weight.Value;
            }

            return result;
        }

        protected override List<IPoint> _createAdornerLocations()
        {
            var result = new List<IPoint>();
            var rectangle = this._rectangle;

            if (rectangle != null)
            {
                // Corners are listed top-left, bottom-left, top-right, bottom-right; with no
                // rectangle the list is empty.
                result.push(new _Point(rectangle.left, rectangle.top));
                result.push(new _Point(rectangle.left, rectangle.bottom));
                result.push(new _Point(rectangle.right, rectangle.top));
                result.push(new _Point(rectangle.right, rectangle.bottom));
            }

            return result;
        }

        protected override String _createTooltipHtmlContent(IPlotConfigTooltipOption tooltipOption)
        {
            // With no tooltip option there is no tooltip; an explicit template wins over the
            // generated default.
            String template = this._getTooltipTemplate(tooltipOption);
            if (template == null)
                return null;

            _TemplateSyntaxEngine templateEngine = _TemplateSyntaxEngine._defaultSyntaxEngine();
            ITemplateSyntaxExpression parsedExpression = templateEngine.parse(template);

            // The template is evaluated against a proxy of this node with the plot definition's
            // plugins available, and the text that results is converted to HTML.
            _SankeyXyNodeTooltipTextProxy obj = new _SankeyXyNodeTooltipTextProxy(this);
            ISankeyXyPlotView iSankeyXyPlotView = this._sankeyPlotView();
            List<IConfigPluginOption> plugins = iSankeyXyPlotView._getDefinition()._plotConfigOption.plugins;
            PluginCollection pluginCollection = iSankeyXyPlotView._getDefinition()._pluginCollection;

            String text = templateEngine.evaluate(parsedExpression, obj, plugins, pluginCollection);
            return this._toHtml(text);
        }

        private String _getTooltipTemplate(IPlotConfigTooltipOption tooltipOption)
        {
            if (tooltipOption != null)
            {
                if (tooltipOption.template != null)
                    return tooltipOption.template;

                return this._generateDefaultTooltipTemplate(this._incomes, this._outcomes);
            }
            return null;
        }

        private String _generateDefaultTooltipTemplate(List<ISankeyXyFlowView> incomes, List<ISankeyXyFlowView> outcomes)
        {
            var strs = new List<String>();
            // Adds one fixed fragment per incoming flow that carries placeholders such as $source0
            // and $source0Weight for the first flow.
            for (int i = 0; i < incomes.Count; i++)
            {
                String text = "$source" + Extensions.toString(i);
                String text2 = "$source" + Extensions.toString(i) + "Weight";
                strs.push(new String[]
                {
                    "\x0025\u0029\x0028\x002b\x007d\x0040\x0026\x0023\x0032\x0037\x0020\x003b\x0026\x0023\x0031\x0030\x0030\x003b\u007c\x0073 \u006d" + text + "\u0073 \u006d\u0073 \u006d:\u0029\x0026\x0023\x0031\x0030\x0030\x003b\x0028\x0025\x0023\x0040\x0038 \u007d\u0024\x0054\x0025\x005b\u0073\u0029\u006d(\u0029\u006d" + text2
                });
            }

            // A single fixed separator fragment goes between the source and target entries, even
            // when either list is empty.
            strs.push(new String[]
            {
                "\x0026\x0023\x0031\x0036\x0030\x003b\x0026\x0023\x0031\x0036\x0030\x003b\x0026\x0023\x0031\x0036\x0030\x003b\x0026\x0023\x0031\x0036\x0030\x003b\x0026\x0023\x0031\x0036\x0030\x003b\x0026\x0023\x0031\x0036\x0030\x003b\x003c\x0062\x0072\x0020\u002f\x003e"
            });

            // strs1 refers to the same list as strs, so target entries follow the separator; 2
            // incomes and 1 outcome give 4 fragments joined with no delimiter.
            List<String> strs1 = strs;
            for (int j = 0; j < outcomes.Count; j++)
            {
                String str2 = "$target" + Extensions.toString(j);
                String str3 = "$target" + Extensions.toString(j) + "Weight";

                strs1.push(new String[]
                {
                    "\x0025\u0029\x0028\x002b\x007d\x0040\x0026\x0023\x0032\x0037\x0020\x003b\x0026\x0023\x0031\x0030\x0030\x003b\u007c\x0073 \u006d" + str2 + "\u0073 \u006d\u0073 \u006d:\u0029\x0026\x0023\x0031\x0030\x0030\x003b\x0028\x0025\x0023\x0040\x0038 \u007d\u0024\x0054\x0025\x005b\u0073\u0029\u006d(\u0029\u006d" + str3
                });
            }

            return strs.join("");
        }

        public void _layout(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // Layout only stores the given rectangle; going through _setRectangle also fires the
            // shape-change notification.
            this._setRectangle(rectangle);
        }

        public List<ISankeyXyFlowView> _incomes { get; private set; }

        public List<ISankeyXyFlowView> _outcomes { get; private set; }

        public ISankeyXyPlotView _sankeyPlotView()
        {
            // Null when the owner is not an XY Sankey plot view.
            return this._ownerView as ISankeyXyPlotView;
        }

        public IRectangle _getRectangle()
        {
            return this._rectangle;
        }

        public void _setRectangle(IRectangle rectangle)
        {
            this._rectangle = rectangle;
            // The notification runs after the assignment, so it sees the new rectangle.
            this._afterShapeChanged();
        }

        public override double _weight()
        {
            // Takes the larger of total inflow and total outflow; for example, incomes of 3 and 5
            // with one outcome of 4 give 8.
            return TypeScript.Math.max(this._calculateWeightIns(), this._calculateWeightOuts());
        }

        public override int _getIndex()
        {
            // Position of this node in the owner plot's list of node views.
            return this._sankeyPlotView()._nodeViews.indexOf(this);
        }

        public override IQueryInterface queryInterface(String name)
        {
            // Returns itself for one specific interface name and passes every other name to the
            // base class.
            if (name == "\x003f\x0031\x0034\x0035\x0039\u0032\x0030")
                return this;

            return base.queryInterface(name);
        }
    }
}
