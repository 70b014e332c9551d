/*
 * Combines a promotion's conditions, restrictions and discounts with a Description, a
 * PosDescription and an integer Priority; the collections stay null until assigned.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class PromoSpecial
    {
        [Key]
        public int Id { get; set; }

        public string Description { get; set; }
        public string PosDescription { get; set; }

        public int Priority { get; set; }

        public ICollection<PromoCondition> Conditions { get; set; }
        public ICollection<PromoRestriction> Restrictions { get; set; }
        public ICollection<PromoDiscount> Discounts { get; set; }
    }
}
