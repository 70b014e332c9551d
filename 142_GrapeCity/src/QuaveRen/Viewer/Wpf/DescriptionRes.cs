/*
 * Supplies a component description that is looked up in the WPF resources under the stored name
 * each time Description is read.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    [AttributeUsage(AttributeTargets.All)]
    internal class DescriptionRes : DescriptionAttribute
    {
        private readonly string _resourceName;

        internal DescriptionRes(string resourceName)
        {
            _resourceName = resourceName;
        }

        public override string Description => WpfResources.ResourceManager.GetString(_resourceName);
    }
}
