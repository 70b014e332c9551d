/*
 * Fills the designer-built page handling controls with localized captions and option lists, then
 * ties each control to a page setup view model. The constructor must run first, because
 * InitializeComponent creates the controls that everything else touches. BindToModel fills the
 * page order and scaling lists from fixed enum sequences and the pages-per-sheet list from the
 * model's strings before any binding is made. The advanced panel's Enabled state follows the model
 * through Bind. The three combo boxes and two check boxes are bound with TwoWayBind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Internal.Controls;
using GrapeCity.Viewer.Common.Model.PageSetup;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews.LayoutControls
{
    internal partial class PageHandlingControl : UserControl
    {
        public PageHandlingControl()
        {
            InitializeComponent();
            // These assignments replace any text that ApplyResources gave the controls, so the
            // captions come from PageSetupResources.
            this.gbPageHandling.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_Title;
            this.lblPageOrder.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_Page_Order;
            this.lblPagesPerSheet.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_PagesPerSheet;
            this.lblPageScaling.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_PageScaling;
            this.cbAutoRotate.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_AutoRotatePages;
            this.cbPrintBorder.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_PrintPageBorder;
        }

        /// <summary>
        /// The order of the yields sets the order shown in the drop-down. Each key is the enum
        /// value the ComboBoxObjectValueAdapter works with, and the string is what the user sees.
        /// </summary>
        private static IEnumerable<ComboboxItem<PageScalingMode>> GetPageScalings()
        {
            yield return new ComboboxItem<PageScalingMode>(PageScalingMode.None, PageSetupResources.PageHandlingControl_PageScalings_None);
            yield return new ComboboxItem<PageScalingMode>(PageScalingMode.FitToPrintableArea, PageSetupResources.PageHandlingControl_PageScalings_FitToPrintableArea);
            yield return new ComboboxItem<PageScalingMode>(PageScalingMode.ShrinkToPrintableArea, PageSetupResources.PageHandlingControl_PageScalings_ShrinkToPrintableArea);
            yield return new ComboboxItem<PageScalingMode>(PageScalingMode.MultiplePages, PageSetupResources.PageHandlingControl_PageScalings_MultiplePages);
            yield return new ComboboxItem<PageScalingMode>(PageScalingMode.Booklet, PageSetupResources.PageHandlingControl_PageScalings_Booklet);
        }

        private static IEnumerable<ComboboxItem<PagesOrder>> GetPageOrders()
        {
            yield return new ComboboxItem<PagesOrder>(PagesOrder.Horizontal, PageSetupResources.PageHandlingControl_PageOrders_Horizontal);
            yield return new ComboboxItem<PagesOrder>(PagesOrder.HorizontalReversed, PageSetupResources.PageHandlingControl_PageOrders_ReversedHorizontal);
            yield return new ComboboxItem<PagesOrder>(PagesOrder.Vertical, PageSetupResources.PageHandlingControl_PageOrders_Vertical);
            yield return new ComboboxItem<PagesOrder>(PagesOrder.VerticalReversed, PageSetupResources.PageHandlingControl_PageOrders_ReversedVertical);
        }

        public void BindToModel(PageSetupViewModel model)
        {
            // The check runs before any list is filled, so a null model leaves the controls
            // unchanged.
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            FillComboboxValues(this.cbPageOrder, GetPageOrders());
            FillComboboxValues(this.cbPageScaling, GetPageScalings());
            // The pages-per-sheet values are plain strings, so the string overload is used here
            // and the binding below uses ComboBoxValueAdapter<string>.
            FillComboboxValues(this.cbPagesPerSheet, model.PagesPerSheet);

            // SetEnabled applies AdvancedLayoutControlsEnabled to the panel that holds the page
            // order and pages-per-sheet combos and labels, so all four are enabled or disabled
            // together.
            model.Bind(m => m.AdvancedLayoutControlsEnabled, this.pAdvancedProperties, SetEnabled);
            model.TwoWayBind(this.cbPageOrder, m => m.CurrentPageOrder, (m, s) => m.CurrentPageOrder = s, new ComboBoxObjectValueAdapter<PagesOrder>(this.cbPageOrder));
            model.TwoWayBind(this.cbPageScaling, m => m.CurrentPageScale, (m, s) => m.CurrentPageScale = s, new ComboBoxObjectValueAdapter<PageScalingMode>(this.cbPageScaling));
            model.TwoWayBind(this.cbPagesPerSheet, m => m.CurrentPagesPerSheet, (m, s) => m.CurrentPagesPerSheet = s, new ComboBoxValueAdapter<string>(this.cbPagesPerSheet));
            model.TwoWayBind(this.cbAutoRotate, m => m.AutoRotatePages, (m, v) => m.AutoRotatePages = v, new CheckBoxAdapter(this.cbAutoRotate));
            model.TwoWayBind(this.cbPrintBorder, m => m.PrintPageBorders, (m, v) => m.PrintPageBorders = v, new CheckBoxAdapter(this.cbPrintBorder));
        }

        private static void SetEnabled(Control control, bool enabled)
        {
            control.Enabled = enabled;
        }

        /// <summary>
        /// ToArray runs the iterator once, so the data source holds a fixed list. "Key" and "Value"
        /// must match the property names of ComboboxItem, or the list will not show the expected
        /// text and values.
        /// </summary>
        private static void FillComboboxValues<T>(ComboBox cb, IEnumerable<ComboboxItem<T>> items)
        {
            cb.BeginUpdate();
            cb.Items.Clear();
            cb.ValueMember = "Key";
            cb.DisplayMember = "Value";
            cb.DataSource = items.ToArray();
            cb.EndUpdate();
        }

        /// <summary>
        /// Strings are added straight to Items without a DataSource, and an empty array leaves the
        /// list empty.
        /// </summary>
        private static void FillComboboxValues(ComboBox cb, string[] items)
        {
            cb.BeginUpdate();
            cb.Items.Clear();
            cb.Items.AddRange(items);
            cb.EndUpdate();
        }

        /// <summary>
        /// An immutable pair of a value and its caption, read by the combo box through ValueMember
        /// and DisplayMember.
        /// </summary>
        private class ComboboxItem<T>
        {
            public ComboboxItem(T key, string value)
            {
                this.Key = key;
                this.Value = value;
            }

            public T Key { get; }

            public string Value { get; }
        }
    }
}
