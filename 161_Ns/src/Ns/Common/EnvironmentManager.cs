namespace Ns.Common;

/// <summary>
/// Where the program's cloud resources are: the database server and system database, the blob
/// storage account and container, and the directory's custom user property. Read from
/// Environment.json (Environment.dev.json first) beside the program.
/// </summary>
public static class EnvironmentManager
{
    public class EnvironmentInfo : IConfigInfo
    {
        public string Name { get; set; } = string.Empty;
        public string ServerAddress { get; set; } = string.Empty;
        public string SystemDbName { get; set; } = string.Empty;
        public string StorageName { get; set; } = string.Empty;
        public string ContainerName { get; set; } = string.Empty;
        public string CustomPropertyKey { get; set; } = string.Empty;
    }

    private static readonly ConfigProvider<EnvironmentInfo> Config = Load();

    public static EnvironmentInfo Current => Config.Current;

    private static ConfigProvider<EnvironmentInfo> Load()
    {
        var config = new ConfigProvider<EnvironmentInfo>("Environment.json");
        config.Initialize(new EnvironmentInfo { Name = "prod" });
        return config;
    }
}
