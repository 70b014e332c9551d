/*
 * A media file with raw byte content and a nested list of auxiliary MediaFile objects, started
 * empty, so files can form a tree.
 */
using System.Collections.Generic;

namespace Evvazo.SamPlus.Model.DTO
{
    public class MediaFile
    {
        public MediaFile() { AuxiliaryFiles = new List<MediaFile>(); }

        public UpdateAction UpdateAction { get; set; }

        public int Type { get; set; }

        public string FilePath { get; set; }

        public byte[] Content { get; set; }

        public ICollection<MediaFile> AuxiliaryFiles { get; set; }
    }
}
