/*
 * Pairs a clerk profile with a POS permission and a string value; both ids are marked [Key], so
 * together they identify a row.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class ClerkProfilePosPermission
    {
        [Key]
        public int ClerkProfileId { get; set; }

        [Key]
        public int PosPermissionId { get; set; }

        public string Value { get; set; }

    }
}
