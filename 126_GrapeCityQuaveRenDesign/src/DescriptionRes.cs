/*
 * A description attribute whose text is looked up by resource name in the common resources each
 * time Description is read, so it follows the current UI culture.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design
{
    [AttributeUsage(AttributeTargets.All)]
    internal class DescriptionRes : DescriptionAttribute
    {
        private readonly string _resourceName;

        internal DescriptionRes(string resourceName)
        {
            _resourceName = resourceName;
        }

        public override string Description => CommonResources.ResourceManager.GetString(_resourceName);
    }
}
