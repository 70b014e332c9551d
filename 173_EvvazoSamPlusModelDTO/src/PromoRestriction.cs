/*
 * One promotion restriction: a PromoRestrictionType with an integer Amount, unlike the decimal
 * amount on a discount.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class PromoRestriction
    {
        [Key]
        public int Id { get; set; }

        public PromoRestrictionType RestrictionType { get; set; }
        public int Amount { get; set; }
    }
}
