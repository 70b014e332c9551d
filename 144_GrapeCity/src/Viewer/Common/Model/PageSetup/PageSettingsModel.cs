/*
 * Holds the page orientation, paper size and margins as properties set through SetProperty.
 * CreateDefault gives portrait A4 at 210 by 297 in metric units with empty margins. The internal
 * constructor leaves all three at their type defaults.
 */
namespace GrapeCity.Viewer.Common.Model.PageSetup
{
    public class PageSettingsModel : ActiveModel
    {
        Orientation _paperOrientation;
        PaperSize _paperSize;
        Margin _margins;

        internal PageSettingsModel() { }

        public static PageSettingsModel CreateDefault()
        {
            // The object initializer assigns through the property setters, not the backing fields.
            return new PageSettingsModel
                {
                    PaperOrientation = Orientation.Portrait,
                    PaperSize = new PaperSize("A4", PaperSizeUnit.Metric, new Size(210, 297)),
                    Margins = Margin.Empty,
                };
        }

        public Orientation PaperOrientation
        {
            get { return _paperOrientation; }
            set { this.SetProperty(() => PaperOrientation, ref _paperOrientation, value); }
        }

        public PaperSize PaperSize
        {
            get { return _paperSize; }
            set { this.SetProperty(() => PaperSize, ref _paperSize, value); }
        }

        public Margin Margins
        {
            get { return _margins; }
            set { this.SetProperty(() => Margins, ref _margins, value); }
        }

        public PageSettingsModel Clone()
        {
            // Shallow copy of all three fields.
            return (PageSettingsModel)MemberwiseClone();
        }
    }
}
