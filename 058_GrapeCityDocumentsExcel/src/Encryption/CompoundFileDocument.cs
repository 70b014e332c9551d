/*
 * Keeps a compound file as a tree of StorageNode objects, each holding named sub-storages and
 * named stream bytes. Load reads the whole stream with CompoundFileReader and copies its directory
 * tree into that structure. Save turns the tree back into DirectoryEntry objects under the root of
 * a default CompoundFileContext and passes them to CompoundFileWriter. Only storage and stream
 * entries are carried across; entries of other types are dropped on load.
 */
namespace GrapeCity.Documents.Excel.Encryption
{
    using System.Collections.Generic;
    using System.IO;

    internal class CompoundFileDocument
    {
        private StorageNode root = new StorageNode();

        public StorageNode Root
        {
            get
            {
                return this.root;
            }
        }

        /// <summary>
        /// Reading starts at offset 0 whatever the stream's position. The tree is replaced only
        /// after reader.Read returns, so if Read throws, the previous Root is kept.
        /// </summary>
        public void Load(Stream stream)
        {
            stream.Seek(0L, SeekOrigin.Begin);
            CompoundFileReader reader = new CompoundFileReader(stream);
            CompoundFileContext context = new CompoundFileContext();
            reader.Read(context);
            this.root = new StorageNode();
            CompoundFileDocument.LoadStorage(this.Root, context.RootEntry);
        }

        public void Save(Stream stream)
        {
            CompoundFileContext context = CompoundFileContext.CreateDefault();
            CompoundFileDocument.AddEntries(this.Root, context.RootEntry);
            CompoundFileWriter writer = new CompoundFileWriter(stream);
            writer.WriteDocument(context);
        }

        /// <summary>
        /// Copies one level of the directory tree and recurses into each sub-storage. Sibling names
        /// go through Dictionary.Add, so two children with the same name throw ArgumentException.
        /// Stream nodes get the entry's Data array itself.
        /// </summary>
        private static void LoadStorage(StorageNode node, DirectoryEntry entry)
        {
            foreach (DirectoryEntry child in entry.Children)
            {
                bool flag = child.EntryType == DirectoryEntryType.StorageObject;
                if (flag)
                {
                    StorageNode storage = new StorageNode();
                    node.Storages.Add(child.Name, storage);
                    CompoundFileDocument.LoadStorage(storage, child);
                }
                else
                {
                    bool flag2 = child.EntryType == DirectoryEntryType.StreamObject;
                    if (flag2)
                    {
                        node.Streams.Add(child.Name, child.Data);
                    }
                }
            }
        }

        /// <summary>
        /// Under each parent, sub-storage entries are appended to Children before stream entries;
        /// AddStorageEntries recurses back here for every sub-storage.
        /// </summary>
        private static void AddEntries(StorageNode node, DirectoryEntry entry)
        {
            CompoundFileDocument.AddStorageEntries(node, entry);
            CompoundFileDocument.AddStreamEntries(node, entry);
        }

        private static void AddStorageEntries(StorageNode node, DirectoryEntry entry)
        {
            foreach (KeyValuePair<string, StorageNode> keyValuePair in node.Storages)
            {
                DirectoryEntry child = new DirectoryEntry();
                child.Name = keyValuePair.Key;
                child.EntryType = DirectoryEntryType.StorageObject;
                child.Data = null;
                child.Size = 0L;
                child.Parent = entry;
                DirectoryEntry item = child;
                entry.Children.Add(item);
                CompoundFileDocument.AddEntries(keyValuePair.Value, item);
            }
        }

        private static void AddStreamEntries(StorageNode node, DirectoryEntry entry)
        {
            foreach (KeyValuePair<string, byte[]> keyValuePair in node.Streams)
            {
                DirectoryEntry child = new DirectoryEntry();
                child.Name = keyValuePair.Key;
                child.EntryType = DirectoryEntryType.StreamObject;
                child.Data = keyValuePair.Value;
                // A null byte array is saved as an entry of size 0 with no data.
                child.Size = ((keyValuePair.Value == null) ? 0 : keyValuePair.Value.Length);
                child.Parent = entry;
                DirectoryEntry item = child;
                entry.Children.Add(item);
            }
        }
    }
}
