using System.Text.Json;
using Ns.Common.Function;

namespace Ns.Common;

/// <summary>A named set of settings that a ConfigProvider holds.</summary>
public interface IConfigInfo
{
    string Name { get; set; }
}

/// <summary>
/// Holds named settings of one kind and the one in use. Initialize takes the settings from the
/// JSON file (found with NsFunctions.FindPrioritizedExistingFile) when it exists, else the given
/// defaults; Add registers more and Switch chooses one by name.
/// </summary>
public class ConfigProvider<T> where T : class, IConfigInfo
{
    private readonly string _fileName;
    private readonly Dictionary<string, T> _configs = new Dictionary<string, T>();

    public ConfigProvider(string fileName)
    {
        _fileName = fileName;
    }

    public T Current { get; private set; } = null!;

    public void Initialize(T defaultConfig)
    {
        string? path = NsFunctions.FindPrioritizedExistingFile(_fileName);
        T config = path == null ? defaultConfig : JsonSerializer.Deserialize<T>(File.ReadAllText(path)) ?? defaultConfig;
        Add(config);
        Current = config;
    }

    public void Add(T config)
    {
        _configs[config.Name] = config;
    }

    /// <summary>Throws KeyNotFoundException for a name that was never added.</summary>
    public void Switch(string name)
    {
        Current = _configs[name];
    }
}
