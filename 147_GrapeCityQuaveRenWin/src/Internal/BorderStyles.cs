/*
 * Integer codes for border line styles, numbered from 0 for a single thin line to 24 for engraved,
 * twenty-five in all. The class holds only these constants, so callers store and compare plain int
 * values rather than an instance.
 */
namespace GrapeCity.QuaveRen.Win.Internal
{
    // <summary>
    // Summary description for BorderStyle.
    // </summary>
    internal class BorderStyles
    {
        /// <summary>
        /// Values run without gaps from 0 to 24; the thick/thin group at 11 to 13 repeats as its _M
        /// forms at 14 to 16 and its _L forms at 17 to 19, in the same order each time.
        /// </summary>
        internal const int BORDERSTYLE_SINGLETH = 0;
        internal const int BORDERSTYLE_DOUBLETH = 1;
        internal const int BORDERSTYLE_SHADOWED = 2;
        internal const int BORDERSTYLE_DOUBLE = 3;
        internal const int BORDERSTYLE_DOTTED = 4;
        internal const int BORDERSTYLE_DASHED = 5;
        internal const int BORDERSTYLE_HAIR = 6;
        internal const int BORDERSTYLE_DASHSMALL = 7;
        internal const int BORDERSTYLE_DOTDASH = 8;
        internal const int BORDERSTYLE_DOTDOTDASH = 9;
        internal const int BORDERSTYLE_TRIPLE = 10;
        internal const int BORDERSTYLE_THICKTHIN = 11;
        internal const int BORDERSTYLE_THINTHICK = 12;
        internal const int BORDERSTYLE_THINTHICKTHIN = 13;
        internal const int BORDERSTYLE_THICKTHIN_M = 14;
        internal const int BORDERSTYLE_THINTHICK_M = 15;
        internal const int BORDERSTYLE_THINTHICKTHIN_M = 16;
        internal const int BORDERSTYLE_THICKTHIN_L = 17;
        internal const int BORDERSTYLE_THINTHICK_L = 18;
        internal const int BORDERSTYLE_THINTHICKTHIN_L = 19;
        internal const int BORDERSTYLE_WAVY = 20;
        internal const int BORDERSTYLE_DOUBLEWAVY = 21;
        internal const int BORDERSTYLE_STRIPED = 22;
        internal const int BORDERSTYLE_EMBOSS = 23;
        internal const int BORDERSTYLE_ENGRAVE = 24;

        /// <summary>
        /// The constructor does nothing, and an instance carries no data.
        /// </summary>
        public BorderStyles()
        {
        }
    }
}
