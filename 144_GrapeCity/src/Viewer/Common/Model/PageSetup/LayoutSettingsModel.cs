/*
 * Holds the layout options for printing several pages per sheet as properties set through
 * SetProperty. The defaults are no scaling, 2 pages per sheet, horizontal order, no page border
 * and no auto-rotation. PagesPerSheet accepts only values from SupportedPagesPerSheet.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Viewer.Wpf.ViewerBase;
using System;

namespace GrapeCity.Viewer.Common.Model.PageSetup
{
    public class LayoutSettingsModel : ActiveModel
    {
        PageScalingMode _pageScaling;
        int _pagesPerSheet;
        PagesOrder _pagesOrder;
        bool _isPrintPageBorder;
        bool _isAutoRotatePages;

        /// <summary>
        /// This read-only list is the sole source of allowed PagesPerSheet values; each instance
        /// builds its own.
        /// </summary>
        public readonly IList<int> SupportedPagesPerSheet = new List<int> {2, 4, 8}.AsReadOnly();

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
            set { this.SetProperty(() => PageScaling, ref _pageScaling, value); }
        }

        public int PagesPerSheet
        {
            get { return _pagesPerSheet; }
            set
            {
                // The check runs before SetProperty, so a rejected value is never stored. For
                // example, 3 throws ArgumentOutOfRangeException and the old value stays.
                if (!SupportedPagesPerSheet.Contains(value))
                    throw new System.ArgumentOutOfRangeException("value", value,
                                                            BaseResources.PagesPerSheet_ValidValues);
                this.SetProperty(() => PagesPerSheet, ref _pagesPerSheet, value);
            }
        }

        public PagesOrder PagesOrder
        {
            get { return _pagesOrder; }
            set { this.SetProperty(() => PagesOrder, ref _pagesOrder, value); }
        }

        public bool IsPrintPageBorder
        {
            get { return _isPrintPageBorder; }
            set { this.SetProperty(() => IsPrintPageBorder, ref _isPrintPageBorder, value); }
        }

        public bool IsAutoRotatePages
        {
            get { return _isAutoRotatePages; }
            set { this.SetProperty(() => IsAutoRotatePages, ref _isAutoRotatePages, value); }
        }

        public LayoutSettingsModel Clone()
        {
            // Shallow copy: every field is copied, and the clone shares the same
            // SupportedPagesPerSheet list.
            var clone = (LayoutSettingsModel) MemberwiseClone();
            return clone;
        }
    }
}
