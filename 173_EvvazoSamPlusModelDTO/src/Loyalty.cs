/*
 * A loyalty rule with a type, name, breakpoint and value. LoyaltyAllocation and LoyaltyRedemption
 * add no members and differ only by type.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{   
    public class Loyalty
    {
        [Key]
        public int Id { get; set; }

        public UpdateAction UpdateAction { get; set; }

        public int Type { get; set; }

        public string Name { get; set; }

        public decimal Breakpoint { get; set; }

        public decimal Value { get; set; }
    }

    public class LoyaltyAllocation : Loyalty { }

    public class LoyaltyRedemption : Loyalty { }
}
