namespace GrapeCity.Documents.Excel.Encryption
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// One 128-byte directory entry of a compound file: a storage or a stream with its name, its
    /// sibling-tree links (inherited) and, for streams, its start sector, size and data.
    /// Siblings sort as the format orders them: shorter names first, then by upper-case name.
    /// </summary>
    internal class DirectoryEntry : RedBlackTreeNode<DirectoryEntry>, IComparable<DirectoryEntry>
    {
        private byte[] clsid = new byte[16];

        private int stateBits;

        private long creationTime;

        private long modifiedTime;

        public DirectoryEntry()
        {
            this.Left = -1;
            this.Right = -1;
            this.Child = -1;
            this.StartSector = (int)CfbSectorMarker.EndOfChain;
        }

        public string Name { get; set; }

        public DirectoryEntryType EntryType { get; set; }

        public int StartSector { get; set; }

        public long Size { get; set; }

        public byte[] Data { get; set; }

        public int CompareTo(DirectoryEntry other)
        {
            string name = this.Name ?? string.Empty;
            string otherName = other.Name ?? string.Empty;
            int result = name.Length.CompareTo(otherName.Length);
            if (result == 0)
            {
                result = string.CompareOrdinal(name.ToUpperInvariant(), otherName.ToUpperInvariant());
            }

            return result;
        }

        public void Read(BinaryReader reader)
        {
            byte[] nameBytes = reader.ReadBytes(64);
            int nameLength = reader.ReadUInt16();
            // The stored length counts the terminating null character.
            nameLength = Math.Max(0, Math.Min(64, nameLength) - 2);
            this.Name = Encoding.Unicode.GetString(nameBytes, 0, nameLength & ~1);
            this.EntryType = (DirectoryEntryType)reader.ReadByte();
            this.Color = (NodeColor)reader.ReadByte();
            this.Left = reader.ReadInt32();
            this.Right = reader.ReadInt32();
            this.Child = reader.ReadInt32();
            this.clsid = reader.ReadBytes(16);
            this.stateBits = reader.ReadInt32();
            this.creationTime = reader.ReadInt64();
            this.modifiedTime = reader.ReadInt64();
            this.StartSector = reader.ReadInt32();
            // Version 3 files keep only the low 32 bits of the size.
            this.Size = reader.ReadUInt32();
            reader.ReadUInt32();
        }

        public void Write(BinaryWriter writer)
        {
            string name = this.Name ?? string.Empty;
            if (name.Length > 31)
            {
                name = name.Substring(0, 31);
            }

            byte[] nameBytes = new byte[64];
            Encoding.Unicode.GetBytes(name, 0, name.Length, nameBytes, 0);
            writer.Write(nameBytes);
            writer.Write((ushort)((name.Length + 1) * 2));
            writer.Write((byte)this.EntryType);
            writer.Write((byte)this.Color);
            writer.Write(this.Left);
            writer.Write(this.Right);
            writer.Write(this.Child);
            writer.Write(this.clsid);
            writer.Write(this.stateBits);
            writer.Write(this.creationTime);
            writer.Write(this.modifiedTime);
            writer.Write(this.StartSector);
            writer.Write((uint)this.Size);
            writer.Write(0u);
        }
    }
}
