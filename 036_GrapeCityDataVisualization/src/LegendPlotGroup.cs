/*
 * Bundles a plot definition with an int index and the legend item views grouped under it. The
 * three values are set only by the constructor, because the property setters are private.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
internal class LegendPlotGroup{
private IPlotDefinition _plot;
private int _index;
private List<ILegendItemView> _items;
public LegendPlotGroup(IPlotDefinition plot,int index,List<ILegendItemView> items){
this.plot=plot;
this.index=index;
this.items=items;
}
public IPlotDefinition plot{get{return this._plot;}private set{this._plot=value;}}
public int index{get{return this._index;}private set{this._index=value;}}
public List<ILegendItemView> items{get{return this._items;}private set{this._items=value;}}
}
