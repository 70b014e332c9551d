/*
 * Looks up localized strings and embedded images for the Windows controls, and supplies
 * description and category attributes whose text starts as a resource key and is resolved on
 * demand. SR and CellTypeSR forward each string request to one of two ResourceReader tables, and
 * the culture-less overloads pass a null CultureInfo. Images are read from manifest resources
 * under a fixed prefix. GetImageByHighDpi chooses between a normal image and a double-size variant
 * based on the device DPI. The attribute classes resolve their key through SR or CellTypeSR the
 * first time their text is read.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using GrapeCity.Framework.Spread.InputMan;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;

namespace GrapeCity.Win
{
    /// <summary>
    /// Provides control development resources to internal for shared.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Decided post SSE03 LUC and FXCop review to leave as is.")]
    internal class SR
    {
        private static GrapeCity.Framework.Spread.InputMan.ResourceReader StringsResource = GrapeCity.Framework.Spread.InputMan.Resources.Strings;
        /// <summary>
        /// Joined to the requested name with a dot to form the manifest resource name that GetImage
        /// opens.
        /// </summary>
        private static string ImageResourcePath = "GrapeCity.Win.Resources";

        public static string GetString(string name)
        {
            return StringsResource.GetString((CultureInfo)null, name);
        }

        public static string GetString(string name, params object[] args)
        {
            return StringsResource.GetString((CultureInfo)null, name, args);
        }

        public static string GetString(CultureInfo culture, string name)
        {
            return StringsResource.GetString(culture, name);
        }

        public static string GetString(CultureInfo culture, string name, params object[] args)
        {
            return StringsResource.GetString(culture, name, args);
        }

        public static Image GetImageByHighDpi(string resourceName)
        {
            if (!DpiHelper.IsScalingRequired)
                return SR.GetImage(resourceName);
            // Scale factor relative to the 96 DPI baseline. At 144 DPI it is 1.5, so the normal
            // image is scaled. At 192 DPI it is 2.0, so the double-size variant is tried first.
            double num = (double)DpiHelper.DeviceDpiX / 96.0;
            if (num <= 1.5)
            {
                Image image = SR.GetImage(resourceName);
                return DpiHelper.Scale(image);
            }
            // The variant name inserts ".200" before the extension, so "arrow.png" becomes
            // "arrow.200.png".
            string name = Path.GetFileNameWithoutExtension(resourceName) + ".200" + Path.GetExtension(resourceName);
            Image image1 = SR.GetImage(name);
            if (image1 != null)
            {
                // The variant is stored at twice the base size, so halving it gives the base size,
                // which DpiHelper.Scale then turns into the target size; for example, a 32x32
                // variant yields a 16x16 base before scaling.
                Size size1 = new Size(image1.Width / 2, image1.Height / 2);
                Size newSize = DpiHelper.Scale(size1);
                return DpiHelper.ScaleTo(image1, newSize);
            }
            // Falls back to scaling the normal image when no variant is embedded.
            Image image2 = SR.GetImage(resourceName);
            return DpiHelper.Scale(image2);
        }

        public static Image GetImage(string resourceName)
        {
            // Returns null rather than throwing when no resource has that name, and
            // GetImageByHighDpi relies on this to detect a missing variant.
            Stream manifestResourceStream = typeof(SR).Assembly.GetManifestResourceStream(SR.ImageResourcePath + "." + resourceName);
            if (manifestResourceStream != null)
                return Image.FromStream(manifestResourceStream);
            return (Image)null;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    internal class SRDescriptionAttribute : DescriptionAttribute
    {
        private bool _replaced;

        public SRDescriptionAttribute(string description)
          : base(description)
        {
        }

        public override string Description
        {
            get
            {
                // The constructor argument is a resource key. On the first read it is replaced by
                // its looked-up text, and the flag stops later reads from using that text as a key
                // again.
                if (!this._replaced)
                {
                    this._replaced = true;
                    this.DescriptionValue = SR.GetString(base.Description);
                }
                return base.Description;
            }
        }

        public override object TypeId
        {
            get
            {
                // TypeId is the runtime type of the first DescriptionAttribute found on
                // ISupportInitialize when there is one, otherwise the base TypeId.
                object[] customAttributes = typeof(ISupportInitialize).GetCustomAttributes(typeof(DescriptionAttribute), true);
                if (customAttributes.Length == 0)
                    return base.TypeId;
                return (object)customAttributes[0].GetType();
            }
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    internal class SRCategoryAttribute : CategoryAttribute
    {
        public SRCategoryAttribute(string category)
          : base(category)
        {
        }

        /// <summary>
        /// CategoryAttribute calls this when its Category property is first read, passing the
        /// constructor argument as the key; a null result leaves the key itself as the category
        /// text.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return SR.GetString(value);
        }
    }

    /// <summary>
    /// Provides control development resources to internal for shared.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Decided post SSE03 LUC and FXCop review to leave as is.")]
    internal class CellTypeSR
    {

        private static GrapeCity.Framework.Spread.InputMan.ResourceReader CellTypeResource = GrapeCity.Framework.Spread.InputMan.Resources.CellTypeStrings;

        public static string GetString(string name)
        {
            return CellTypeResource.GetString((CultureInfo)null, name);
        }

        public static string GetString(string name, params object[] args)
        {
            return CellTypeResource.GetString((CultureInfo)null, name, args);
        }

        public static string GetString(CultureInfo culture, string name)
        {
            return CellTypeResource.GetString(culture, name);
        }

        public static string GetString(CultureInfo culture, string name, params object[] args)
        {
            return CellTypeResource.GetString(culture, name, args);
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    internal class CellTypeSRDescriptionAttribute : DescriptionAttribute
    {
        private bool _replaced;

        public CellTypeSRDescriptionAttribute(string description)
          : base(description)
        {
        }

        public override string Description
        {
            get
            {
                // Same one-time key replacement as SRDescriptionAttribute, but looked up in the
                // cell-type table.
                if (!this._replaced)
                {
                    this._replaced = true;
                    this.DescriptionValue = CellTypeSR.GetString(base.Description);
                }
                return base.Description;
            }
        }
    }
}
