namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Webp
{
    /// <summary>
    /// Every member has an explicit uint value. Reordering members therefore changes nothing, but
    /// editing a value changes which chunk identifier the member equals.
    /// </summary>
    internal enum WebpChunkType : uint
    {
        /// <summary>
        /// The chunk with lossy image data.
        /// </summary>
        Vp8 = 0x56503820,

        /// <summary>
        /// The chunk with lossless image data.
        /// </summary>
        Vp8L = 0x5650384C,

        /// <summary>
        /// The chunk with image information.
        /// </summary>
        Vp8X = 0x56503858,

        /// <summary>
        /// The chunk with alpha channel data.
        /// </summary>
        Alpha = 0x414C5048,

        /// <summary>
        /// The chunk with ICC profile.
        /// </summary>
        Iccp = 0x49434350,

        /// <summary>
        /// The chunk with exif metadata.
        /// </summary>
        Exif = 0x45584946,

        /// <summary>
        /// The chunk with xmp metadata.
        /// </summary>
        Xmp = 0x584D5020,

        /// <summary>
        /// The chunk with animation control data.
        /// </summary>
        AnimationParameter = 0x414E494D,

        /// <summary>
        /// The chunk with animation data.
        /// </summary>
        Animation = 0x414E4D46,
    }
}
