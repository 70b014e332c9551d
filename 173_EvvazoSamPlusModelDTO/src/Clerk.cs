/*
 * Describes a clerk keyed by Id, with a name, password, training flag, UpdateAction value and the
 * id of the clerk's profile.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class Clerk
    {
        [Key]
        public int Id { get; set; }
        public UpdateAction UpdateAction { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public bool IsTraining { get; set; }

        public int ProfileId { get; set; }
    }
}
