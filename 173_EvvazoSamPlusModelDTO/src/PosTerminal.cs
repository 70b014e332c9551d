/*
 * A Device with terminal settings: operator and customer layouts and skins, printers, receipt
 * options, scale, scanner, EftProvider, VFD port and bitrate, a cash drawer flag, and ProductKey
 * and ActivationKey strings.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class PosTerminal : Device
    {
        /// <summary>
        /// The Device constructor runs first and sets Locations, so a terminal still carries the
        /// rule that requires at least one location.
        /// </summary>
        public PosTerminal() { Printers = new List<PosPrinter>(); }

        public PosOperationMode DefaultMode { get; set; }

        public int OperatorLayoutId { get; set; }

        public int CustomerLayoutId { get; set; }

        public int OperatorSkinId { get; set; }

        public int CustomerSkinId { get; set; }

        public IEnumerable<PosPrinter> Printers { get; set; }

        public bool PrintReceipt { get; set; }

        public bool PrintMerchantCopy { get; set; }

        public PosScaleType ScaleType { get; set; }

        public string ScalePort { get; set; }

        public PosScannerType ScannerType { get; set; }

        public EftProvider EftProvider { get; set; }

        public string VFDPort { get; set; }

        public int VFDBitrate { get; set; }

        public bool WMMode { get; set; }

        public bool HasCashDrawer { get; set; }

        public string ProductKey { get; set; }

        public string ActivationKey { get; set; }

        /// <summary>
        /// ScaleUOM is a plain int here, distinct from the Uom type used on items.
        /// </summary>
        public int ScaleUOM { get; set; }

        public int WeightDecimalPlaces { get; set; }
    }
}
