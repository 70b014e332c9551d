/*
 * Supplies the donut flipping data label through the plugin contracts. queryInterface hands out
 * the plugin itself as a data label definition builder. _buildDataLabelDefinition creates a
 * _BelrovanDonutFlippingDataLabelDefinition only when all of these hold: the text option's scope
 * matches, a plugin option is given, the plot is a donut series with unswapped axes in Polygonal
 * or Radial mode, and the resolved option's scope matches too. A point attach info subclass
 * carries an extra inside flag for the x direction.
 */
using System;
using System.Text.Json;

 namespace GrapeCity.DataVisualization.Chart {
 public class BELROVANDonutFlippingDataLabelPlugin : IDataLabelDefinitionBuilder, IQueryInterface, IPlugin {

private bool _isCartesianAndSwaped(IPlotDefinition plotDefinition) {
return plotDefinition._plotConfigOption.axisMode == GrapeCity.DataVisualization.Options.AxisMode.Polygonal || plotDefinition._plotConfigOption.axisMode == GrapeCity.DataVisualization.Options.AxisMode.Radial;
}

/// <summary>
/// Any failed check ends in null rather than an exception.
/// </summary>
public IDataLabelDefinition _buildDataLabelDefinition(IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IPlotConfigTextOption option, GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption) {
if (option.scope != "BELROVANDonutFlippingDataLabel") {
return (null);
}

if (pluginOption != null) {
if (plotDefinition._getType() == "donutseries") {
if (!plotDefinition._plotConfigOption.swapAxes && this._isCartesianAndSwaped(plotDefinition)) {
var options = pluginOption.arguments;
// Strict mode is read only when the arguments implement IOptionStrictMode; otherwise it stays
// null.
var strictMode = ((options as IOptionStrictMode) != null ? ((IOptionStrictMode)((object)options))._strictMode : default(System.Nullable<bool>));
// Arguments already typed as the donut flipping option are used as they are. Anything else is
// rebuilt from its JSON with the strict mode, and null arguments give a null JSON element.
var dataLabelOption = (options as GrapeCity.DataVisualization.Options.IGCESDonutFlippingDataLabelOption) != null ? (GrapeCity.DataVisualization.Options.IGCESDonutFlippingDataLabelOption)((object)options) : new GrapeCity.DataVisualization.Options._BELROVANDonutFlippingDataLabelOption((((options) == null) ? default(System.Nullable<JsonElement>) : options.option()), strictMode);
if (dataLabelOption.scope == "BELROVANDonutFlippingDataLabel") {
return (new _BelrovanDonutFlippingDataLabelDefinition(plotDefinition, dataLabelOption));
}
}
}
}

return (null);
}

private string _name;
public string name {
get { return this._name; }
private set { this._name = value; }
}

private string _type;
public string type {
get { return this._type; }
private set { this._type = value; }
}

private double _priority;
public double priority {
get { return this._priority; }
private set { this._priority = value; }
}

public IQueryInterface queryInterface(string name) {
// Both the builder interface name and the plugin's own name get this instance; any other name gets
// null.
if (name != "_dataLabelDefinitionBuilder" && name != "BELROVANDonutFlippingDataLabel") {
return (null);
}

return (this);
}

public static readonly BELROVANDonutFlippingDataLabelPlugin defaultPlugin = new BELROVANDonutFlippingDataLabelPlugin();
public BELROVANDonutFlippingDataLabelPlugin () {
this.name = "BELROVANDonutFlippingDataLabel";
this.type = "DataLabel";
this.priority = 50;
}
 } public class _BELROVANDonutFlippingPointAttachInfo : PointAttachInfo {

private bool _xDirIsInside;
public bool xDirIsInside {
get {
return this._xDirIsInside;
}

set {
this._xDirIsInside = value;
}
}

/// <summary>
/// xDirIsInside is stored beside the four direction vectors passed to the base class.
/// </summary>
public  _BELROVANDonutFlippingPointAttachInfo (IPoint point, Vector xDir, Vector yDir, Vector xOffsetDir, Vector yOffsetDir, bool xDirIsInside): base(point, xDir, yDir, xOffsetDir, yOffsetDir){
this.xDirIsInside = xDirIsInside;

}
 } }
