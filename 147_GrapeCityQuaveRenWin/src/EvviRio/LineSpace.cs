/*
 * Encodes line spacing in dyaLine plus a multiple flag: SetMulti stores the factor times 240,
 * truncated, so 1.5 gives 360; SetExactly stores the amount negated; SetAtLeast stores it as
 * given.
 */
namespace GrapeCity.QuaveRen.Win.EvviRio
{
    /// <summary>
    /// A class to manage the way line space.
    /// </summary>
    internal sealed class LineSpace
    {
        #region Fields

        public int dyaLine;
        public bool fMultLinespace;

        #endregion

        #region Methods

        public void SetMulti(float factor)
        {
            dyaLine = (int) (factor*240);
            fMultLinespace = true;
        }

        public void SetExactly(int amount)
        {
            // The negative sign marks exact spacing: SetExactly(300) leaves -300.
            dyaLine = -amount;
            fMultLinespace = false;
        }

        public void SetAtLeast(int amount)
        {
            dyaLine = amount;
            fMultLinespace = false;
        }

        #endregion
    }
}
