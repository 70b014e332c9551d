/*
 * Identifies an image format by a GUID alone and offers a fixed set of known instances through
 * static properties. Equality and hashing use only the GUID, so a format built with the
 * constructor from a known GUID equals the matching static instance. ToString maps each known GUID
 * back to a short name.
 */
using System;

namespace GrapeCity.QuaveRen.Document.Drawing.Imaging
{
    /// <summary>
    /// Partial port of the GDI+ ImageFormat.
    /// Contains only GUIDs.
    /// </summary>
    [Serializable]
    public sealed class ImageFormat
    {
        /// <summary>
        /// Any GUID is accepted; one outside the known set still compares and hashes normally and
        /// prints in the bracketed form.
        /// </summary>
        public ImageFormat(Guid guid)
        {
            _guid = guid;
        }

        public Guid Guid { get { return _guid; } }

        /// <summary>
        /// Each getter returns the same shared instance on every call, so reference comparison
        /// matches only these instances; formats built with the constructor need Equals.
        /// </summary>
        public static ImageFormat MemoryBmp { get { return s_memoryBMP; } }

        public static ImageFormat Bmp { get { return s_bmp; } }

        public static ImageFormat Emf { get { return s_emf; } }

        public static ImageFormat Wmf { get { return s_wmf; } }

        public static ImageFormat Gif { get { return s_gif; } }

        public static ImageFormat Jpeg { get { return s_jpeg; } }

        public static ImageFormat Png { get { return s_png; } }

        public static ImageFormat Tiff { get { return s_tiff; } }

        public static ImageFormat Exif { get { return s_exif; } }

        public static ImageFormat Svg { get { return s_svg; } }

        public static ImageFormat Icon { get { return s_icon; } }

        /// <summary>
        /// Null or any object that is not an ImageFormat gives false; otherwise only the GUIDs
        /// decide.
        /// </summary>
        public override bool Equals(object o)
        {
            ImageFormat imf = o as ImageFormat;
            if (imf == null)
                return false;
            return _guid == imf._guid;
        }

        public override int GetHashCode()
        {
            return _guid.GetHashCode();
        }

        /// <summary>
        /// Checks the known GUIDs in a fixed order: a format built from Png's GUID prints Png,
        /// while an unlisted GUID prints as [ImageFormat: followed by the GUID's default string
        /// form and ].
        /// </summary>
        public override string ToString()
        {
            if (_guid == s_memoryBMP._guid)
                return "MemoryBMP";
            if (_guid == s_bmp._guid)
                return "Bmp";
            if (_guid == s_emf._guid)
                return "Emf";
            if (_guid == s_wmf._guid)
                return "Wmf";
            if (_guid == s_gif._guid)
                return "Gif";
            if (_guid == s_jpeg._guid)
                return "Jpeg";
            if (_guid == s_png._guid)
                return "Png";
            if (_guid == s_tiff._guid)
                return "Tiff";
            if (_guid == s_exif._guid)
                return "Exif";
            if (_guid == s_icon._guid)
                return "Icon";
            if (_guid == s_svg._guid)
                return "Svg";

            return "[ImageFormat: " + _guid + "]";
        }

        /// <summary>
        /// Shared instances behind the static properties, each fixed to one GUID; ToString compares
        /// against these.
        /// </summary>
        private static ImageFormat s_memoryBMP = new ImageFormat(new Guid("{b96b3caa-0728-11d3-9d7b-0000f81ef32e}"));
        private static ImageFormat s_bmp = new ImageFormat(new Guid("{b96b3cab-0728-11d3-9d7b-0000f81ef32e}"));
        private static ImageFormat s_emf = new ImageFormat(new Guid("{b96b3cac-0728-11d3-9d7b-0000f81ef32e}"));
        private static ImageFormat s_wmf = new ImageFormat(new Guid("{b96b3cad-0728-11d3-9d7b-0000f81ef32e}"));
        private static ImageFormat s_jpeg = new ImageFormat(new Guid("{b96b3cae-0728-11d3-9d7b-0000f81ef32e}"));
        private static ImageFormat s_png = new ImageFormat(new Guid("{b96b3caf-0728-11d3-9d7b-0000f81ef32e}"));
        private static ImageFormat s_gif = new ImageFormat(new Guid("{b96b3cb0-0728-11d3-9d7b-0000f81ef32e}"));
        private static ImageFormat s_tiff = new ImageFormat(new Guid("{b96b3cb1-0728-11d3-9d7b-0000f81ef32e}"));
        private static ImageFormat s_exif = new ImageFormat(new Guid("{b96b3cb2-0728-11d3-9d7b-0000f81ef32e}"));
        private static ImageFormat s_icon = new ImageFormat(new Guid("{b96b3cb5-0728-11d3-9d7b-0000f81ef32e}"));
        private static ImageFormat s_svg = new ImageFormat(new Guid("{b96b3cb8-0728-11d3-9d7b-0000f81ef32e}"));
        /// <summary>
        /// The only instance state; Equals, GetHashCode and ToString all derive from it.
        /// </summary>
        private Guid _guid;

    }
}
