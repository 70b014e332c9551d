/*
 * One playlist entry: its number, type, display time and the MediaFile it shows.
 */
namespace Evvazo.SamPlus.Model.DTO
{
    public class PlaylistItem
    {
        public int ItemNo { get; set; }

        public int Type { get; set; }

        public int DisplayTime { get; set; }

        public MediaFile MediaFile { get; set; }
    }
}
