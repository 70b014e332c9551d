using System.ComponentModel;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// The picture format command's settings; UIHelper.GetPictureRecolorPreset reads a picture's
    /// recolouring back as one of its presets.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class PictureCommand
    {
        /// <summary>
        /// The recolour gallery in rows of seven: the plain presets (0-6), the dark variations
        /// (text colour 2 at 7, then accents 1-6 at 8-13) and the light variations (background
        /// colour 2 at 14, then accents 1-6 at 15-20). -1 is a recolouring that is none of them.
        /// </summary>
        public enum RecolorPreset
        {
            NoRecolor = 0,
            Grayscale = 1,
            Sepia = 2,
            Washout = 3,
            BlackWhite25 = 4,
            BlackWhite50 = 5,
            BlackWhite75 = 6,
            BlueGrayTextColor2Dark = 7,
            LightGrayBackgroundColor2Light = 14
        }
    }
}
