namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The attached-toolbars part of a workbook package (kept as read and written back as is).
    /// </summary>
    internal class AttachedToolbarsPart
    {
        public AttachedToolbarsPart(string partName, byte[] data)
        {
            PartName = partName;
            Data = data;
        }

        public string PartName { get; }

        public byte[] Data { get; }
    }
}
