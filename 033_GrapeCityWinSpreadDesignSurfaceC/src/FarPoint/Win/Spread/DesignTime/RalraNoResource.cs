using System.Globalization;
using System.Resources;

namespace FarPoint.Win.Spread.DesignTime
{
    /// <summary>The designers' string tables: their resources are not among the sources, so each string reads as its key.</summary>
    internal static class RalraNoResource
    {
        public static ResourceManager SerializationStatusDialogString { get; } = new KeyResourceManager();
        public static ResourceManager MessageStrings { get; } = new KeyResourceManager();
        public static ResourceManager OtherStrings { get; } = new KeyResourceManager();
        public static ResourceManager SmartTags { get; } = new KeyResourceManager();
        public static ResourceManager Description { get; } = new KeyResourceManager();

        private sealed class KeyResourceManager : ResourceManager
        {
            public override string GetString(string name) => name;
            public override string GetString(string name, CultureInfo culture) => name;
        }
    }
}
