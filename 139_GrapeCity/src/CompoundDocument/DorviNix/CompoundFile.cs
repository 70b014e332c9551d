namespace GrapeCity.CompoundDocument.DorviNix
{
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// This is API for simple handling and managing Microsoft Office Compound File
    /// <see href="https://msdn.microsoft.com/en-us/library/dd942381.aspx">https://msdn.microsoft.com/en-us/library/dd942381.aspx</see>
    /// object. You can create, remove, save, open various compound file resources, 
    /// as well as work with compund document architecture and streams.
    /// </summary>
    internal class CompoundFile
    {
        private CompoundStorageFolder _drive = new CompoundStorageFolder();

        /// <summary>
        /// Gets the root storage object of this <see cref="CompoundFile"/>.
        /// </summary>
        public CompoundStorageFolder Drive
        {
            get
            {
                return this._drive;
            }
        }

        /// <summary>
        /// Opens a new Object Model Encapsulation Object.
        /// </summary>
        /// <param name="ms">Stream to open.</param>
        public void Open(Stream ms)
        {
            ms.Seek(0, SeekOrigin.Begin);

            var reader = new CompoundFileDataReader(ms);
            
            var data = new CompoundFileData();
            reader.Read(data);

            this._drive = new CompoundStorageFolder();
            FromLowLevelModel(this.Drive, data.RootItem);
        }

        /// <summary>
        /// Saves current <see cref="CompoundFile"/> to the specified <see cref="Stream"/>.
        /// </summary>
        /// <param name="ms">Stream to write to.</param>
        public void Save(Stream ms)
        {
            var data = CompoundFileData.CreateAndInitialize();

            ToLowLevelModel(this.Drive, data.RootItem);

            var writer = new CompoundFileDataWriter(ms);
            writer.Write(data);
            return;
        }

        private static void FromLowLevelModel(CompoundStorageFolder storage, CompoundStorageRecord parent)
        {
            foreach (CompoundStorageRecord rawItem in parent.Children)
            {
                switch (rawItem.ObjectType)
                {
                    case FatObjectType.StorageObject:
                        CompoundStorageFolder sub = new CompoundStorageFolder();
                        storage.Folders.Add(rawItem.Name, sub);
                        FromLowLevelModel(sub, rawItem);
                        break;
                    case FatObjectType.StreamObject:
                        storage.Files.Add(rawItem.Name, rawItem.Stream);
                        break;
                }
            }
        }

        private static void ToLowLevelModel(CompoundStorageFolder curFolder, CompoundStorageRecord parent)
        {
            ToLowLevelFolders(curFolder, parent);

            ToLowLevelFiles(curFolder, parent);
        }

        private static void ToLowLevelFolders(CompoundStorageFolder curFolder, CompoundStorageRecord parent)
        {
            foreach (KeyValuePair<string, CompoundStorageFolder> item in curFolder.Folders)
            {
                var child = new CompoundStorageRecord()
                {
                    Name = item.Key,
                    ObjectType = FatObjectType.StorageObject,
                    Stream = null,
                    StreamSize = 0,
                    Parent = parent
                };

                parent.Children.Add(child);
                ToLowLevelModel(item.Value, child);
            }
        }

        private static void ToLowLevelFiles(CompoundStorageFolder curFolder, CompoundStorageRecord parent)
        {
            foreach (KeyValuePair<string, byte[]> item in curFolder.Files)
            {
                var child = new CompoundStorageRecord()
                {
                    Name = item.Key,
                    ObjectType = FatObjectType.StreamObject,
                    Stream = item.Value,
                    StreamSize = item.Value == null ? 0 : item.Value.Length,
                    Parent = parent
                };

                parent.Children.Add(child);
            }
        }
    }
}
