/*
 * Maps package part keys to their raw byte content.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel
{
    internal class PartBlobMap
    {
        /// <summary>
        /// PartKey does not override equality, so lookups succeed only with the same key instance.
        /// </summary>
        public IDictionary<PartKey, byte[]> PartBlobs = new Dictionary<PartKey, byte[]>();
    }
}
