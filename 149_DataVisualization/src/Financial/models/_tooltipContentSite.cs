/*
 * Supplies tooltip content for one stock point. The constructor fixes which tokens may be
 * resolved: all five price tokens when no tooltip template is configured, otherwise the distinct
 * fields of the tooltip encodings. template returns the configured template or builds a default
 * one from the encodings. fromToken then resolves each token the template names into a name/value
 * object read from the point.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using DataVisualization.options;
using DataVisualization.models;

namespace DataVisualization.Financial.models
{
    internal class _tooltipContentSite : IContentSite
    {
        private _StockPoint ___point;
        private List<string> ___tokens;

        public _tooltipContentSite(_StockPoint point)
        {
            ___point = point;
            IPlotOption optionPlot = ___point._series()._plot()._option();
            // With no template, the allowed tokens are the fixed five, whatever the tooltip
            // encodings hold.
            if (String.IsNullOrEmpty(optionPlot.config.tooltip.template)) {
                ___tokens = new List<string>() {
                    "date",
                    "high",
                    "low",
                    "open",
                    "close"
                };
                return;
            }
            ___tokens = new List<string>() {};
            List<_AggregateEncodingOption> encodings = optionPlot.encodings.tooltip;
            if (encodings.Count > 0) {
                foreach (_AggregateEncodingOption encoding in encodings) {
                    // Duplicate fields are added once, keeping first-seen order.
                    if (___tokens.IndexOf(encoding.field) == -1) {
                        ___tokens.Add(encoding.field);
                    }
                }
            }
        }

        public string template
        {
            get {
                IPlotOption optionPlot = ___point._series()._plot()._option();
                List<_AggregateEncodingOption> encodings = optionPlot.encodings.tooltip;
                // No tooltip encodings means no tooltip at all, even when a template is
                // configured.
                if (encodings == null || encodings.Count <= 0) {
                    return null;
                }
                string template = optionPlot.config.tooltip.template;
                if (String.IsNullOrEmpty(template)) {
                    return _defaultTemplate();
                }
                return template;
            }
        }

        public string defaultProperty
        {
            get {
                return "value";
            }
        }

        public List<LiteralToken> literalTokens
        {
            get {
                // A new list is built on each read, and no token has a default format.
                return new List<LiteralToken> {
                    new LiteralToken { name = "date", defaultFormat = null },
                    new LiteralToken { name = "high", defaultFormat = null },
                    new LiteralToken { name = "low", defaultFormat = null },
                    new LiteralToken { name = "open", defaultFormat = null },
                    new LiteralToken { name = "close", defaultFormat = null }
                };
            }
        }

        /// <summary>
        /// index is not read. A token outside the allowed list, or not one of the five known names,
        /// yields a name and value of empty strings.
        /// </summary>
        public object fromToken(string token, double index)
        {
            dynamic obj = new System.Dynamic.ExpandoObject();
            if (___tokens.IndexOf(token) != -1) {
                if (token == "date") {
                    MultiType date = ___point.date;
                    obj.name = "date";
                    // Dates stored as the core DateTime use its ToString; any other stored value
                    // falls back to the MultiType's own ToString.
                    obj.value = date.IsType<DataVisualization.core.DateTime>() ? date.GetValue<DataVisualization.core.DateTime>().ToString() : date.ToString();
                    return obj;
                } else if (token == "high") {
                    obj.name = "high";
                    obj.value = ___point.high;
                    return obj;
                } else if (token == "low") {
                    obj.name = "low";
                    obj.value = ___point.low;
                    return obj;
                } else if (token == "open") {
                    obj.name = "open";
                    obj.value = ___point.open;
                    return obj;
                } else if (token == "close") {
                    obj.name = "close";
                    obj.value = ___point.close;
                    return obj;
                }
            }
            obj.name = "";
            obj.value = "";
            return obj;
        }

        /// <summary>
        /// Only used when no template is set, so the allowed tokens are the fixed five and an
        /// encoding field outside them renders with an empty name and value.
        /// </summary>
        private string _defaultTemplate()
        {
            List<_AggregateEncodingOption> encodings = ___point._series()._plot()._option().encodings.tooltip;
            // date always leads, then each encoding field once. E.g. encodings high and low give
            // three lines, "{date.name}:{date.value}", "{high.name}:{high.value}" and
            // "{low.name}:{low.value}", joined by newlines.
            List<string> fields = new List<string> { "date" };
            if (encodings.Count > 0) {
                foreach (_AggregateEncodingOption encoding in encodings) {
                    if (fields.IndexOf(encoding.field) == -1) {
                        fields.Add(encoding.field);
                    }
                }
            }
            List<string> parts = fields.Select((string token) => {
                return "{" + token + ".name}:{" + token + ".value}";
            }).ToList();
            return String.Join("\n", parts);
        }
    }
}
