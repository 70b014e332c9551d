/*
 * A run of characters at one embedding level, with the classes at its start and end boundaries.
 */
namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
    internal struct LevelRun
    {
        public UnicodeClass Eor;

        public UnicodeClass Sor;

        public int Level;

        public CharType[] Characters;

        public UnicodeClass OrderingType
        {
            get
            {
                // Even levels give LeftToRight and odd ones give RightToLeft, so level 1 gives
                // RightToLeft.
                if (Level % 2 == 0)
                {
                    return UnicodeClass.LeftToRight;
                }

                return UnicodeClass.RightToLeft;
            }
        }
    }
}
