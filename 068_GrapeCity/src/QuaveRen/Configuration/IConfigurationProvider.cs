/*
 * Supplies configuration as a single read-only string, Content.
 */
namespace GrapeCity.QuaveRen.Configuration {
    public interface IConfigurationProvider {
        string Content { get; }
    }
}
