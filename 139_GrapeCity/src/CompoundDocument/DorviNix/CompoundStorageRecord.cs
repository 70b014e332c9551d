namespace GrapeCity.CompoundDocument.DorviNix
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// One 128-byte directory entry of a compound file: a storage or a stream, with its place in
    /// the red-black tree of its siblings and, for a stream, its data.
    /// </summary>
    internal class CompoundStorageRecord : RedBlackTreeItem<CompoundStorageRecord>
    {
        /// <summary>Marks a sibling or child link that points nowhere.</summary>
        internal const int NoStream = -1;

        public CompoundStorageRecord()
        {
            this.LeftSibling = NoStream;
            this.RightSibling = NoStream;
            this.Child = NoStream;
            this.ClsId = new byte[16];
        }

        /// <summary>Name of the entry, at most 31 characters.</summary>
        public string Name { get; set; }

        public FatObjectType ObjectType { get; set; }

        /// <summary>ID of the root of the children's tree, or -1.</summary>
        public int Child { get; set; }

        public byte[] ClsId { get; set; }

        public int StateBits { get; set; }

        public long CreationTime { get; set; }

        public long ModifiedTime { get; set; }

        /// <summary>First sector (or mini sector) of the stream.</summary>
        public int StartingSectorLocation { get; set; }

        public long StreamSize { get; set; }

        /// <summary>Data of a stream; the mini stream for the root entry.</summary>
        public byte[] Stream { get; set; }

        /// <summary>Reads one directory entry.</summary>
        public void Read(BinaryReader br)
        {
            byte[] name = br.ReadBytes(64);
            int nameLength = br.ReadUInt16();
            this.ObjectType = (FatObjectType)br.ReadByte();
            this.TreeNodeColor = (RedBlackColor)br.ReadByte();
            this.LeftSibling = br.ReadInt32();
            this.RightSibling = br.ReadInt32();
            this.Child = br.ReadInt32();
            this.ClsId = br.ReadBytes(16);
            this.StateBits = br.ReadInt32();
            this.CreationTime = br.ReadInt64();
            this.ModifiedTime = br.ReadInt64();
            this.StartingSectorLocation = br.ReadInt32();
            this.StreamSize = br.ReadInt64();

            // The length counts bytes with the terminating null character.
            int chars = Math.Max(0, Math.Min(nameLength, 64) / 2 - 1);
            this.Name = Encoding.Unicode.GetString(name, 0, chars * 2);
        }

        /// <summary>Writes this entry as 128 bytes.</summary>
        public void Write(BinaryWriter bw)
        {
            string name = this.Name ?? string.Empty;
            if (name.Length > 31)
            {
                throw new ArgumentException("Name", "Name");
            }

            byte[] nameBytes = new byte[64];
            Encoding.Unicode.GetBytes(name, 0, name.Length, nameBytes, 0);
            bw.Write(nameBytes);
            bw.Write((ushort)(name.Length == 0 ? 0 : (name.Length + 1) * 2));
            bw.Write((byte)this.ObjectType);
            bw.Write((byte)this.TreeNodeColor);
            bw.Write(this.LeftSibling);
            bw.Write(this.RightSibling);
            bw.Write(this.Child);
            bw.Write(this.ClsId ?? new byte[16]);
            bw.Write(this.StateBits);
            bw.Write(this.CreationTime);
            bw.Write(this.ModifiedTime);
            bw.Write(this.ObjectType == FatObjectType.StorageObject ? 0 : this.StartingSectorLocation);
            bw.Write(this.ObjectType == FatObjectType.StorageObject ? 0L : this.StreamSize);
        }
    }
}
