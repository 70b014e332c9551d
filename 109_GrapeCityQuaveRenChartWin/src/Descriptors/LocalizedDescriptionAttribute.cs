using System;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
    /// <summary>
    /// Description attribute whose text is looked up in the localized resources
    /// when shown on the Property Grid.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal class LocalizedDescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        private bool localized;
        /// <include file="./../../doc_en/I/MarkupDescriptionAttribute.xml" 
        /// path="//MarkupDescriptionAttribute/CTor1/*"/>
        public LocalizedDescriptionAttribute(string intResource)
            : base(intResource)
        {
            localized = false;
        }

        /// <include file="./../../doc_en/I/MarkupDescriptionAttribute.xml" 
        /// path="//MarkupDescriptionAttribute/Property[@name='Description']/*"/>
        public override string Description
        {
            get
            {
                // Resolved once per instance; a key not found in resources leaves the description
                // null afterwards.
                if (!localized)
                {
                    localized = true;
                    DescriptionValue = strings.ResourceManager.GetString(base.Description);
                }
                return base.Description;
            }
        }
    }
}
