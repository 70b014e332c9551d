using GrapeCity.DataVisualization.Chart;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    /// <summary>
    /// Plugin that supplies the chart with a calculation engine whose rule conditions are evaluated
    /// by the report expression engine against the given context.
    /// </summary>
    internal class CalculateEnginePlugin : ICalculationEngineBuilder
    {
        private IEvaluationContext _evalContext;
        private string _name;
        private string _type;
        private double _priority;

        /// <summary>
        /// Constructor of CalculateEnginePlugin
        /// </summary>
        /// <param name="context">The evaluation context</param>
        public CalculateEnginePlugin(IEvaluationContext context)
        {
            this._name = "CustomCalculationEngine";
            this._type = "CalculationEngine";
            this._evalContext = context;
        }
        /// <summary>
        /// Implementation of ICalculationEngineBuilder.buildCalculationEngine interface
        /// </summary>
        /// <param name="type">build type</param>
        /// <param name="proxy">proxy can interact with plugin </param>
        /// <returns>a custom calculation engine plugin</returns>
        public ICalculationEngine buildCalculationEngine(string type, ICalculationEngineProxy proxy)
        {
            // A new engine is built on every call, each bound to the proxy passed in and sharing
            // the one evaluation context held here.
            return new ConditionCalculateEngine(proxy, _evalContext);
        }

        /// <summary>
        /// Implementation of IPlugin interface
        /// </summary>
        string IPlugin.type => _type;

        /// <summary>
        /// Implementation of IPlugin interface
        /// </summary>
        string IPlugin.name => _name;

        /// <summary>
        /// Implementation of IPlugin interface
        /// </summary>
        public double priority => _priority;

        /// <summary>
        /// Implementation of IQueryInterface interface
        /// </summary>
        /// <param name="name">plugin interface name</param>
        /// <returns>return current object</returns>
        public IQueryInterface queryInterface(string name)
        {
            // Only these two interface names resolve to this object; any other name gets null.
            if (name == "ICalculationEngineBuilder" || name == "IPlugin")
            {
                return this;
            }
            return null;
        }
    }

    /// <summary>
    /// Evaluates a chart rule expression and reports the outcome to the proxy.
    /// </summary>
    internal class ConditionCalculateEngine : ICalculationEngine
    {
        private ICalculationEngineProxy _proxy;
        private IExpressionContext _context;
        public ConditionCalculateEngine(ICalculationEngineProxy calcProxy, IExpressionContext context)
        {
            _proxy = calcProxy;
            // Wraps the report context so that expressions can also reach "Chart" and the plot
            // value functions of this proxy.
            _context = new ChartRulesExpressionContext(context, calcProxy);
        }

        public void evaluate(string condition, string expression)
        {
            // The expression is parsed and compiled again on every call and runs against an empty
            // record set, so it can only read values through the context.
            var parsedValue = Eval.Compile(ExpressionInfo.Parse(expression, ExpressionResultType.Dynamic), null).Invoke(new Eval.Context(RecordSet.Empty, _context)).ToObject();
            //check whether a parsedValue is a boolean or not
            if (parsedValue is bool)
            {
                var resultValue = (bool)parsedValue;
                // The callback fires only for a boolean result; any other result type leaves the
                // proxy without an answer.
                _proxy.resultCallback(resultValue);
            }
        }
    }
}
