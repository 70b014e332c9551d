/*
 * Supplies settings for a printer named Virtual whose paper sizes come from a fixed table of
 * metric sizes rather than from a device. The base class reads that table once and caches it.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Viewer.Common.Model.PageSetup
{
    internal sealed class VirtualPrinterSettings : PrinterSettings
    {
        /// <summary>
        /// Passed to the base constructor, which rejects null or empty names.
        /// </summary>
        private const String VirtualPrinterName = "Virtual";

        public VirtualPrinterSettings()
            : base(VirtualPrinterName)
        {
        }

        protected override IEnumerable<PaperSize> PopulatePaperSizes()
        {
            // Sizes are width by height in millimetres, and rotated entries swap the two:
            // A4Rotated is 297 by 210, against A4's 210 by 297. Some names share dimensions, as
            // A4Small and A4Transverse both match A4. PaperSizes lists the sizes in this order.
            return new[]
            {
                Metric("A2", 420, 594),
                Metric("A3", 297, 420),
                Metric("A3Extra", 322, 445),
                Metric("A3ExtraTransverse", 322, 445),
                Metric("A3Rotated", 420, 297),
                Metric("A3Transverse", 297, 420),
                Metric("A4", 210, 297),
                Metric("A4Extra", 236, 322),
                Metric("A4Plus", 210, 330),
                Metric("A4Rotated", 297, 210),
                Metric("A4Small", 210, 297),
                Metric("A4Transverse", 210, 297),
                Metric("A5", 148, 210),
                Metric("A5Extra", 174, 235),
                Metric("A5Rotated", 210, 148),
                Metric("A5Transverse", 148, 210),
                Metric("A6", 105, 148),
                Metric("A6Rotated", 148, 105),
                Metric("APlus", 227, 356),
                Metric("B4", 250, 353),
                Metric("B4Envelope", 250, 353),
                Metric("B4JisRotated", 364, 257),
                Metric("B5", 176, 250),
                Metric("B5Envelope", 176, 250),
                Metric("B5Extra", 201, 276),
                Metric("B5JisRotated", 257, 182),
                Metric("B5Transverse", 182, 257),
                Metric("B6Envelope", 176, 125),
                Metric("B6Jis", 128, 182),
                Metric("B6JisRotated", 182, 128),
                Metric("BPlus", 305, 487),
                Metric("C3Envelope", 324, 458),
                Metric("C4Envelope", 229, 324),
                Metric("C5Envelope", 162, 229),
                Metric("C65Envelope", 114, 229),
                Metric("C6Envelope", 114, 162),
            };
        }

        private static PaperSize Metric(String name, float widthMm, float heightMm)
        {
            // Each size is tagged Metric, and its width and height are passed on as given, with no
            // conversion.
            return new PaperSize(name, PaperSizeUnit.Metric, new Size(widthMm, heightMm));
        }
    }
}
