/*
 * Root option contract: each option can return its JSON element, or null.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Text.Json;

    public interface IOption
    {
      JsonElement? option();
    }
}
