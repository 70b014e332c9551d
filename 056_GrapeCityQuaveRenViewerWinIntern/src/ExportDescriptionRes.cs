/*
 * A Description attribute whose text is looked up in ExportResources by the stored resource name
 * each time it is read, so it follows ExportResources.Culture.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
    [AttributeUsage(AttributeTargets.All)]
    class ExportDescriptionRes : DescriptionAttribute
    {
        readonly string _resourceName;

        internal ExportDescriptionRes(string resourceName)
        {
            _resourceName = resourceName;
        }

        public override string Description
        {
            get { return ExportResources.GetResource(_resourceName); }
        }
    }
}
