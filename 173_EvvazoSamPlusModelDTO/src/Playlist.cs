/*
 * A named playlist with an optional format id, an integer UseFor value and its items, which the
 * constructor starts as an empty list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class Playlist
    {
        public Playlist() { PlaylistItems = new List<PlaylistItem>(); }

        [Key]
        public int Id { get; set; }

        public UpdateAction UpdateAction { get; set; }

        public string Name { get; set; }

        public int? PlaylistFormatId { get; set; }

        public int UseFor { get; set; }

        public ICollection<PlaylistItem> PlaylistItems { get; set; }
    }
}
