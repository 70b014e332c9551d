/*
 * Configures one printer tied to a terminal by PosTerminalId: type and class, online state,
 * optional purpose id, receipt pre-print and post-print line counts, Dpi, interface, address,
 * print width and peel sensor use.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class PosPrinter
    {       
        [Key]
        public int Id { get; set; }

        public string Name { get; set; }

        public PosPrinterType Type { get; set; }

        public PosPrinterClass Class { get; set; }

        public bool Online { get; set; }

        public int? PosPrinterPurposeId { get; set; }

        public int ReceiptPreprintLines { get; set; }

        public int ReceiptPostprintLines { get; set; }

        public decimal Dpi { get; set; }

        public int PrinterInterface { get; set; }

        public string PrinterAddress { get; set; }

        public int PosTerminalId { get; set; }

        public int ReceiptPrintWidth { get; set; }

        public bool UsePeelSensor { get; set; }
    }
}
