/*
 * Holds image bytes, a CRC computed once in the constructor, a picture type code, an auto-size
 * flag and a reference count that starts at 1.
 */
namespace GrapeCity.SharpCells.Implementation
{
    internal sealed class UniqueImage
    {
        public enum PictureType : short
        {
            Bmp = 7,
            Png = 6,
            Jpg = 5,
            Emf = 2,
        }

        public byte[] Data { get; }

        public ImageCrc Crc { get; }

        public PictureType Type { get; set; }
        
        public bool AutoSize { get; }

        public int RefCount { get; set; } = 1;

        public UniqueImage(byte[] data, bool autoSize = true)
        {
            Data = data;
            AutoSize = autoSize;
            Crc = new ImageCrc(data);
        }
    }
}
