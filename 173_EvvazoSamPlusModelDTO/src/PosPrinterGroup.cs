/*
 * Groups printer purposes under a CategoryId with an UpdateAction. PosPrinterPurposes is not
 * initialized and stays null until assigned.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class PosPrinterGroup
    {
        [Key]
        public int Id { get; set; }
       
        public UpdateAction UpdateAction { get; set; }

        public int CategoryId { get; set; }

        public ICollection<PosPrinterPurpose> PosPrinterPurposes { get; set; }
    }
}
