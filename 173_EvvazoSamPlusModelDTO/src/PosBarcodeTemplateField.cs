/*
 * Locates one typed field in a barcode by Start and Length, each validated to the range 0 through
 * 99.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class PosBarcodeTemplateField
    {
        public int Type { get; set; }

        [Range(0, 99)]
        public int Start { get; set; }

        [Range(0, 99)]
        public int Length { get; set; }
    }
}
