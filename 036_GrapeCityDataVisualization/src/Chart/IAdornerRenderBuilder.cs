/*
 * Contract for a builder, reachable through IQueryInterface, that creates an IAdornerRender for a
 * type string.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
    * @export
  */
    public interface IAdornerRenderBuilder: IQueryInterface
    {
        IAdornerRender buildAdornerRender(string type);
    }
}
