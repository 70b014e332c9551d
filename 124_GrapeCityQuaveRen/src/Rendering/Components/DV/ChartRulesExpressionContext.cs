using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    /// <summary>
    /// Expression context for chart rules: it adds the "Chart" variable and the CurrentValue,
    /// NextValue and PreviousValue functions, and passes everything else to the wrapped report
    /// context.
    /// </summary>
    internal class ChartRulesExpressionContext : IExpressionContext, IDynamicObject
    {
        private IExpressionContext _context;
        /// <summary>
        /// Allowed second arguments for the plot value functions, compared in lower case.
        /// </summary>
        private string[] plotValueFunctionsArguments = new string[] { "high", "low", "open", "close", "upper", "lower" };
        private string[] plotValueFunctions = new string[] { "currentvalue", "nextvalue", "previousvalue" };
        private QuaveRen.Expressions.Remote.GlobalDataTypes.DvChart _chartValues;
        public ChartRulesExpressionContext(IExpressionContext context, ICalculationEngineProxy proxy)
        {
            _context = context;
            _chartValues = new Expressions.Remote.GlobalDataTypes.DvChart(proxy);
        }

        /// <summary>
        /// Gets the culture to be used in the evaluation.
        /// </summary>
        /// <value>The culture used in the evaluation.</value>
        public System.Globalization.CultureInfo Culture => _context.Culture;

        /// <summary>
        /// Gets the value of a variable. Returns Nothing if no match is found. This function is automatically called by the <see cref="Eval" /> class as necessary.
        /// </summary>
        /// <param name="name">The class name of the variable to get.</param>
        /// <returns>The value of the variable. Returns Nothing if no match is found.</returns>
        public object GetValue(string name) =>
            name == "Chart" ? _chartValues : ((IDynamicObject)_context).GetValue(name);

        /// <summary>
        /// Calls an app-defined function.
        /// </summary>
        /// <param name="name">The name of the function.</param>
        /// <param name="args">The arguments to pass to the function.</param>
        /// <returns>The result of the function call.</returns>
        public object Invoke(string name, object[] args)
        {
            // Function names are matched case-insensitively, so "currentValue" and "CURRENTVALUE"
            // both land here.
            if (plotValueFunctions.Contains(name.ToLower()))
            {
                // A second argument outside the allowed list is rejected. With one argument the
                // field defaults to "value", and extra arguments beyond two are not checked.
                if (args.Length == 2 && !plotValueFunctionsArguments.Contains(args[1].ToString().ToLower()))
                {
                    throw new ArgumentException();
                }

                // The cast assumes the chart returns its plots as a List; any other collection
                // type throws here.
                var plots = (List<IPlotModel>)_chartValues.GetPlots();
                // Single throws when no plot, or more than one plot, has the name given in the
                // first argument, so plot names must be unique.
                var plotIndex = plots.IndexOf(plots.Where((plot) => plot.option.name == args[0].ToString()).Single());
                if (string.Equals(name, "CurrentValue", StringComparison.OrdinalIgnoreCase))
                {
                    return _chartValues
                        .GetPlotDataPointValue(plotIndex, "current", (args.Length > 1) ? args[1].ToString() : "value");
                }
                else if (string.Equals(name, "NextValue", StringComparison.OrdinalIgnoreCase))
                {
                    return _chartValues
                        .GetPlotDataPointValue(plotIndex, "next", (args.Length > 1) ? args[1].ToString() : "value");
                }
                else if (string.Equals(name, "PreviousValue", StringComparison.OrdinalIgnoreCase))
                {
                    return _chartValues
                        .GetPlotDataPointValue(plotIndex, "previous",
                        (args.Length > 1) ? args[1].ToString() : "value");
                }
            }
            // Unknown functions, and known names that fall through, go to the wrapped context.
            return ((IDynamicObject)_context).Invoke(name, args);
        }
    }
}
