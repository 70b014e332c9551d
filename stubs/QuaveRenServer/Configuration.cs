// Stand-in for the report server's settings store (QuaveRen.Server.Configuration): named sections
// of string settings. MemoryConfiguration keeps them in memory.
using System.Collections.Generic;

namespace QuaveRen.Server.Configuration
{
    public enum ConfigurationSection
    {
        Common,
        Site,
        Security,
        Smtp,
        Email
    }

    public interface IConfiguration
    {
        IDictionary<string, string> Get(ConfigurationSection section);
        void Set(ConfigurationSection section, IDictionary<string, string> settings);
    }

    public sealed class MemoryConfiguration : IConfiguration
    {
        readonly Dictionary<ConfigurationSection, Dictionary<string, string>> _sections = new Dictionary<ConfigurationSection, Dictionary<string, string>>();

        public IDictionary<string, string> Get(ConfigurationSection section)
        {
            lock (_sections)
            {
                Dictionary<string, string> settings;
                return _sections.TryGetValue(section, out settings) ? new Dictionary<string, string>(settings) : new Dictionary<string, string>();
            }
        }

        public void Set(ConfigurationSection section, IDictionary<string, string> settings)
        {
            lock (_sections)
                _sections[section] = new Dictionary<string, string>(settings);
        }
    }
}
