/*
 * A nutrient's Per100 amount, with PerServe and PercentDI optional as nullable decimals.
 */
namespace Evvazo.SamPlus.Model.DTO
{
    public class ItemNutrient
    {
        public Nutrient Nutrient { get; set; }

        public decimal Per100 { get; set; }

        public decimal? PerServe { get; set; }

        public decimal? PercentDI { get; set; }
    }
}
