/*
 * Holds paper orientation, paper size and margins as change-notifying properties. The internal
 * constructor leaves every field at its type default, so CreateDefault is the way to get filled-in
 * values. Clone copies the fields shallowly.
 */
namespace GrapeCity.Viewer.Common.Model.PageSetup
{
    public class PageSettingsModel : ActiveModel
    {
        private Orientation _paperOrientation;
        private PaperSize _paperSize;
        private Margin _margins;

        public static PageSettingsModel CreateDefault()
        {
            // The defaults are portrait orientation, an A4 size in Metric units of 210 by 297, and
            // Margin.Empty. Each value is assigned through its property setter.
            return new PageSettingsModel
                       {
                           PaperOrientation = Orientation.Portrait,
                           PaperSize = new PaperSize("A4", PaperSizeUnit.Metric, new Size(210.0, 297.0)),
                           Margins = Margin.Empty
                       };
        }

        internal PageSettingsModel()
        {
        }

        public Orientation PaperOrientation
        {
            get { return _paperOrientation; }
            set { SetProperty(() => PaperOrientation, ref _paperOrientation, value); }
        }

        public PaperSize PaperSize
        {
            get { return _paperSize; }
            set { SetProperty(() => PaperSize, ref _paperSize, value); }
        }

        public Margin Margins
        {
            get { return _margins; }
            set { SetProperty(() => Margins, ref _margins, value); }
        }

        public PageSettingsModel Clone()
        {
            return (PageSettingsModel) MemberwiseClone();
        }
    }
}
