/*
 * Supplies the product identity shared by the derived license providers and shows SplashForm as
 * the about box. Each read of DefaultProductInfo builds a new ProductInfo.
 */
using System;
using System.Windows.Forms;
using SmartAssembly.Attributes;

namespace GrapeCity.Licenses
{
    internal abstract class AR7BaseLicenseProvider: PowerToolsLicenseProvider
    {
        internal override ProductInfo DefaultProductInfo
        {
            get
            {
                // Vendor and package numbers, an identifying string and three web addresses are
                // packed into one ProductInfo for the license dialogs.
                ushort vendorID = 5;
                ushort packageID = 42;
                string guid = "6BACB066-B9BA-4579-B4CD-048D309833A8";
                string webFAQUrl = @"http://reports.example";
                string webActivationUrl = @"http://reports.example";
                string webShopUrl = @"http://reports.example/Pricing";
                return new ProductInfo(vendorID, packageID, guid, webFAQUrl, webActivationUrl, webShopUrl);
            }
        }
        [DoNotObfuscate]
        internal override void ShowAboutBox(Type componentType)
        {
            SplashForm f = new SplashForm();
            // Any exception raised while showing the about dialog is swallowed, so the about
            // request never passes an error to its caller.
            try
            {
                f.ShowDialog();
                f.Dispose();
            }
            catch (Exception)
            {
            }
        }
    }
}
