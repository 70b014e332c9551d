/*
 * Supplies a display name that is fetched from the WPF resources under the stored resource name
 * each time DisplayName is read.
 */
namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    using System.ComponentModel;

    internal class DisplayNameFromResourceAttribute : DisplayNameAttribute
    {
        private readonly string _resourceName;

        public DisplayNameFromResourceAttribute(string resourceName)
        {
            _resourceName = resourceName;
        }

        public override string DisplayName => WpfResources.ResourceManager.GetString(_resourceName);
    }
}
