using GrapeCity.QuaveRen.Tools;
using System.Windows;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    /// <summary>
    /// Exposes sets of resources to the external code.
    /// </summary>
    public sealed class LocalResources
    {
        /// <summary>
        /// One instance is shared by every LocalResources object, so all of them expose the same
        /// resources.
        /// </summary>
        private static readonly WpfResources _resources;

        static LocalResources()
        {
            _resources = new WpfResources();
            // Runs once per application domain, before the first instance or static member is
            // used.
            EmbeddedResourceManager.InjectTo(typeof(WpfResources));
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public LocalResources()
        {
        }

        /// <summary>
        /// Resources of the Viewer.
        /// </summary>
        public WpfResources Resources => _resources;
    }
}
