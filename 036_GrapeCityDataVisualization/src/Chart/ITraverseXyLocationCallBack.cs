namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Callback invoked for each location with its double index and a caller context.
    /// </summary>
    public delegate void ITraverseXyLocationCallBack<in TLocation, TContext>(TLocation point, double index, TContext context);
}
