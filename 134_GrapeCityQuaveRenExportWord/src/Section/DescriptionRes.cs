/*
 * Supplies a description looked up by resource name in RtfResources' ResourceManager each time
 * Description is read, instead of a fixed string.
 */
using System;
using System.ComponentModel;

using GrapeCity.QuaveRen.Export.Word.AR;

namespace GrapeCity.QuaveRen.Export.Word.Section
{
    [AttributeUsage(AttributeTargets.All)]
    internal class DescriptionRes : DescriptionAttribute
    {
        readonly string _resourceName;
        
        internal DescriptionRes(string resourceName)
        {
            _resourceName = resourceName;
        }

        public override string Description
        {
            get
            {
                return RtfResources.ResourceManager.GetString(_resourceName);
            }
        } 
    }
}
