/*
 * Document-wide page size, margins, starting page number, tab width and display flags.
 */
namespace GrapeCity.QuaveRen.Win.Internal
{
    internal class DocumentSettings : System.ICloneable
    {
        public bool bShowHiddenText;

        public int dxLeft;

        public int dxRight;

        public int dyBottom;

        public int dyTop;

        public int pgnStart;
        public bool bWidowCtrl;

        /// <summary>
        /// These defaults apply until set: tab width 720, page 12240 by 15840.
        /// </summary>
        public int defaultTabWidth = 720;

        public int dxPage = 12240;

        public int dyPage = 15840;

        public object Clone()
        {
            // All fields are value types, so this shallow copy is fully independent of the source.
            return MemberwiseClone();
        }
    }
}
