/*
 * Represents one storage in the in-memory compound file tree, with sub-storages and stream bytes
 * each keyed by name in a Dictionary using the default case-sensitive string comparison. A
 * stream's array may be null, and Save writes it as an empty stream.
 */
namespace GrapeCity.Documents.Excel.Encryption
{
    using System.Collections.Generic;

    internal class StorageNode
    {
        private readonly Dictionary<string, StorageNode> storages = new Dictionary<string, StorageNode>();

        private readonly Dictionary<string, byte[]> streams = new Dictionary<string, byte[]>();

        public Dictionary<string, StorageNode> Storages
        {
            get
            {
                return this.storages;
            }
        }

        public Dictionary<string, byte[]> Streams
        {
            get
            {
                return this.streams;
            }
        }
    }
}
