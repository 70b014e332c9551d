/*
 * Ties the provider base to the product info type, so its subclasses share one license cache, one
 * dialog flag and one product guid. It also makes the about-box hook call AboutBox.Show.
 */
using System;

namespace GrapeCity.Licenses
{
    internal abstract class QuaveRenLicenseProvider : GcLicenseProvider<QuaveRenProductInfo>
    {
        /// <summary>
        /// Shows the about box.
        /// </summary>
        /// <param name="componentType"></param>
        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
        internal override void ShowAboutBox(Type componentType)
        {
            AboutBox.Show();
        }
    }
}
