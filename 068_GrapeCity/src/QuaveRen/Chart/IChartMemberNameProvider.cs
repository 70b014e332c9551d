namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Interface for any object, which provides chart member name of actually string based index.
  /// Thar name is uniqe for each particular subset of chart object.
  /// For example object of different types in range [0..N] as it can be for points in Y, or
  /// singular chart object of once type, but still further serialization decompose for several
  /// components
  /// </summary>
  public interface IChartMemberNameProvider
  {
    /// <summary>
    /// Must return unique name for actually member of packet i.
    /// </summary>
    /// <param name="i">One of member of packet.</param>
    /// <returns>String name of i-th member of packet.</returns>
    string GetName(int i);
  }
}
