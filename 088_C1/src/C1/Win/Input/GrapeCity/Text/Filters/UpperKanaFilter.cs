using CharHelper = global::GrapeCity.Framework.Spread.InputMan.CellType.CharHelper; // 094's built character tests (one copy)
namespace C1.Win.Input.GrapeCity.Text.Filters
{
    /// <summary>
    /// Represents a filter that accepts upper kana characters.
    /// </summary>
    [System.Serializable]
    class UpperKanaFilter : CharacterFilter
    {
        #region ctor

        /// <summary>Create a new instance.</summary>
        public UpperKanaFilter() : base() { }
        #endregion

        #region Function

        /// <summary>
        /// If characters meet the rules of the filter, this function returns true, else returns false.
        /// </summary>
        public override bool MatchesAt(string text, int pos, out int length)
        {
            // Accepts one upper kana character; anything else defers to the base filter.
            if (CharHelper.IsUpperKana(text[pos]))
            {
                length = 1;
                return true;
            }
            return base.MatchesAt(text, pos, out length);
        }
        #endregion
    }
}
