using System;
using System.Globalization;
using System.IO;
using System.Resources;
using GrapeCity.Common;

namespace GrapeCity.Common.Resources
{
    /// <summary>
    /// The licence texts and images of the input controls' licence version (ProviderInfo2, ProductLicenseProvider2,
    /// LicenseDialog8): written from those callers over LicenseResource, whose dialog (LicenseDialog2) reads the same
    /// parts in the same order. The severity and link kinds are that version's enums, value for value.
    /// </summary>
    internal static class LicenseResource2
    {
        internal static ResourceManager Resources { get => LicenseResource.ResourceManager; set => LicenseResource.ResourceManager = value; }

        internal static CultureInfo Culture { get => LicenseResource.Culture; set => LicenseResource.Culture = value; }

        internal static MemoryStream InfoStream => LicenseResource.InfoImage;

        internal static MemoryStream WarningStream => LicenseResource.WarningImage;

        internal static MemoryStream ErrorStream => LicenseResource.ErrorImage;

        internal static MemoryStream LogomarkStream => LicenseResource.LicenseDialogLauncher;

        internal static ZoomMode GetLicenseStatus(ActivationState2 state)
        {
            return (ZoomMode)(int)LicenseResource.GetSeverity((ActivationState)(int)state);
        }

        internal static string GetDialogText()
        {
            return LicenseResource.GetDialogTitle();
        }

        internal static string GetOkButtonText()
        {
            return LicenseResource.GetOkButtonText();
        }

        internal static string GetAboutButtonText()
        {
            return LicenseResource.GetAboutButtonText();
        }

        internal static string GetRunBodyDetailHeader()
        {
            return LicenseResource.GetRunDetailHeader();
        }

        internal static string GetDesignHeader(LicensedProduct3 product, bool isEvaluation, ActivationState2 state, int remainingDays)
        {
            return LicenseResource.GetHeaderText(new Product(product), isEvaluation, (ActivationState)(int)state, remainingDays);
        }

        internal static string GetDesignBody(LicensedProduct3 product, bool isEvaluation, ActivationState2 state, int remainingDays, out ViewMode2 linkKind)
        {
            ToolState kind;
            string text = LicenseResource.GetBodyText(new Product(product), isEvaluation, (ActivationState)(int)state, remainingDays, out kind);
            linkKind = (ViewMode2)(int)kind;
            return text;
        }

        internal static string GetDesignLinkRunActivateTool()
        {
            return LicenseResource.GetActivateToolLinkText();
        }

        internal static string GetHelpLinkText(ViewMode2 linkKind)
        {
            return LicenseResource.GetLinkText((ToolState)(int)linkKind);
        }

        internal static string GetRunBodyDetail(LicensedProduct3 product, bool isEvaluation, ActivationState2 state, DateTime baseDate, string machine, string productKey)
        {
            return LicenseResource.GetDetailText(new Product(product), isEvaluation, (ActivationState)(int)state, baseDate, machine, productKey);
        }

        /// <summary>The product as LicenseResource reads it: its name and version.</summary>
        private sealed class Product : ProductInfo2
        {
            readonly LicensedProduct3 product;

            public Product(LicensedProduct3 product)
            {
                this.product = product;
            }

            public override Guid ProductId => product.ProductId;

            public override string ProductName => product.ProductName;

            public override Version ProductVersion => product.ProductVersion;
        }
    }
}
