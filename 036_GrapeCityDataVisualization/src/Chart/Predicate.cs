namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Generic predicate delegate that returns true or false for one value.
    /// </summary>
    public delegate bool PredicateCallback<T>(T value);
}
