using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.TextMap;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Represents a found position in the PDF document.
    /// </summary>
    public class FoundPosition
    {
        int pageIndex;

        string nearText;

        int positionInNearText;

        TextMapFragment textMapFragment;

        Quadrilateral[] bounds;

        /// <summary>
        /// PageIndex is not set here and stays 0 until assigned through its internal setter.
        /// </summary>
        internal FoundPosition(string nearText, int positionInNearText, TextMapFragment textMapFragment, Quadrilateral[] bounds)
        {
            this.nearText = nearText;
            this.positionInNearText = positionInNearText;
            this.textMapFragment = textMapFragment;
            this.bounds = bounds;
        }

        /// <summary>
        /// Checks whether two found positions are the same.
        /// </summary>
        public static bool AreSame(FoundPosition fp1, FoundPosition fp2)
        {
            // Two nulls count as the same, one null as different.
            if (fp1 == null && fp2 == null)
                return true;
            if (fp1 == null || fp2 == null)
                return false;
            // Compares values rather than references; the bounds are compared through FloatCompare
            // rather than by reference.
            return fp1.pageIndex == fp2.pageIndex &&
                       fp1.nearText == fp2.nearText &&
                       fp1.positionInNearText == fp2.positionInNearText &&
                       Documents.Pdf.TextMap.TextMapFragment.AreSame(fp1.textMapFragment, fp2.textMapFragment) &&
                       GrapeCity.Documents.OpenType.FloatCompare.AreEqual(fp1.bounds, fp2.bounds);
        }

        /// <summary>
        /// Gets the index of found page.
        /// </summary>
        public int PageIndex
        {
            get
            {
                return pageIndex;
            }
            internal set
            {
                pageIndex = value;
            }
        }

        /// <summary>
        /// Gets the near text part, including found text.
        /// </summary>
        public string NearText
        {
            get
            {
                return nearText;
            }
        }

        /// <summary>
        /// Gets position of found text in <see cref="NearText"/>.
        /// </summary>
        public int PositionInNearText
        {
            get
            {
                return positionInNearText;
            }
        }

        /// <summary>
        /// Gets found text map fragment.
        /// </summary>
        public TextMapFragment TextMapFragment
        {
            get
            {
                return textMapFragment;
            }
        }

        /// <summary>
        /// Gets found text bounds.
        /// </summary>
        public Quadrilateral[] Bounds
        {
            get
            {
                return bounds;
            }
        }

    } // class FoundPosition
} // namespace GrapeCity.Documents.Pdf
