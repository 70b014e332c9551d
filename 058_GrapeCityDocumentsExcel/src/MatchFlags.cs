/*
 * Carries the two results of ChainHelper.CompareChains. ForwardMatch is the alignment with the
 * chosen field ignored, and ReverseMatch is the alignment with that field compared like every
 * other node.
 */
namespace GrapeCity.Documents.Excel
{
    internal class MatchFlags
    {
        private bool forwardMatch;
        private bool reverseMatch;

        public bool ForwardMatch
        {
            get
            {
                return this.forwardMatch;
            }

            set
            {
                this.forwardMatch = value;
            }
        }

        public bool ReverseMatch
        {
            get
            {
                return this.reverseMatch;
            }

            set
            {
                this.reverseMatch = value;
            }
        }

        public MatchFlags(bool forwardMatch, bool reverseMatch)
        {
            this.ForwardMatch = forwardMatch;
            this.ReverseMatch = reverseMatch;
        }
    }
}
