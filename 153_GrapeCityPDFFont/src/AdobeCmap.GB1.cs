using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;

#nullable disable

namespace GrapeCity.PDF.Font
{
    /// <summary>
    /// Represents a character-code to CID mapping
    /// </summary>
    public partial class AdobeCmap
    {
        #region Internal Classes

        internal partial class AdobeCmapGB1 : AdobeCmapBase
        {
            /// <summary>
            /// Constructor method for <see cref="AdobeCmapGB1">AdobeCmapGB1</see>
            /// </summary>
            internal AdobeCmapGB1() : base("")
            {
            }
        }
        #endregion
    }
}
