/*
 * Hosts the page-handling options of the page setup view: scaling mode, pages per sheet, page
 * order, auto-rotation and page borders. The constructor sets localized captions, and BindToModel
 * fills the three drop-downs and ties each control to a PageSetupViewModel property. Scaling and
 * order lists come from fixed enum and caption pairs built here, while the pages-per-sheet strings
 * come from the model. The panel holding page order and pages per sheet is enabled or disabled
 * from the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.Viewer.Common.Model.PageSetup;
using System.Reflection;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews.LayoutControls
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    partial class PageHandlingControl : UserControl
    {
        public PageHandlingControl()
        {
            InitializeComponent();
            // These assignments run after InitializeComponent, so they replace any captions its
            // ApplyResources calls put on the same controls.
            gbPageHandling.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_Title;
            lblPageOrder.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_Page_Order;
            lblPagesPerSheet.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_PagesPerSheet;
            lblPageScaling.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_PageScaling;
            cbAutoRotate.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_AutoRotatePages;
            cbPrintBorder.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_PrintPageBorder;
        }

        /// <summary>
        /// Gets the page scalings.
        /// </summary>
        private static IEnumerable<ComboboxItem<PageScalingMode>> GetPageScalings()
        {
            // Items are yielded lazily, so each call builds new instances; the order here is the
            // order shown in the drop-down.
            yield return new ComboboxItem<PageScalingMode>(PageScalingMode.None, PageSetupResources.PageHandlingControl_PageScalings_None);
            yield return new ComboboxItem<PageScalingMode>(PageScalingMode.FitToPrintableArea, PageSetupResources.PageHandlingControl_PageScalings_FitToPrintableArea);
            yield return new ComboboxItem<PageScalingMode>(PageScalingMode.ShrinkToPrintableArea, PageSetupResources.PageHandlingControl_PageScalings_ShrinkToPrintableArea);
            yield return new ComboboxItem<PageScalingMode>(PageScalingMode.MultiplePages, PageSetupResources.PageHandlingControl_PageScalings_MultiplePages);
            yield return new ComboboxItem<PageScalingMode>(PageScalingMode.Booklet, PageSetupResources.PageHandlingControl_PageScalings_Booklet);
        }

        /// <summary>
        /// Gets the page orders.
        /// </summary>
        private static IEnumerable<ComboboxItem<PagesOrder>> GetPageOrders()
        {
            yield return new ComboboxItem<PagesOrder>(PagesOrder.Horizontal, PageSetupResources.PageHandlingControl_PageOrders_Horizontal);
            yield return new ComboboxItem<PagesOrder>(PagesOrder.HorizontalReversed, PageSetupResources.PageHandlingControl_PageOrders_ReversedHorizontal);
            yield return new ComboboxItem<PagesOrder>(PagesOrder.Vertical, PageSetupResources.PageHandlingControl_PageOrders_Vertical);
            yield return new ComboboxItem<PagesOrder>(PagesOrder.VerticalReversed, PageSetupResources.PageHandlingControl_PageOrders_ReversedVertical);
        }

        /// <summary>
        /// Binds to model.
        /// </summary>
        /// <param name="model">The model.</param>
        public void BindToModel(PageSetupViewModel model)
        {
            // The model is checked first, because every call below reads from it.
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            // The lists are filled before the bindings are made, so the drop-downs already hold
            // the choices that the bound values refer to.
            FillComboboxValues(cbPageOrder, GetPageOrders());
            FillComboboxValues(cbPageScaling, GetPageScalings());
            // The pages-per-sheet choices are plain strings supplied by the model, so the string
            // overload is used and the binding uses a string adapter.
            FillComboboxValues(cbPagesPerSheet, model.PagesPerSheet);

            // SetEnabled is passed as the callback that applies AdvancedLayoutControlsEnabled to
            // the panel, and with it to every control the panel contains.
            model.Bind(m => m.AdvancedLayoutControlsEnabled, pAdvancedProperties, SetEnabled);
            // Each two-way binding gets a getter, a setter lambda and an adapter that wraps the
            // control.
            model.TwoWayBind(cbPageOrder, m => m.CurrentPageOrder, (m, s) => { m.CurrentPageOrder = s; }, new ComboBoxObjectValueAdapter<PagesOrder>(cbPageOrder));
            model.TwoWayBind(cbPageScaling, m => m.CurrentPageScale, (m, s) => { m.CurrentPageScale = s; }, new ComboBoxObjectValueAdapter<PageScalingMode>(cbPageScaling));
            model.TwoWayBind(cbPagesPerSheet, m => m.CurrentPagesPerSheet, (m, s) => { m.CurrentPagesPerSheet = s; }, new ComboBoxValueAdapter<string>(cbPagesPerSheet));
            model.TwoWayBind(cbAutoRotate, m => m.AutoRotatePages, (m, v) => { m.AutoRotatePages = v; }, new CheckBoxAdapter(cbAutoRotate));
            model.TwoWayBind(cbPrintBorder, m => m.PrintPageBorders, (m, v) => { m.PrintPageBorders = v; }, new CheckBoxAdapter(cbPrintBorder));
        }

        /// <summary>
        /// Sets the enabled.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        private static void SetEnabled(Control control, bool enabled)
        {
            control.Enabled = enabled;
        }        

        /// <summary>
        /// Fills the combobox values.
        /// </summary>
        /// <param name="cb">The cb.</param>
        /// <param name="items">The items.</param>
        private static void FillComboboxValues<T>(ComboBox cb, IEnumerable<ComboboxItem<T>> items)
        {
            cb.BeginUpdate();
            // The DataSource must be cleared before Items.Clear, because WinForms rejects changes
            // to Items while a DataSource is set.
            cb.DataSource = null;
            cb.Items.Clear();
            // These names must match the ComboboxItem property names, Key and Value, or the
            // binding cannot find them.
            cb.ValueMember = "Key";
            cb.DisplayMember = "Value";
            // ToArray runs the lazy iterator once, so the combo box binds to a fixed list rather
            // than an enumerable that rebuilds its items.
            cb.DataSource = items.ToArray();

            cb.EndUpdate();
        }

        /// <summary>
        /// Fills the combobox values.
        /// </summary>
        /// <param name="cb">The cb.</param>
        /// <param name="items">The items.</param>
        private static void FillComboboxValues(ComboBox cb, string[] items)
        {
            cb.BeginUpdate();
            cb.Items.Clear();
            // The strings are added directly without a DataSource, so the item text and the
            // selected value are the same string.
            cb.Items.AddRange(items);

            cb.EndUpdate();
        }


        private class ComboboxItem<T>
        {
            public ComboboxItem(T key, string value)
            {
                Key = key;
                Value = value;
            }

            /// <summary>
            /// This property name is read through reflection because of ValueMember "Key", so
            /// renaming it breaks the binding.
            /// </summary>
            public T Key { get; }
            public string Value { get; }
        }
    }
}
