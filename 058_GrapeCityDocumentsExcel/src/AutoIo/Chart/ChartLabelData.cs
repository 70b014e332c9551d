/*
 * Holds a TitleHolder, two separate ChartTextData slots and an extension list in plain fields with
 * pass-through properties; all start as null.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartLabelData
    {
        private TitleHolder rangeSpan;
        private ChartTextData textSettings;
        private ChartTextData secondaryTextSettings;
        private ExtensionList frameShape;
        public TitleHolder RangeSpan { get {return this.rangeSpan;} set {this.rangeSpan = value;} }
        /// <summary>
        /// TextSettings and SecondaryTextSettings are independent fields, so setting one leaves the
        /// other unchanged.
        /// </summary>
        public ChartTextData TextSettings { get {return this.textSettings;} set {this.textSettings = value;} }
        public ChartTextData SecondaryTextSettings { get {return this.secondaryTextSettings;} set {this.secondaryTextSettings = value;} }
        public ExtensionList FrameShape { get {return this.frameShape;} set {this.frameShape = value;} }
    }
}
