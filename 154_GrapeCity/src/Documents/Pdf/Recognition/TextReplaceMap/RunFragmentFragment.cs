/*
 * Describes a piece of a run fragment: the fragment's index, the start offset and length within
 * it, and the piece's bounds.
 */
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Properties;
using GrapeCity.Documents.Drawing;
using System.Drawing;

namespace GrapeCity.Documents.Pdf.Recognition.TextReplaceMap
{
  internal class RunFragmentFragment
  {
    public int RunFragmentIndex;
    public int StartIndexInRunFragment;
    public int Length;
    public RectangleF BoundsR;
  }
}
