/*
 * Plugin that builds a legend initializer for hierarchical legends, created with an empty name and
 * type and priority 0. It returns a _HierarchicalLegendInitializer only when the legend's
 * definition is a _HierarchicalLegendEncodingDefinition and the legend itself is a
 * _HierarchicalDataPointItemizedLegendDataModel; in every other case it returns null.
 */
namespace GrapeCity.DataVisualization.Chart {
public class _HierarchicalLegendInitializerBuilder
 : ILegendInitializerBuilder, IQueryInterface, IPlugin {
  public _HierarchicalLegendInitializerBuilder() {
  this.name = "";
  this.type = "";
  this.priority = 0;
}

  public ILegendInitializer _buildLegendInitializer(IPlotAreaView plotAreaView, ILegendDataModel legend) {
  var encodingDef = legend._getDefinition();
  if((encodingDef as _HierarchicalLegendEncodingDefinition) != null) {
  if((legend as _HierarchicalDataPointItemizedLegendDataModel) != null) {
  return new _HierarchicalLegendInitializer(plotAreaView,legend as _HierarchicalDataPointItemizedLegendDataModel, encodingDef as _HierarchicalLegendEncodingDefinition);
  }
  }
  return null;
}

    private string _name;
    public string name {
    get {
    return this._name;
    }
    private set {
    this._name = value;
    }
}
private string _type;
public string type {
    get {
    return this._type;
    }
    private set {
    this._type = value;
    }
}
private double _priority;
public double priority {
    get {
    return this._priority;
    }
    private set {
    this._priority = value;
    }
}
    /// <summary>
    /// Answers for both legend initializer builder interface names and returns null for any other
    /// name.
    /// </summary>
    public IQueryInterface queryInterface(string name) {
  if(name=="ILegendInitializerBuilder"||name=="IHierarchicalLegendInitializerBuilder") {
  return this;
  }
  return null;
}

public static readonly _HierarchicalLegendInitializerBuilder _defaultPlugin = new _HierarchicalLegendInitializerBuilder();
}
}
