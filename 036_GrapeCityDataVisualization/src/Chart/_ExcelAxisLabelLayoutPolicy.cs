/*
 * A singleton axis label layout policy that returns itself as the policy when a plugin option
 * names it, and then answers the chart's layout questions. It always proposes a 90 degree auto
 * angle and a single layout pass. It wraps text when the angle is nonzero and splits words on
 * spaces. The word-wrap check asks the render for its "renderPolicies" interface and passes those
 * space separators to its wordWrapPolicy.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ExcelAxisLabelLayoutPolicy : IAxisLabelLayoutPolicy, IQueryInterface, IAxisLabelLayoutPolicyBuilder, IPlugin
    {
        public static readonly _ExcelAxisLabelLayoutPolicy excelAxisLabelLayoutPolicy = new _ExcelAxisLabelLayoutPolicy();

        public IAxisLabelLayoutPolicy _buildAxisLabelLayoutPolicy(IAxisView axisView, List<IConfigPluginOption> pluginOptions)
        {
            if (pluginOptions != null)
            {
                // Returns itself only when some option's type and name both equal this policy's; a
                // null list or no match gives null.
                if (pluginOptions.Count > 0 && pluginOptions.filter((a) => a.type == type && a.name == name).Count > 0)
                {
                    return this;
                }
            }

            return null;
        }

        public string name => "";
        public string type => "";
        public double priority => 0;

        public bool _canWordWrap(string word, double size, IRender render)
        {
            if (render != null)
            {
                var renderPolicies = render.queryInterface("renderPolicies") as IRenderPolicies;
                if (renderPolicies != null)
                {
                    if (renderPolicies.wordWrapPolicy != null)
                    {
                        // The result is the wrap policy's canWrap for this word at the given size.
                        return renderPolicies.wordWrapPolicy.buildWrappedStrings(render.renderEngine, word, size, _wordWrapSeparators()).canWrap;
                    }
                }
            }

            // With no render, no render policies or no wrap policy, wrapping is assumed possible.
            return true;
        }

        /// <summary>
        /// Both branches return 90, so the given angle never changes the result.
        /// </summary>
        public double _autoChangeAngle(double? angle)
        {
            if (!angle.HasValue)
                return 90;

            return 90;
        }

        public double _layoutCount()
        {
            return 1;
        }

        /// <summary>
        /// For example, a null angle or 0 gives Visible, while 45 gives Wrap.
        /// </summary>
        public TextOverflow? _autoOverflow(double? angle)
        {
            if (angle != null)
            {
                if (angle.Value != 0)
                {
                    return TextOverflow.Wrap;
                }
            }

            return TextOverflow.Visible;
        }

        public List<string> _wordWrapSeparators()
        {
            return new List<string>(){ " " };
        }

        public IQueryInterface queryInterface(string name)
        {
            // Answers to any of these three names, so one instance serves as policy and plugin.
            if (name == "_IAxisLabelLayoutPolicy" || name == "axisLabelLayoutPolicy" || name == "plugin")
            {
                return this;
            }
            
            return null;
        }
    }
}
