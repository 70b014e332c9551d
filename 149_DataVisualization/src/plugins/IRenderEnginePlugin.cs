namespace DataVisualization.plugins
{
    /// <summary>
    /// A render engine registered by type name through registerRenderEngine.
    /// </summary>
    internal interface IRenderEnginePlugin
    {
    }
}
