/*
 * A reason entry with a description, a PosReasonType and a Visible flag.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class PosReason
    {
        [Key]
        public int Id { get; set; }

        public string Description { get; set; }

        public PosReasonType Type { get; set; }

        public bool Visible { get; set; }
    }
}
