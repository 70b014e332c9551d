using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// A colour key mask (an image's /Mask array, PDF 8.9.6.4): a [min max] range of raw sample
    /// values per colour component; a pixel whose every component falls in its range is not
    /// painted.
    /// </summary>
    internal class ColorKeyMask : PdfArrayWrapper
    {
        private int[] m_Ranges;

        internal ColorKeyMask(IPdfArray array)
            : base(array)
        {
        }

        private int[] Ranges
        {
            get
            {
                if (m_Ranges == null)
                {
                    var list = m_PdfObject.Array;
                    var ranges = new int[list.Count / 2 * 2];
                    for (int i = 0; i < ranges.Length; i++)
                        ranges[i] = m_PdfObject.GetInt(i, 0);
                    m_Ranges = ranges;
                }
                return m_Ranges;
            }
        }

        /// <summary>The number of colour components the mask has ranges for.</summary>
        internal int e() => Ranges.Length / 2;

        private bool InRange(int component, int value)
        {
            var r = Ranges;
            int i = component * 2;
            return i + 1 < r.Length && value >= r[i] && value <= r[i + 1];
        }

        /// <summary>True when a one-component sample is masked.</summary>
        internal bool a(int v0) => InRange(0, v0);

        /// <summary>True when a three-component sample is masked.</summary>
        internal bool b(int v0, int v1, int v2) => InRange(0, v0) && InRange(1, v1) && InRange(2, v2);

        /// <summary>True when a four-component sample is masked.</summary>
        internal bool c(int v0, int v1, int v2, int v3) => InRange(0, v0) && InRange(1, v1) && InRange(2, v2) && InRange(3, v3);

        /// <summary>True when every sample of the pixel is masked.</summary>
        internal bool d(int[] samples)
        {
            if (samples == null || samples.Length == 0)
                return false;
            for (int i = 0; i < samples.Length; i++)
            {
                if (!InRange(i, samples[i]))
                    return false;
            }
            return true;
        }
    }
}
