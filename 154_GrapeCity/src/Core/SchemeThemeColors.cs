/*
 * Enumerates scheme theme colors; the members other than NotThemeColor use each value from 0
 * through 16 exactly once, listed out of numeric order.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Text;

namespace GrapeCity.Core
{
    public enum SchemeThemeColors
    {
        /// <summary>
        /// The only negative value, kept apart from every theme slot.
        /// </summary>
        NotThemeColor = -1,
        Accent1 = 4,
        Accent2 = 5,
        Accent3 = 6,
        Accent4 = 7,
        Accent5 = 8,
        Accent6 = 9,
        Background1 = 0,
        Background2 = 2,
        FollowedHyperlink = 11,
        Hyperlink = 10,
        Text1 = 1,
        Text2 = 3,
        PhColor = 12,
        Dark1 = 13,
        Dark2 = 14,
        Light1 = 15,
        Light2 = 16,
    }
}
