/*
 * A printer purpose with a description and an UpdateAction, keyed by Id.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class PosPrinterPurpose
    {
        [Key]
        public int Id { get; set; }

        public UpdateAction UpdateAction { get; set; }

        public string Description { get; set; }
    }
}
