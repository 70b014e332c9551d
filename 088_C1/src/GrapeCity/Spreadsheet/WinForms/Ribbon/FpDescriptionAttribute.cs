/*
 * Description attribute whose text is looked up by id in the ribbon's resource manager on every
 * read, so it follows whatever resources are current.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    // FpDescriptionAttribute definition
    [AttributeUsage(AttributeTargets.All)]
    internal class FpDescriptionAttribute : DescriptionAttribute
    {
        private string descID = null;
        public FpDescriptionAttribute(string id)
        {
            this.descID =  id;
        }

        /// <summary>
        /// Returns an empty string rather than null when there is no resource manager or the id has
        /// no entry.
        /// </summary>
        public override string Description
        {
            get
            {
                string str = null;
                var myResourceManager = RibbonBar.GetResourceManager();
                if (myResourceManager != null)
                    str = myResourceManager.GetString(this.descID);
                if (str == null)
                    return string.Empty;
                else
                    return str;
            }
        }
    }
}
