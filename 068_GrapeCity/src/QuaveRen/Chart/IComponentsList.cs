namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Base objects for all collections, that support lifetime management and post-deserilization init
  /// and following usage. All such collection are stateful, its target to implement change/removed events
  /// but stateful nature, also event for adding some items in. This interface is introduced to simplify task
  /// of removing some collection in elements dynamically created in dedicated parents parent other than collection
  /// own.
  /// </summary>
  internal interface IComponentsList
  {
    /// <summary>
    /// Collection action.
    /// </summary>
    void Clear();
  }
}
