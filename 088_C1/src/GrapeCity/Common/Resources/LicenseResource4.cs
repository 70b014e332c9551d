using System;
using System.Globalization;
using System.IO;
using System.Resources;
using GrapeCity.Common;

namespace GrapeCity.Common.Resources
{
    /// <summary>
    /// The licence texts and images of the ribbon's licence version (ProductLicenseProvider, ProviderInfo4, LicenseDialog6),
    /// which names them by short names: written from those callers over LicenseResource, whose dialog (LicenseDialog2) reads
    /// the same parts in the same order. The severity and link kinds are that version's enums, value for value.
    /// </summary>
    internal static class LicenseResource4
    {
        internal static ResourceManager aw { get => LicenseResource.ResourceManager; set => LicenseResource.ResourceManager = value; }

        internal static CultureInfo ax { get => LicenseResource.Culture; set => LicenseResource.Culture = value; }

        internal static MemoryStream az => LicenseResource.InfoImage;

        internal static MemoryStream ba => LicenseResource.WarningImage;

        internal static MemoryStream ay => LicenseResource.ErrorImage;

        internal static MemoryStream bb => LicenseResource.LicenseDialogLauncher;

        internal static SpinDirection a(ActivationState4 state)
        {
            return (SpinDirection)(int)LicenseResource.GetSeverity((ActivationState)(int)state);
        }

        internal static string b()
        {
            return LicenseResource.GetDialogTitle();
        }

        internal static string c()
        {
            return LicenseResource.GetOkButtonText();
        }

        internal static string d()
        {
            return LicenseResource.GetAboutButtonText();
        }

        internal static string f()
        {
            return LicenseResource.GetRunDetailHeader();
        }

        internal static string g(LicensedProduct2 product, bool isEvaluation, ActivationState4 state, int remainingDays)
        {
            return LicenseResource.GetHeaderText(new Product(product), isEvaluation, (ActivationState)(int)state, remainingDays);
        }

        internal static string i(LicensedProduct2 product, bool isEvaluation, ActivationState4 state, int remainingDays, out CalendarView linkKind)
        {
            ToolState kind;
            string text = LicenseResource.GetBodyText(new Product(product), isEvaluation, (ActivationState)(int)state, remainingDays, out kind);
            linkKind = (CalendarView)(int)kind;
            return text;
        }

        internal static string k()
        {
            return LicenseResource.GetActivateToolLinkText();
        }

        internal static string l(CalendarView linkKind)
        {
            return LicenseResource.GetLinkText((ToolState)(int)linkKind);
        }

        internal static string m(LicensedProduct2 product, bool isEvaluation, ActivationState4 state, DateTime baseDate, string machine, string productKey)
        {
            return LicenseResource.GetDetailText(new Product(product), isEvaluation, (ActivationState)(int)state, baseDate, machine, productKey);
        }

        /// <summary>The product as LicenseResource reads it: its name and version.</summary>
        private sealed class Product : ProductInfo2
        {
            readonly LicensedProduct2 product;

            public Product(LicensedProduct2 product)
            {
                this.product = product;
            }

            public override Guid ProductId => product.ProductId;

            public override string ProductName => product.ProductName;

            public override Version ProductVersion => product.ProductVersion;
        }
    }
}
