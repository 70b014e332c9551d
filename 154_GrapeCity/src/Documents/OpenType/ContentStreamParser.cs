using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Reads a content stream one operation at a time: each call of <see cref="iz"/> moves to the
    /// next operator and gathers its operands.
    /// </summary>
    internal interface ContentStreamParser
    {
        /// <summary>Moves to the next operation; false at the end of the stream.</summary>
        bool iz();

        /// <summary>The operator of the current operation.</summary>
        string CurrentOperator { get; }

        /// <summary>The operands of the current operation, in stream order.</summary>
        IList<IPdfObject> Operands { get; }
    }
}
