/*
 * Builds, once through a static constructor, a shared default color scheme with all twelve theme
 * color slots filled. The first two slots come from DefaultColorSource, and the rest are built
 * with Color2.d from fixed component bytes.
 */
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel
{
    internal static class OfficeThemeDefaults
    {
        /// <summary>
        /// This one instance is shared by every caller, so writing through its indexer changes the
        /// default everywhere. Clone it before making changes.
        /// </summary>
        public static readonly ColorScheme2 Default;

        static OfficeThemeDefaults()
        {
            Default = new ColorScheme2();
            Default.Name = "Office";
            Default[ThemeColor.Light1] = DefaultColorSource.a;
            Default[ThemeColor.Dark1] = DefaultColorSource.b;
            Default[ThemeColor.Light2] = Color2.d(0xFF, 0xE7, 0xE6, 0xE6);
            Default[ThemeColor.Dark2] = Color2.d(0xFF, 0x44, 0x54, 0x6A);
            Default[ThemeColor.Accent1] = Color2.d(0xFF, 0x5B, 0x9B, 0xD5);
            Default[ThemeColor.Accent2] = Color2.d(0xFF, 0xED, 0x7D, 0x31);
            Default[ThemeColor.Accent3] = Color2.d(0xFF, 0xA5, 0xA5, 0xA5);
            Default[ThemeColor.Accent4] = Color2.d(0xFF, 0xFF, 0xC0, 0x00);
            Default[ThemeColor.Accent5] = Color2.d(0xFF, 0x44, 0x72, 0xC4);
            Default[ThemeColor.Accent6] = Color2.d(0xFF, 0x70, 0xAD, 0x47);
            Default[ThemeColor.Hyperlink] = Color2.d(0xFF, 0x05, 0x63, 0xC1);
            Default[ThemeColor.FollowedHyperlink] = Color2.d(0xFF, 0x95, 0x4F, 0x72);
        }
    }
}
