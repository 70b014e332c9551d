/*
 * Partial item update; both fields are nullable, so either one may be left unset.
 */
namespace Evvazo.SamPlus.Model.DTO
{
    public class ItemPatch
    {
        public UpdateAction? UpdateAction { get; set; }
        public decimal? UnitPrice { get; set; }
    }
}
