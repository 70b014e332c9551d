namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// How an image is placed in its bounds: alignment on each axis, stretching, keeping the
    /// aspect ratio, and tiling.
    /// </summary>
    public class ImageAlign
    {
        /// <summary>Stretches the image over the bounds, ignoring its aspect ratio.</summary>
        public static readonly ImageAlign StretchImage = new ImageAlign(ImageAlignHorz.Left, ImageAlignVert.Top, true, true, false, false, false);

        /// <summary>Centres the image and scales it to fit the bounds, keeping its aspect ratio.</summary>
        public static readonly ImageAlign CenterImage = new ImageAlign(ImageAlignHorz.Center, ImageAlignVert.Center, true, true, true, false, false);

        /// <summary>Draws the image at its own size at the top left corner.</summary>
        public static readonly ImageAlign Default = new ImageAlign();

        public ImageAlign()
            : this(ImageAlignHorz.Left, ImageAlignVert.Top, false, false, false, false, false)
        {
        }

        public ImageAlign(ImageAlignHorz alignHorz, ImageAlignVert alignVert, bool stretchHorz, bool stretchVert, bool keepAspectRatio, bool tileHorz, bool tileVert)
        {
            AlignHorz = alignHorz;
            AlignVert = alignVert;
            StretchHorz = stretchHorz;
            StretchVert = stretchVert;
            KeepAspectRatio = keepAspectRatio;
            TileHorz = tileHorz;
            TileVert = tileVert;
        }

        public ImageAlignHorz AlignHorz { get; set; }

        public ImageAlignVert AlignVert { get; set; }

        public bool StretchHorz { get; set; }

        public bool StretchVert { get; set; }

        public bool KeepAspectRatio { get; set; }

        public bool TileHorz { get; set; }

        public bool TileVert { get; set; }

        /// <summary>True when the image is scaled to fit the bounds with its aspect ratio kept.</summary>
        public bool BestFit => StretchHorz && StretchVert && KeepAspectRatio;
    }
}
