namespace GrapeCity.DataVisualization.Chart
{
    // used to construct common (fixed) client->panel->tree view layout for plotarea, axis, plot etc.
    public interface IViewLayoutBuilder : IQueryInterface
    {
        IQueryInterface buildViewLayout(IViewModel owner);
    }
}
