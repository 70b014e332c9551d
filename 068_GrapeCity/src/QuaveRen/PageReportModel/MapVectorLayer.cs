using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
  /// <summary>
  /// Represents a the base data model for layer used to render vector map content (for example, spatial data)
  /// and their attributes.
  /// </summary>
  public abstract class MapVectorLayer : MapLayer
  {
    /// <summary>
    /// Default value for <see cref="DataElementOutput"/> property. 
    /// </summary>
    public const DataElementOutput DefaultDataElementOutput = DataElementOutput.Output;

    /// <summary>
    /// Gets the spatial elements of this layer.
    /// </summary>
    public abstract IEnumerable<MapSpatialElement> Elements { get; }

    /// <summary>
    /// Only a getter exposes this list, so callers edit its contents but never replace it; it is
    /// never null, even when the layer has no bindings.
    /// </summary>
    private readonly IList<MapBindingFieldPair> _mapBindingFieldPairs = new List<MapBindingFieldPair>();

    /// <summary>
    /// Like the binding list, this is created once per layer and is never null, so callers add to
    /// it instead of assigning a new list.
    /// </summary>
    private readonly IList<MapFieldDefinition> _mapFieldDefinitions = new List<MapFieldDefinition>();

    /// <summary>
    /// Base constructor for creating new <see cref="MapVectorLayer"/> instance.
    /// </summary>
    protected MapVectorLayer()
    {
      // Set here so every derived layer starts as Output unless it changes the value after this
      // base constructor runs.
      DataElementOutput = DefaultDataElementOutput;
    }

    /// <summary>
    /// Gets or sets the value of the associated MapDataRegionName.
    /// </summary>
    public string MapDataRegionName { get; set; }

    /// <summary>
    /// Gets <inheritdoc cref="MapBindingFieldPair"/> elements list for this layer.
    /// </summary>
    public IList<MapBindingFieldPair> MapBindingFieldPairs => _mapBindingFieldPairs;

    /// <summary>
    /// Gets <inheritdoc cref="MapFieldDefinition"/> elements list for this layer.
    /// </summary>
    public IList<MapFieldDefinition> MapFieldDefinitions => _mapFieldDefinitions;

    /// <summary>
    /// Gets or sets associated <inheritdoc cref="MapSpatialData"/>.
    /// </summary>
    public MapSpatialData MapSpatialData { get; set; }

    /// <summary>
    /// String that is used for representing this layer output in the data element.
    /// </summary>
    public string DataElementName { get; set; }

    /// <summary>
    /// Defines if this component should be represented as a data element output. 
    /// </summary>
    public DataElementOutput DataElementOutput { get; set; }

    /// <summary>
    /// Field definitions are not listed here, so only the layer base, spatial data and binding
    /// pairs feed the designer's expression checks.
    /// </summary>
    internal override IEnumerable<Enterprise.Data.Expressions.ExpressionInfo> GetExpressions()
    {
      // A layer with no spatial data adds nothing for it instead of failing, and an empty binding
      // list adds nothing.
      return base.GetExpressions().
        Concat(MapSpatialData != null ? MapSpatialData.GetExpressions() : Enumerable.Empty<Enterprise.Data.Expressions.ExpressionInfo>()).
        Concat(MapBindingFieldPairs.SelectMany(p => p.GetExpressions()));
    }
  }
}
