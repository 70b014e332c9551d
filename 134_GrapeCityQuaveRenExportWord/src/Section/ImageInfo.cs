/*
 * Holds one exported image's hash, raw bytes and type, plus internal fields for its pixel size and
 * its RTF-encoded bytes. The numeric fields start at -1 until they are set.
 */
namespace GrapeCity.QuaveRen.Export.Word.Section
{
    class ImageInfo
    {
        string imageHash;
        byte[] imageBytes;
        int byteLength = -1;
        internal int imageWidth = -1;
        internal int imageHeight = -1;
        internal byte[] rtfImageStringBytes;

        /// <summary>
        /// The imagePosition argument is stored as the byte length, so ByteLength returns that
        /// value until it is reassigned.
        /// </summary>
        public ImageInfo(string imageHash, byte[] imageBytes, int imagePosition, ExportedImageType imageType)
        {
            this.imageHash = imageHash;
            this.imageBytes = imageBytes;
            byteLength = imagePosition;
            ImageType = imageType;
        }

        internal int ByteLength
        {
            get
            {
                return byteLength;
            }
            set
            {
                byteLength = value;
            }
        }

        internal byte[] ImageBytes
        {
            get
            {
                return imageBytes;
            }
            set
            {
                imageBytes = value;
            }
        }

        internal string ImageHash
        {
            get
            {
                return imageHash;
            }
            set
            {
                imageHash = value;
            }
        }

        internal ExportedImageType ImageType { get; set; }
    }
}
