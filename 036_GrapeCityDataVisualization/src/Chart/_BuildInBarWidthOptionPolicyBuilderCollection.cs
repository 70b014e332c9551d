/*
 * Collects bar width option policy builders and picks the policy to use. One default collection,
 * with an empty builder list, is created lazily. _barWidthOptionPolicy walks the entries from
 * _objects in order, asks each builder for a policy and returns the first one that is not null. If
 * none is found, it falls back to the shared built-in policy.
 */
namespace GrapeCity.DataVisualization.Chart {
    public class _BuildInBarWidthOptionPolicyBuilderCollection : _BuildInObjectCollection<IBarWidthOptionPolicyBuilder>
    {
        private static _BuildInBarWidthOptionPolicyBuilderCollection _defaultInstance;
        public const string _pluginType = "BarWidthOptionPolicy";
        /// <summary>
        /// Synchronized locks this static method, so concurrent first calls create only one default
        /// instance.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static _BuildInBarWidthOptionPolicyBuilderCollection _defaultBuildInBarWidthOptionPolicyBuilders()
        {
            if (_defaultInstance == null) {
                _defaultInstance = new _BuildInBarWidthOptionPolicyBuilderCollection(new System.Collections.Generic.List<IBarWidthOptionPolicyBuilder>(), cz.j("", 61668));
            }
            return _defaultInstance;
        }
        public _BuildInBarWidthOptionPolicyBuilderCollection(System.Collections.Generic.List<IBarWidthOptionPolicyBuilder> objects, string type) : base(objects, type)
        {
        }
        protected override IBarWidthOptionPolicyBuilder _convert(IPlugin plugin)
        {
            // Plugins that do not implement IBarWidthOptionPolicyBuilder become null.
            if (plugin is IBarWidthOptionPolicyBuilder) {
                return plugin as IBarWidthOptionPolicyBuilder;
            }
            return null;
        }
        public IBarWidthOptionPolicy _barWidthOptionPolicy(System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null)
        {
            foreach (_BuildInObjectInfo<IBarWidthOptionPolicyBuilder> info in _objects(pluginOptions, pluginCollection)) {
                IBarWidthOptionPolicy policy = info.item.buildBarWidthOptionPolicy();
                if (policy != null) {
                    return policy;
                }
            }
            // Reached when there are no entries or every builder returned null, so the caller
            // still receives a policy.
            return _BuildInBarWidthOptionPolicy._policy;
        }
    }
}
