/*
 * List used as a last-in, first-out stack of operations, pushing and popping at the end.
 */
using System.ComponentModel;
using System.Collections.Generic;

using GrapeCity.Documents.Common.Serialization;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class OperationStack : List<OperationBase>
    {
        public void Push(OperationBase op)
        {
            Add(op);
        }

        public OperationBase Pop()
        {
            // On an empty stack the indexer throws.
            var v = this[Count - 1];
            RemoveAt(Count - 1);
            return v;
        }
    }
}
