/*
 * Header and footer text and images for receipts on one printer class, with a name and an
 * UpdateAction.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class ReceiptMessage
    {
        [Key]
        public int Id { get; set; }

        public string Name { get; set; }

        public PosPrinterClass PrinterClass { get; set; }

        public UpdateAction UpdateAction { get; set; }

        public string HeaderText { get; set; }

        public string FooterText { get; set; }

        public Image HeaderImage { get; set; }

        public Image FooterImage { get; set; }
    }
}
