namespace GrapeCity.Documents.Excel.Encryption
{
    using System.IO;

    /// <summary>
    /// A read-only stream over the data of one stream entry of a compound file (the sectors of its chain in order,
    /// cut to the entry's size), as CompoundFileReader.GetStreamEnumerator gives it to the BIFF8 record reader.
    /// </summary>
    internal sealed class CompoundStreamEnumerator : MemoryStream
    {
        public CompoundStreamEnumerator(DirectoryEntry entry)
            : base(entry.Data ?? new byte[0], false)
        {
        }
    }
}
