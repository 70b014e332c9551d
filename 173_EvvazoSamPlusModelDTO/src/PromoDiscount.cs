/*
 * One promotion discount: a PromoDiscountType and a decimal Amount.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class PromoDiscount
    {
        [Key]
        public int Id { get; set; }
        public PromoDiscountType DiscountType { get; set; }
        public decimal Amount { get; set; }
    }
}
