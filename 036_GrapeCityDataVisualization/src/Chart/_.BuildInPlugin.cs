/*
 * Three builder collections each supply one kind of chart policy, such as axis label expansion,
 * axis label layout or grid line display. Each keeps one shared default instance, created lazily
 * under a lock. The policy methods ask `_objects` for candidate builders from the given options
 * and plugin collection, and return the first policy a builder produces. `_convert` narrows a
 * generic plugin to the collection's builder interface. When no builder produces a policy, the
 * expand and layout collections return null, while the grid line collection falls back to a shared
 * default policy.
 */
namespace GrapeCity.DataVisualization.Chart
{
public class _BuildInAxisLabelExpandPolicyBuilderCollection : _BuildInObjectCollection<IAxisLabelExpandPolicyBuilder>
{
    /// <summary>
    /// Shared instance, null until the accessor below first runs and assigned exactly once after
    /// that.
    /// </summary>
    private static _BuildInAxisLabelExpandPolicyBuilderCollection?_defaultBuilders;
    public const string _pluginType = "AxisLabelExpandPolicy";
    /// <summary>
    /// Synchronized on a static method locks on the type, so two threads calling at the same time
    /// cannot both see null and each build an instance.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static _BuildInAxisLabelExpandPolicyBuilderCollection?defaultBuildInAxisLabelExpandPolicyBuilders()=>
    _defaultBuilders??=new _BuildInAxisLabelExpandPolicyBuilderCollection(new System.Collections.Generic.List<IAxisLabelExpandPolicyBuilder>(),cz.j("",58272));
public _BuildInAxisLabelExpandPolicyBuilderCollection(System.Collections.Generic.List<IAxisLabelExpandPolicyBuilder>objects,string type):base(objects,type){
}
/// <summary>
/// A plugin of any other kind converts to null rather than throwing.
/// </summary>
protected override IAxisLabelExpandPolicyBuilder?_convert(IPlugin plugin)=>plugin is IAxisLabelExpandPolicyBuilder?plugin as IAxisLabelExpandPolicyBuilder:null;
/// <summary>
/// Builders are tried in the order `_objects` yields them; the first non-null policy wins and later
/// builders are not called, and the caller must handle a null result when none builds.
/// </summary>
public IAxisLabelExpandPolicy?_axisLabelExpandPolicy(IAxisView axisView,System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IConfigPluginOption>?options,PluginCollection?pluginCollection=null){foreach(var info in _objects(options,pluginCollection)){var item=info.item._buildAxisLabelExpandPolicy(axisView,options);if(item!=null)return item;}return null;}
}
public class _BuildInAxisLabelLayoutPolicyBuilderCollection : _BuildInObjectCollection<IAxisLabelLayoutPolicyBuilder>
{
    private static _BuildInAxisLabelLayoutPolicyBuilderCollection?_defaultBuilders;
    public const string _pluginType = "AxisLabelLayoutPolicy";
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static _BuildInAxisLabelLayoutPolicyBuilderCollection?defaultBuildInAxisLabelLayoutPolicyBuilders()=>
    _defaultBuilders??=new _BuildInAxisLabelLayoutPolicyBuilderCollection(new System.Collections.Generic.List<IAxisLabelLayoutPolicyBuilder>(){_DefaultAxisLabelLayoutPolicy.defaultAxisLabelLayoutPolicy},cz.j("",63242));
public _BuildInAxisLabelLayoutPolicyBuilderCollection(System.Collections.Generic.List<IAxisLabelLayoutPolicyBuilder>objects,string type):base(objects,type){
}
protected override IAxisLabelLayoutPolicyBuilder?_convert(IPlugin plugin)=>plugin is IAxisLabelLayoutPolicyBuilder?plugin as IAxisLabelLayoutPolicyBuilder:null;
/// <summary>
/// Uses the same first-non-null-wins search as the expand collection and also returns null when
/// every builder declines.
/// </summary>
public IAxisLabelLayoutPolicy?_axisLabelLayoutPolicy(IAxisView axisView,System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IConfigPluginOption>?options,PluginCollection?pluginCollection=null){foreach(var info in _objects(options,pluginCollection)){var item=info.item._buildAxisLabelLayoutPolicy(axisView,options);if(item!=null)return item;}return null;}
}
public class _BuildInGridLineDisplayPolicyBuilderCollection : _BuildInObjectCollection<IGridLineDisplayPolicyBuilder>
{
    private static _BuildInGridLineDisplayPolicyBuilderCollection?_defaultBuilders;
    public const string _pluginType = "GridLineDisplayPolicyBuilder";
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static _BuildInGridLineDisplayPolicyBuilderCollection?_defaultBuildInGridLineDisplayPolicyBuilders()=>
    _defaultBuilders??=new _BuildInGridLineDisplayPolicyBuilderCollection(new System.Collections.Generic.List<IGridLineDisplayPolicyBuilder>(),cz.j("",62270));
public _BuildInGridLineDisplayPolicyBuilderCollection(System.Collections.Generic.List<IGridLineDisplayPolicyBuilder>objects,string type):base(objects,type){
}
protected override IGridLineDisplayPolicyBuilder?_convert(IPlugin plugin)=>plugin is IGridLineDisplayPolicyBuilder?plugin as IGridLineDisplayPolicyBuilder:null;
/// <summary>
/// Unlike the other two collections this never returns null, because the shared default grid line
/// policy is the fallback.
/// </summary>
public IGridLineDisplayPolicy _gridLineDisplayPolicy(System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IConfigPluginOption>?pluginOptions,PluginCollection pluginCollection){foreach(var info in _objects(pluginOptions,pluginCollection)){var item=info.item._buildGridLineDisplayPolicy();if(item!=null)return item;}return _DefaultGridLineDisplayPolicy._defaultGridLineDisplayPolicy;}
}
}
