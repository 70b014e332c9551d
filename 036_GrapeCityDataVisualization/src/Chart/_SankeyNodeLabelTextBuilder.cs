/*
 * Builds a Sankey node's label text from a template, using the option's own template or a default
 * one. The template is parsed and evaluated by the default syntax engine against a proxy for the
 * node and text option, with the plot's plugins available. The evaluated text is then split into
 * separate labels, each label is reduced to plain text, and the labels are joined again with a
 * separator character. A null option, an empty template or an empty label list gives null.
 */
using static GrapeCity.DataVisualization.Chart._HiddenNames;
using String = System.String;
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _SankeyNodeLabelTextBuilder : ISankeyNodeLabelTextBuilder
    {
        public string _buildNodeLabelText(ISankeyNodeView nodeView, IPlotConfigTextOption textOption)
        {
            var SankeyPlotView = nodeView._getSankeyPlotView();

            var template = _controlTemplateIfExistsOrDefault1(textOption);
            // A null text option reaches this point as a null template, so no label is built for
            // it.
            if (template == null || template == "") return null;

            var syntaxEngine = _TemplateSyntaxEngine._defaultSyntaxEngine();
            var expression = syntaxEngine.parse(template);
            var proxy = new _SankeyNodeLabelTextProxy(nodeView, textOption);
            var plugins = SankeyPlotView._getDefinition()._plotConfigOption.plugins;
            var pluginCollection = SankeyPlotView._getDefinition()._pluginCollection;
            var text = syntaxEngine.evaluate(expression, proxy, plugins, pluginCollection);

            var labels = _multiLabel(text);
            if (labels != null && labels.Count > 0)
            {
                return labels.join(MagicChar1);
            }
            return null;
        }

        String _controlTemplateIfExistsOrDefault1(IPlotConfigTextOption option)
        {
            if (option != null)
            {
                // A present option with no template falls back to the default, while a null option
                // gets no template at all.
                return option.template != null ? option.template :_defaultTemplate1();
            }
            return null;
        }

        String _defaultTemplate1()
        {
            return MagicString1;
        }

        List<String> _multiLabel(string text)
        {
            var labels = new List<string>();
            // A null evaluation result leaves the list empty, which the caller turns into null.
            if (text != null)
            {
                labels = text.split(MagicString2);
                for (var i = 0; i < labels.Count; i++)
                {
                    var label = labels[i];
                    // Each label is parsed into items and only their value parts are concatenated,
                    // so anything else the parse returns is dropped from the text.
                    var labelArray = StringObject._parse(label);
                    var labelArray1 = "";
                    foreach (var labelItem in labelArray)
                    {
                        labelArray1 += labelItem.value;
                    }
                    labels[i] = labelArray1;
                }
            }
            return labels;
        }
    }
}
