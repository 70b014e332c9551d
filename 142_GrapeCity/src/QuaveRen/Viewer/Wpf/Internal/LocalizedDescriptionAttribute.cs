/*
 * Supplies a component-model description whose text is looked up by resource name in WpfResources.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
    [AttributeUsage(AttributeTargets.All)]
    internal class LocalizedDescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        private readonly string _resourceName;

        internal LocalizedDescriptionAttribute(string resourceName)
        {
            _resourceName = resourceName;
        }

        /// <summary>
        /// Looked up on every read; ResourceManager.GetString returns null when the name is not
        /// found.
        /// </summary>
        public override string Description => WpfResources.ResourceManager.GetString(_resourceName);
    }
}
