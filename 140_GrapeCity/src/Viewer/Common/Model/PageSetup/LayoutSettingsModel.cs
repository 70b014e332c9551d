using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Rendering.Printing;
using GrapeCity.QuaveRen.Viewer.Common;
using GrapeCity.QuaveRen.Viewer.Common.Properties;

namespace GrapeCity.Viewer.Common.Model.PageSetup
{
    /// <summary>
    /// Provides settings for page layout (multi-page printing, page borders).
    /// </summary>
    public class LayoutSettingsModel : ActiveModel
    {
        private PageScalingMode _pageScaling;
        private int _pagesPerSheet;
        private PagesOrder _pagesOrder;
        private bool _isPrintPageBorder;
        private bool _isAutoRotatePages;

        /// <summary>
        /// Gets supported number of a report pages per printed sheet.
        /// </summary>
        public readonly IList<int> SupportedPagesPerSheet = new List<int> {2, 4, 8}.AsReadOnly();

        /// <summary>
        /// Returns a model initialized with default settings for page layout (multi-page printing, page borders).
        /// </summary>
        public static LayoutSettingsModel CreateDefault() => new LayoutSettingsModel();

        /// <summary>
        /// Internal so that callers outside the assembly obtain instances through CreateDefault.
        /// </summary>
        internal LayoutSettingsModel()
        {
            _pageScaling = PageScalingMode.None;
            // The default must be one of SupportedPagesPerSheet, since the setter would reject
            // anything else and a copied model would carry an invalid count.
            _pagesPerSheet = 2;
            _pagesOrder = PagesOrder.Horizontal;
            _isPrintPageBorder = false;
            _isAutoRotatePages = false;
        }

        /// <summary>
        /// Gets or sets a page scaling mode.
        /// </summary>
        public PageScalingMode PageScaling
        {
            get => _pageScaling;
            // SetProperty takes the property as an expression so the change notification can name
            // it without a string literal.
            set => SetProperty(() => PageScaling, ref _pageScaling, value);
        }

        /// <summary>
        /// Gets or sets a number of a report pages per printed sheet.
        /// </summary>
        public int PagesPerSheet
        {
            get => _pagesPerSheet;
            set
            {
                // Only 2, 4 and 8 are accepted; any other value, including 0 or 1, throws before
                // the field changes, so an invalid count never reaches the model or raises a
                // notification.
                if (!SupportedPagesPerSheet.Contains(value))
                    throw new ArgumentOutOfRangeException(nameof(value), value, Resources.PagesPerSheet_ValidValues);

                SetProperty(() => PagesPerSheet, ref _pagesPerSheet, value);
            }
        }

        /// <summary>
        /// Gets or sets an order of reports pages on printed sheets.
        /// </summary>
        public PagesOrder PagesOrder
        {
            get => _pagesOrder;
            set => SetProperty(() => PagesOrder, ref _pagesOrder, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether to print page borders.
        /// </summary>
        public bool IsPrintPageBorder
        {
            get => _isPrintPageBorder;
            set => SetProperty(() => IsPrintPageBorder, ref _isPrintPageBorder, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether to auto-rotate pages to match paper orientation of a printer or a printer paper tray.
        /// </summary>
        public bool IsAutoRotatePages
        {
            get => _isAutoRotatePages;
            set => SetProperty(() => IsAutoRotatePages, ref _isAutoRotatePages, value);
        }

        /// <summary>
        /// Returns copy of the model.
        /// </summary>
        public LayoutSettingsModel Clone() => (LayoutSettingsModel)MemberwiseClone();
    }
}
