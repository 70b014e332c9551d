/*
 * Encodes line spacing as one integer plus a flag that marks multiple spacing.
 */
using GrapeCity.QuaveRen.Win.EvviRio;

namespace GrapeCity.QuaveRen.Win.Internal
{
    internal sealed class LineSpacing
    {
        public int dyaLine;
        public bool fMultLinespace;

        public void SetMulti(float factor)
        {
            // Multiples are stored in 240ths and truncated, so 1.5 gives 360.
            dyaLine = (int)(factor * 240.0f);
            fMultLinespace = true;
        }
        public void SetExactly(int amount)
        {
            // The amount is stored negated, so SetExactly(300) gives -300, while SetAtLeast keeps
            // amounts positive; with the flag off, the sign tells the two modes apart.
            dyaLine = -amount;
            fMultLinespace = false;
        }

        public void SetAtLeast(int amount)
        {
            dyaLine = amount;
            fMultLinespace = false;
        }
    }
}
