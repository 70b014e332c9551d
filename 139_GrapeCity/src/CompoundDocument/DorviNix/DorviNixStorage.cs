namespace GrapeCity.CompoundDocument.DorviNix
{
    using System;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// A storage of a compound document kept in memory by <see cref="CompoundFile"/>: streams are
    /// byte arrays of a <see cref="CompoundStorageFolder"/> and the whole file is written at once.
    /// </summary>
    internal class DorviNixStorage : IStorage
    {
        private readonly CompoundFile _file;
        private readonly CompoundStorageFolder _folder;

        public DorviNixStorage()
        {
            this._file = new CompoundFile();
            this._folder = this._file.Drive;
        }

        private DorviNixStorage(CompoundFile file, CompoundStorageFolder folder)
        {
            this._file = file;
            this._folder = folder;
        }

        public Stream CreateStream(string name)
        {
            this._folder.Files[name] = new byte[0];
            return new FolderStream(this._folder, name, new byte[0], true);
        }

        public Stream OpenStream(string name)
        {
            return this.OpenStream(name, false);
        }

        public Stream OpenStream(string name, bool readOnly)
        {
            byte[] data;
            if (!this._folder.Files.TryGetValue(name, out data))
            {
                throw new FileNotFoundException(name);
            }

            return new FolderStream(this._folder, name, data ?? new byte[0], !readOnly);
        }

        public IStorage CreateStorage(string name)
        {
            var folder = new CompoundStorageFolder();
            this._folder.Folders[name] = folder;
            return new DorviNixStorage(this._file, folder);
        }

        public IStorage OpenStorage(string name)
        {
            return this.OpenStorage(name, false);
        }

        public IStorage OpenStorage(string name, bool readOnly)
        {
            CompoundStorageFolder folder;
            if (!this._folder.Folders.TryGetValue(name, out folder))
            {
                throw new FileNotFoundException(name);
            }

            return new DorviNixStorage(this._file, folder);
        }

        public string[] GetStreams()
        {
            return this._folder.Files.Keys.ToArray();
        }

        public string[] GetStorages()
        {
            return this._folder.Folders.Keys.ToArray();
        }

        public void Close()
        {
        }

        /// <summary>Writes the whole compound file this storage belongs to.</summary>
        public void WriteToStream(Stream stream)
        {
            this._file.Save(stream);
        }

        public void Dispose()
        {
            this.Close();
        }

        /// <summary>A stream whose bytes go back into the folder on every flush and on close.</summary>
        private sealed class FolderStream : MemoryStream
        {
            private readonly CompoundStorageFolder _folder;
            private readonly string _name;
            private readonly bool _writable;

            public FolderStream(CompoundStorageFolder folder, string name, byte[] data, bool writable)
            {
                this._folder = folder;
                this._name = name;
                this._writable = writable;
                this.Write(data, 0, data.Length);
                this.Position = 0;
            }

            public override bool CanWrite
            {
                get { return this._writable && base.CanWrite; }
            }

            public override void Flush()
            {
                base.Flush();
                if (this._writable)
                {
                    this._folder.Files[this._name] = this.ToArray();
                }
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && this.CanRead)
                {
                    this.Flush();
                }

                base.Dispose(disposing);
            }
        }
    }
}
