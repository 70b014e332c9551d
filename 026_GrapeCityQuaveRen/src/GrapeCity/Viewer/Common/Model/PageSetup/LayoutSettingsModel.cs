/*
 * Holds the sheet-layout options (scaling mode, pages per sheet, page order, and the border and
 * auto-rotate flags) as properties that report changes through the base class's SetProperty. A new
 * instance starts at scaling None, two pages per sheet, horizontal order and both flags off. Only
 * PagesPerSheet checks its input.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Viewer.Properties;

namespace GrapeCity.Viewer.Common.Model.PageSetup
{
    public class LayoutSettingsModel : ActiveModel
    {
        private PageScalingMode _pageScaling;
        private int _pagesPerSheet;
        private PagesOrder _pagesOrder;
        private bool _isPrintPageBorder;
        private bool _isAutoRotatePages;

        /// <summary>
        /// Only 2, 4 and 8 pass the PagesPerSheet setter. The list is read-only and is shared with
        /// any copy made by Clone.
        /// </summary>
        public readonly IList<int> SupportedPagesPerSheet = new List<int> { 2, 4, 8 }.AsReadOnly();

        public static LayoutSettingsModel CreateDefault()
        {
            return new LayoutSettingsModel();
        }

        internal LayoutSettingsModel()
        {
            _pageScaling = PageScalingMode.None;
            _pagesPerSheet = 2;
            _pagesOrder = PagesOrder.Horizontal;
            _isPrintPageBorder = false;
            _isAutoRotatePages = false;
        }

        public PageScalingMode PageScaling
        {
            get { return _pageScaling; }
            set { SetProperty(() => PageScaling, ref _pageScaling, value); }
        }

        public int PagesPerSheet
        {
            get { return _pagesPerSheet; }
            set
            {
                // A value outside the list, such as 1 or 3, throws before SetProperty runs, so the
                // stored count keeps its previous value.
                if (!SupportedPagesPerSheet.Contains(value))
                    throw new ArgumentOutOfRangeException("value", value, BaseResources.PagesPerSheet_ValidValues);
                SetProperty(() => PagesPerSheet, ref _pagesPerSheet, value);
            }
        }

        public PagesOrder PagesOrder
        {
            get { return _pagesOrder; }
            set { SetProperty(() => PagesOrder, ref _pagesOrder, value); }
        }

        public bool IsPrintPageBorder
        {
            get { return _isPrintPageBorder; }
            set { SetProperty(() => IsPrintPageBorder, ref _isPrintPageBorder, value); }
        }

        public bool IsAutoRotatePages
        {
            get { return _isAutoRotatePages; }
            set { SetProperty(() => IsAutoRotatePages, ref _isAutoRotatePages, value); }
        }

        public LayoutSettingsModel Clone()
        {
            // MemberwiseClone makes a shallow copy, so each field's value is copied as-is into the
            // new instance.
            return (LayoutSettingsModel) MemberwiseClone();
        }
    }
}
