namespace GrapeCity.QuaveRen.Rendering.Bidi
{
    /// <summary>
    ///     Data structure representing all characters of a given level within a document.
    /// </summary>
    public struct LevelRun
    {
        /// <summary>
        ///     Direction at the end of the run (eor).
        /// </summary>
        public UnicodeClass EndOfRun;

        /// <summary>
        ///     Direction at the start of the run (sor).
        /// </summary>
        public UnicodeClass StartOfRun;

        /// <summary>
        ///     The level of a level run.
        /// </summary>
        public int Level;

        /// <summary>
        ///     The array of CharType objects representing characters and their properties.
        /// </summary>
        public CharType[] Characters;

        /// <summary>
        ///     Gets the direction of the run: left-to-right for even levels, right-to-left for odd levels.
        /// </summary>
        public UnicodeClass OrderingType
        {
            get
            {
                // For example, level 0 or 2 gives LeftToRight and level 1 gives RightToLeft. A
                // negative odd level also gives RightToLeft, because its remainder is -1, not 0.
                if (Level % 2 == 0)
                {
                    return UnicodeClass.LeftToRight;
                }

                return UnicodeClass.RightToLeft;
            }
        }
    }
}
