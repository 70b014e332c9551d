/*
 * Holds one shared collection of builders that turn a plot view into a hierarchical point-view
 * layout policy. The first call to the synchronized accessor creates it, seeded with the default
 * sunburst and tree map policies and tagged with the plugin type string.
 * hierarchicalPointViewLayoutPolicy asks each builder returned by _objects, which draws on the
 * plugin options and collection, and returns the first non-null policy, or null when no builder
 * accepts the plot view.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart {
public class _BuildInHierarchicalPointViewLayoutPolicyBuilderCollection
 : _BuildInObjectCollection<IHierarchicalPointViewLayoutPolicyBuilder> {
  private static _BuildInHierarchicalPointViewLayoutPolicyBuilderCollection _instance;
  public const string _pluginType = "HierarchicalPointViewLayoutPolicy";
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
  public static _BuildInHierarchicalPointViewLayoutPolicyBuilderCollection _buildInHierarchicalPointViewLayoutPolicyBuilders() {
  if(_instance==null) {
  _instance = new _BuildInHierarchicalPointViewLayoutPolicyBuilderCollection(new List<IHierarchicalPointViewLayoutPolicyBuilder>{_DefaultSunburstPointViewLayoutPolicy._defaultPolicy,_DefaultTreeMapPointViewLayoutPolicy._defaultPolicy},_pluginType);
}
  return _instance;
}

      public _BuildInHierarchicalPointViewLayoutPolicyBuilderCollection(List<IHierarchicalPointViewLayoutPolicyBuilder> objects, string type)
 : base(objects,type) {
}

      /// <summary>
      /// Plugins that do not implement the builder interface map to null.
      /// </summary>
      protected override IHierarchicalPointViewLayoutPolicyBuilder _convert(IPlugin plugin) {
  if((plugin as IHierarchicalPointViewLayoutPolicyBuilder) != null) {
  return plugin as IHierarchicalPointViewLayoutPolicyBuilder;
}
  return null;
}

      public IHierarchicalPointViewLayoutPolicy hierarchicalPointViewLayoutPolicy(IPlotView plotView, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null) {
  var itemizers = _objects(pluginOptions,pluginCollection);
  foreach(var itemizer in itemizers) {
    var treemapLayoutPolicy = itemizer.item._buildHierarchicalPointViewLayoutPolicy(plotView);
    if(treemapLayoutPolicy != null) {
  return treemapLayoutPolicy;
}
}
  return null;
}
}
}
