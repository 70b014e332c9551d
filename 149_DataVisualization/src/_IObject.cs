namespace DataVisualization
{
    /// <summary>
    /// Marks a plain object whose properties, names and values, make up its hash (_Util.HashCode).
    /// </summary>
    internal interface _IObject
    {
    }
}
