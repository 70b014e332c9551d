/*
 * Supplies the text style for reference-line labels. A lazily created, process-wide collection of
 * builders starts with no built-in entries and is tagged with the plugin type plus "User". It
 * walks the builders returned for the given plugin options and plugin collection and takes the
 * first policy that is not null. When no builder produces one, a shared default policy styles text
 * from the text style option alone.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInReferenceLineLabelTextStylePolicyBuilderCollection : _BuildInObjectCollection<IReferenceLineLabelTextStylePolicyBuilder>
    {
        static _BuildInReferenceLineLabelTextStylePolicyBuilderCollection _defaultBuildInReferenceLineLabelTextStylePolicyBuilderCollection;
        public const string _pluginType = "ReferenceLineLabelTextStylePolicyBuilder";
        /// <summary>
        /// Synchronized keeps the null check and the creation under one lock, so concurrent first
        /// calls share a single instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInReferenceLineLabelTextStylePolicyBuilderCollection _defaultBuildInReferenceLineLabelTextStylePolicyBuilders()
        {
            if (_defaultBuildInReferenceLineLabelTextStylePolicyBuilderCollection == null)
            {
                _defaultBuildInReferenceLineLabelTextStylePolicyBuilderCollection =
                    new _BuildInReferenceLineLabelTextStylePolicyBuilderCollection(
                        new List<IReferenceLineLabelTextStylePolicyBuilder>
                        {
                        },
                        _pluginType + "User"
                    );
            }
            return _defaultBuildInReferenceLineLabelTextStylePolicyBuilderCollection;
        }
        public _BuildInReferenceLineLabelTextStylePolicyBuilderCollection(List<IReferenceLineLabelTextStylePolicyBuilder> objects, string type) : base(objects, type) { }

        protected override IReferenceLineLabelTextStylePolicyBuilder _convert(IPlugin plugin)
        {
            // Plugins of any other kind convert to null.
            if (plugin is IReferenceLineLabelTextStylePolicyBuilder) return plugin as IReferenceLineLabelTextStylePolicyBuilder;
            return null;
        }

        public IReferenceLineLabelTextStylePolicy _referenceLineLabelTextStylePolicy(List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection)
        {
            foreach (var item in _objects(pluginOptions, pluginCollection))
            {
                var policy = item.item._buildReferenceLineLabelTextStylePolicy();
                // Order matters here: the first builder that returns a policy wins, and later
                // builders are not asked.
                if (policy != null) return policy;
            }
            // This fallback is also used when the builder list is empty.
            return DefaultReferenceLineLabelTextStylePolicy._defaultReferenceLineLabelTextStylePolicy;
        }
    }

    public class DefaultReferenceLineLabelTextStylePolicy : IReferenceLineLabelTextStylePolicy
    {
        public readonly static DefaultReferenceLineLabelTextStylePolicy _defaultReferenceLineLabelTextStylePolicy = new DefaultReferenceLineLabelTextStylePolicy();
        /// <summary>
        /// The default ignores the item view, so its result depends only on the text style option
        /// applied to a fresh style.
        /// </summary>
        public IStyle _getTextStyle(ITextStyleOption textStyleOption, IReferenceLineCartesianOverlayItemView referenceLineItem)
        {
            var style = _StyleUtility._buildStyle();
            _OptionUtility._applyTextStyleOption(style, textStyleOption);
            return style;
        }
    }
}
