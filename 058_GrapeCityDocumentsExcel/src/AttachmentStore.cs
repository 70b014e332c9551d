using System;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A value held by a cell of a sheet's attachment store (Worksheet3.ChartObjects).
    /// </summary>
    internal interface IPointProperty
    {
    }

    /// <summary>
    /// A file attached to a cell (SpreadJS "attachments"): its type, file name and data URL.
    /// </summary>
    internal class Attachment : IPointProperty
    {
        public string Type;

        public string Name;

        public string DataUrl;
    }

    /// <summary>
    /// The bytes of one attachment, stored as "attachments/&lt;sheet&gt;/&lt;name&gt;" in a package.
    /// </summary>
    internal class AttachmentPart
    {
        public AttachmentPart(string name, byte[] data)
        {
            Name = name;
            Data = data;
        }

        public string Name { get; }

        public byte[] Data { get; }
    }

    /// <summary>
    /// The attachment parts of one sheet.
    /// </summary>
    internal class AttachmentEntry
    {
        public AttachmentEntry(string sheetName, List<AttachmentPart> parts)
        {
            SheetName = sheetName;
            Parts = parts;
        }

        public string SheetName { get; }

        public List<AttachmentPart> Parts { get; }
    }

    /// <summary>
    /// A cell read with a "fileGUID": the attachment id it refers to, applied once the sheet's
    /// attachments are read.
    /// </summary>
    internal class PendingChange
    {
        public PendingChange(IntPair cell, string id)
        {
            Cell = cell;
            Id = id;
        }

        public IntPair Cell { get; }

        public string Id { get; }
    }

    /// <summary>
    /// A sheet's attachments by id, and the id of each cell that holds one (written as the cell's
    /// fileGUID).
    /// </summary>
    internal class AttachmentStore
    {
        private const string Base64Marker = ";base64,";

        private readonly Dictionary<string, Attachment> attachments = new Dictionary<string, Attachment>();
        private readonly Dictionary<IntPair, string> idMap = new Dictionary<IntPair, string>();

        /// <summary>
        /// No cell ids: for sheets whose attachments are not written (header sheets).
        /// </summary>
        public static IReadOnlyDictionary<IntPair, string> Empty => new Dictionary<IntPair, string>();

        public Dictionary<string, Attachment> Attachments => attachments;

        public IReadOnlyDictionary<IntPair, string> IdMap => idMap;

        /// <summary>
        /// Puts the attachment of each pending cell into the cells. With parts (the package's files
        /// by name), an attachment's data comes from the part of its id.
        /// </summary>
        public void Apply(CellStoreSet<IPointProperty> cells, List<PendingChange> pending, Dictionary<string, byte[]> parts)
        {
            if (parts != null)
            {
                foreach (KeyValuePair<string, Attachment> entry in attachments)
                {
                    byte[] data;
                    if (entry.Value != null && parts.TryGetValue(entry.Key, out data) && data != null)
                    {
                        entry.Value.DataUrl = "data:" + (entry.Value.Type ?? "application/octet-stream") + Base64Marker + Convert.ToBase64String(data);
                    }
                }
            }
            foreach (PendingChange change in pending)
            {
                Attachment attachment;
                if (change.Id != null && attachments.TryGetValue(change.Id, out attachment) && attachment != null)
                {
                    cells.Cells.Add(change.Cell.First, change.Cell.Second, attachment);
                }
            }
        }

        /// <summary>
        /// Gathers the attachments of the cells, each under a new id. With parts, each
        /// attachment's data goes into a part named by its id and leaves the attachment.
        /// </summary>
        public void Write(CellStoreSet<IPointProperty> cells, List<AttachmentPart> parts)
        {
            var ids = new Dictionary<Attachment, string>();
            Tuple<int, int> extent = cells.Cells.GetExtent();
            for (int row = 0; row < extent.Item1; row++)
            {
                for (int column = 0; column < extent.Item2; column++)
                {
                    Attachment attachment = cells.Cells.GetValueAt(row, column) as Attachment;
                    if (attachment == null) continue;
                    string id;
                    if (!ids.TryGetValue(attachment, out id))
                    {
                        id = Guid.NewGuid().ToString();
                        ids[attachment] = id;
                        attachments[id] = parts == null ? attachment : Detach(attachment, id, parts);
                    }
                    idMap[new IntPair(row, column)] = id;
                }
            }
        }

        private static Attachment Detach(Attachment attachment, string id, List<AttachmentPart> parts)
        {
            string url = attachment.DataUrl;
            if (url != null)
            {
                int marker = url.IndexOf(Base64Marker, StringComparison.Ordinal);
                byte[] data = marker >= 0 ? Convert.FromBase64String(url.Substring(marker + Base64Marker.Length)) : Encoding.UTF8.GetBytes(url);
                parts.Add(new AttachmentPart(id, data));
            }
            return new Attachment { Type = attachment.Type, Name = attachment.Name };
        }
    }
}
