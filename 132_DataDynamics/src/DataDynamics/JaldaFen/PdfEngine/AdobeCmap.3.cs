/*
 * Defines a parameterless constructor that passes the fixed name "WinAnsiEncoding" to the
 * AdobeCmapBase constructor.
 */
namespace DataDynamics.JaldaFen.PdfEngine
{
    internal partial class AdobeCmap
    {
        internal partial class AdobeCmapJapan1 : AdobeCmap.AdobeCmapBase
        {
            /// <summary>
            /// The encoding name is hard-coded, so every instance gets the same one.
            /// </summary>
            internal AdobeCmapJapan1()
                : base("WinAnsiEncoding")
            {
            }
        }
    }
}
