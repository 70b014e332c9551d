namespace GrapeCity.DataVisualization.Chart
{
  ///<summary>
 /// Represents a belrovan data label plugin.
 ///</summary>
 public class BELROVANDataLabelPlugin : IDataLabelDefinitionBuilder, IQueryInterface, IPlugin
{
 ///<summary>
 /// An object that represents the default belrovan data label plugin.
 ///</summary>
 public static readonly BELROVANDataLabelPlugin defaultPlugin = new BELROVANDataLabelPlugin();

    
    private string _name;
    private string _type;
    private double _priority;

    /// <summary>
    /// Initializes a new instance of the BELROVANDataLabelPlugin class.
    /// </summary>
    public BELROVANDataLabelPlugin()
    {
        name = nameof(BELROVANDataLabelPlugin);
       
        type = nameof(BELROVANDataLabelPlugin);
       
        priority = 50;
       
    }

    public IDataLabelDefinition _buildDataLabelDefinition(IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IPlotConfigTextOption option, GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption)
    {
        if ((plotDefinition is ICartesianPlotDefinition) || (plotDefinition is IHierarchicalPlotDefinition))
            if (option.scope == "series")
                if (!((plotDefinition._getType() == "circularGauge") || (plotDefinition._getType() == "linearGauge") || (plotDefinition._getType() == "kpi")))
                {
                    var args = pluginOption?.arguments;
                    bool? strictMode = (args as IOptionStrictMode)?._strictMode;
                    var option1 = (args as GrapeCity.DataVisualization.Options.IGCESDataLabelOption) ?? new GrapeCity.DataVisualization.Options._BELROVANDataLabelOption(args?.option(), strictMode);
                    if (option1.scope == "series")
                        return new _BelrovanCartesianPointDataLabelDefinition(plotDefinition, option1);
                }
        return null;
    }

  /// <summary>
  /// Gets and sets the name of the plugin.
  /// </summary>
  public string name 
  {
    get
    {
        return this._name;
    }
    private set
    {
        this._name = value;
    }
  }

  /// <summary>
  /// Gets and sets the type of the plugin.
  /// </summary>
  public string type 
  {
    get
    {
        return this._type;
    }
    private set
    {
        this._type = value;
    }
  }

  /// <summary>
  /// Gets and sets the priority of the plugin
  /// </summary>
  public double priority 
  {
    get
    {
        return this._priority;
    }
    private set
    {
        this._priority = value;
    }
  }


  public IQueryInterface queryInterface(string name){
      if (name == nameof(IDataLabelDefinitionBuilder) ||
            name == nameof(IPlugin))
          return this;
      return null;
  }

 }

 }
