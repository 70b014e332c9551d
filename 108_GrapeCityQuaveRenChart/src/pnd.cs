#pragma warning disable
namespace GrapeCity.QuaveRen.Chart
{
 /// <summary>
  /// For internal use only.
  /// </summary>
  /// <remarks>
  /// The interface of this kind is implemented by classes which intend to compare
  /// </remarks>
  internal interface IComparableByProperties
	{
		/// <summary>
		/// Identifies whether the objects respond enough to the same creterion or not
		/// </summary>
		/// <param name="obj"> Object to compare with</param>
		/// <returns>true if the objects respond enough to the same creterion, otherwise false </returns>
		bool IsEquivalentTo(object obj);
  }
  /// <summary>
  /// For internal use only.
  /// </summary>
  /// <remarks>
  /// The interface of this kind is implemented by a collection of components like a group.
  /// </remarks>
  internal interface IComponentsList
  {
    /// <summary>
    /// Removes all components from a collection
    /// </summary>
    void Clear();
  }

  /// <summary>
  /// For internal use only.
  /// </summary>
  /// <remarks>
  /// The interface of this kind is intended to get member name by its index.
  /// </remarks>
  public interface IChartMemberNameProvider
  {
    /// <summary>
    /// Gets the name of a member by its index
    /// </summary>
    /// <param name="i">The index of a member</param>
    /// <returns>Name of a member</returns>
    string GetName(int i);
  }
}
#pragma warning restore
