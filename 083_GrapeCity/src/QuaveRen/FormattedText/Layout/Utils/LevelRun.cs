using GrapeCity.QuaveRen.FormattedText.Layout;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
    /// <summary>
    /// The level run struct represents the general unicode class; Left to Right,
    /// Right to Left.  Primarily used by the BiDiText class.
    /// </summary>
    internal struct LevelRun
    {
        /// <summary>
        /// Sor and Eor are stored only and never derived here; whoever builds the run must set them
        /// alongside Level.
        /// </summary>
        private UnicodeClass _sor;
        private UnicodeClass _eor;
        private int _level;
        /// <summary>
        /// The array is held by reference, so copies of this struct share and can modify the same
        /// characters.
        /// </summary>
        private CharType[] _characterRun;

        /// <summary>
        /// Obtains the eor, see UAX-9 and BiDi for more info.
        /// </summary>
        public UnicodeClass Eor { get { return _eor; } set { _eor = value; } }

        /// <summary>
        /// Obtains the sor, see UAX-9 and BiDi for more info.
        /// </summary>
        public UnicodeClass Sor { get { return _sor; } set { _sor = value; } }

        /// <summary>
        /// Represents the ordering type of right to left, or left to right.
        /// </summary>
        public UnicodeClass OrderingType
        {
            get
            {
                // Even embedding levels are left to right and odd levels right to left, so level 0
                // gives LeftToRight and level 1 gives RightToLeft. A negative odd level gives a
                // remainder of -1, which also falls through to RightToLeft.
                if (_level % 2 == 0)
                    return UnicodeClass.LeftToRight;
                return UnicodeClass.RightToLeft;
            }
        }

        /// <summary>
        /// The level of the character array.
        /// </summary>
        public int Level { get { return _level; } set { _level = value; } }

        /// <summary>
        /// CharType array.
        /// </summary>
        public CharType[] Characters { get { return _characterRun; } set { _characterRun = value; } }
    }
}
