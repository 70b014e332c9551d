using System;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    /// <summary>
    /// Essentially a map-able data structure for a produced Image.
    /// </summary>
    [Serializable]
    public sealed class Image
    {
        /// <summary>
        /// ctor
        /// </summary>
        public Image()
        {
            // ImageData stays null until it is set.
            Name = string.Empty;
            MIMEType = string.Empty;
        }

        /// <summary>
        /// Image content as a byte array.
        /// </summary>
        public byte[] ImageData { get; set; }

        /// <summary>
        /// The name of the image (as a file name).
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The MIME type of the image content.
        /// </summary>
        public string MIMEType { get; set; }
    }
}
