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

        /// <summary>The operands under the name the colour readers use.</summary>
        IList<IPdfObject> be { get; }

        /// <summary>Moves to the next operation (as <see cref="iz"/>).</summary>
        bool MoveNext();

        /// <summary>The operator of the current operation (as <see cref="CurrentOperator"/>).</summary>
        string OperatorName { get; }

        /// <summary>The document that resolves the stream's indirect objects.</summary>
        GrapeCity.Documents.Pdf.EldeRaDocument Document { get; }

        /// <summary>Whether inline images are read into image objects.</summary>
        bool ShouldDecodeImages { get; }

        /// <summary>Whether inline images are parsed (as <see cref="ShouldDecodeImages"/>).</summary>
        bool ParseInlineImages { get; }

        /// <summary>Goes back to the start of the stream.</summary>
        void Reset();
    }
}
