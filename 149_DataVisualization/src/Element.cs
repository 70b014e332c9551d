/*
 * An empty placeholder type with only a parameterless constructor.
 */
namespace DataVisualization
{
    public class Element
    {
        public Element()
        {
        }
    }
}
