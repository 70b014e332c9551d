/*
 * Provides the page-handling part of a page setup view: page order, pages per sheet, page scaling,
 * auto-rotation and page borders, all tied to a PageSetupViewModel. The constructor builds the
 * designer layout and then sets the captions from localized resources. BindToModel has to be
 * called with a model before the controls show real values. It first fills the three combo boxes,
 * then attaches two-way bindings between each control and a model property, and makes the enabled
 * state of the advanced panel follow the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.Viewer.Common.Model.PageSetup;
using static GrapeCity.QuaveRen.Viewer.Common.Internal.BindingExtensions;
using GrapeCity.QuaveRen.Viewer.Common.Internal;

namespace GrapeCity.QuaveRen.Viewer.Common.Views.PageSetupViews.LayoutControls
{
    /// <summary>
    /// The <see cref="PageHandlingControl"/> allows user to adjust page order, pages per sheet, page scaling, auto rotation and page borders.
    /// </summary>
    internal class PageHandlingControl : UserControl
    {
        /// <summary>
        /// Constructs and initializes <see cref="PageHandlingControl"/>.
        /// </summary>
        public PageHandlingControl()
        {
            // Runs before the caption assignments below, because ApplyResources inside it sets
            // Text too, so these later lines are the texts that stay on screen.
            InitializeComponent();

            gbPageHandling.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_Title;
            lblPageOrder.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_Page_Order;
            lblPagesPerSheet.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_PagesPerSheet;
            lblPageScaling.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_PageScaling;
            cbAutoRotate.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_AutoRotatePages;
            cbPrintBorder.Text = PageSetupResources.PageHandlingControl_PageHandlingControl_PrintPageBorder;
        }

        /// <summary>
        /// The order of the yields is the order shown in the scaling combo box, and the lazy
        /// sequence is only enumerated once FillComboboxValues calls ToArray on it.
        /// </summary>
        private static IEnumerable<ComboboxItem<PageScalingMode>> GetPageScalings()
        {
            yield return new ComboboxItem<PageScalingMode>(PageScalingMode.None,
                PageSetupResources.PageHandlingControl_PageScalings_None);
            yield return new ComboboxItem<PageScalingMode>(PageScalingMode.FitToPrintableArea,
                PageSetupResources.PageHandlingControl_PageScalings_FitToPrintableArea);
            yield return new ComboboxItem<PageScalingMode>(PageScalingMode.ShrinkToPrintableArea,
                PageSetupResources.PageHandlingControl_PageScalings_ShrinkToPrintableArea);
            yield return new ComboboxItem<PageScalingMode>(PageScalingMode.MultiplePages,
                PageSetupResources.PageHandlingControl_PageScalings_MultiplePages);
            yield return new ComboboxItem<PageScalingMode>(PageScalingMode.Booklet,
                PageSetupResources.PageHandlingControl_PageScalings_Booklet);
        }

        /// <summary>
        /// Pairs a model value with its display text, and FillComboboxValues refers to Key and
        /// Value by name as strings, so renaming either property breaks the combo box display and
        /// selection without a compile error.
        /// </summary>
        private sealed class ComboboxItem<T>
        {
            public ComboboxItem(T key, string value)
            {
                this.Key = key;
                this.Value = value;
            }

            public T Key { get; }
            public string Value { get; }
        }

        /// <summary>
        /// Yields the four page orders, each with its localized text, in the order they appear in
        /// the combo box.
        /// </summary>
        private static IEnumerable<ComboboxItem<PagesOrder>> GetPageOrders()
        {
            yield return new ComboboxItem<PagesOrder>(PagesOrder.Horizontal,
                PageSetupResources.PageHandlingControl_PageOrders_Horizontal);
            yield return new ComboboxItem<PagesOrder>(PagesOrder.HorizontalReversed,
                PageSetupResources.PageHandlingControl_PageOrders_ReversedHorizontal);
            yield return new ComboboxItem<PagesOrder>(PagesOrder.Vertical,
                PageSetupResources.PageHandlingControl_PageOrders_Vertical);
            yield return new ComboboxItem<PagesOrder>(PagesOrder.VerticalReversed,
                PageSetupResources.PageHandlingControl_PageOrders_ReversedVertical);                        
        }

        /// <summary>
        /// Throws ArgumentNullException for a null model. The combo boxes are filled before the
        /// two-way bindings below so the bound values have items to match.
        /// </summary>
        public void BindToModel(PageSetupViewModel model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            FillComboboxValues(cbPageOrder, GetPageOrders());
            FillComboboxValues(cbPageScaling, GetPageScalings());
            FillComboboxValues(cbPagesPerSheet, model.PagesPerSheet);

            // Enabling or disabling the panel affects the page order and pages per sheet combo
            // boxes and their labels at once, since they are its children.
            model.Bind(x => x.AdvancedLayoutControlsEnabled, pAdvancedProperties, SetEnabled);

            // Page order and scaling select by the Key of a ComboboxItem, while pages per sheet
            // holds plain strings from the model and so uses a string value adapter.
            model.TwoWayBind(cbPageOrder, x => x.CurrentPageOrder, (m, s) => m.CurrentPageOrder = s, new ComboBoxSelectedValueAdapter<PagesOrder>(cbPageOrder));
            model.TwoWayBind(cbPageScaling, x => x.CurrentPageScale, (m, s) => m.CurrentPageScale = s, new ComboBoxSelectedValueAdapter<PageScalingMode>(cbPageScaling));
            model.TwoWayBind(cbPagesPerSheet, x => x.CurrentPagesPerSheet, (m, s) => m.CurrentPagesPerSheet = s, new ComboBoxValueAdapter<string>(cbPagesPerSheet));

            model.TwoWayBind(cbAutoRotate, x => x.AutoRotatePages, (m, v) => m.AutoRotatePages = v, new CheckBoxAdapter(cbAutoRotate));
            model.TwoWayBind(cbPrintBorder, x => x.PrintPageBorders, (m, v) => m.PrintPageBorders = v, new CheckBoxAdapter(cbPrintBorder));
        }

        private static void SetEnabled(Control control, bool enabled)
        {
            control.Enabled = enabled;
        }

        /// <summary>
        /// ValueMember and DisplayMember are set before DataSource so the array's Key and Value are
        /// used from the first binding. BeginUpdate and EndUpdate hold back repainting while the
        /// list is replaced.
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
        /// Adds the strings straight into Items with no DataSource, so each item shows and is
        /// matched as its own text.
        /// </summary>
        private static void FillComboboxValues(ComboBox cb, string[] items)
        {
            cb.BeginUpdate();
            cb.Items.Clear();
            cb.Items.AddRange(items);
            cb.EndUpdate();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Owned components are disposed only on an explicit Dispose call (disposing true), not
            // from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageHandlingControl));
            this.gbPageHandling = new System.Windows.Forms.GroupBox();
            this.cbAutoRotate = new System.Windows.Forms.CheckBox();
            this.cbPrintBorder = new System.Windows.Forms.CheckBox();
            this.pAdvancedProperties = new System.Windows.Forms.Panel();
            this.cbPageOrder = new System.Windows.Forms.ComboBox();
            this.cbPagesPerSheet = new System.Windows.Forms.ComboBox();
            this.lblPageOrder = new System.Windows.Forms.Label();
            this.lblPagesPerSheet = new System.Windows.Forms.Label();
            this.cbPageScaling = new System.Windows.Forms.ComboBox();
            this.lblPageScaling = new System.Windows.Forms.Label();
            this.gbPageHandling.SuspendLayout();
            this.pAdvancedProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbPageHandling
            // 
            this.gbPageHandling.Controls.Add(this.cbAutoRotate);
            this.gbPageHandling.Controls.Add(this.cbPrintBorder);
            this.gbPageHandling.Controls.Add(this.pAdvancedProperties);
            this.gbPageHandling.Controls.Add(this.cbPageScaling);
            this.gbPageHandling.Controls.Add(this.lblPageScaling);
            resources.ApplyResources(this.gbPageHandling, "gbPageHandling");
            this.gbPageHandling.Name = "gbPageHandling";
            this.gbPageHandling.TabStop = false;
            // 
            // cbAutoRotate
            // 
            resources.ApplyResources(this.cbAutoRotate, "cbAutoRotate");
            this.cbAutoRotate.Name = "cbAutoRotate";
            this.cbAutoRotate.UseVisualStyleBackColor = true;
            // 
            // cbPrintBorder
            // 
            resources.ApplyResources(this.cbPrintBorder, "cbPrintBorder");
            this.cbPrintBorder.Name = "cbPrintBorder";
            this.cbPrintBorder.UseVisualStyleBackColor = true;
            // 
            // pAdvancedProperties
            // 
            this.pAdvancedProperties.Controls.Add(this.cbPageOrder);
            this.pAdvancedProperties.Controls.Add(this.cbPagesPerSheet);
            this.pAdvancedProperties.Controls.Add(this.lblPageOrder);
            this.pAdvancedProperties.Controls.Add(this.lblPagesPerSheet);
            resources.ApplyResources(this.pAdvancedProperties, "pAdvancedProperties");
            this.pAdvancedProperties.Name = "pAdvancedProperties";
            // 
            // cbPageOrder
            // 
            this.cbPageOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPageOrder.FormattingEnabled = true;
            resources.ApplyResources(this.cbPageOrder, "cbPageOrder");
            this.cbPageOrder.Name = "cbPageOrder";
            // 
            // cbPagesPerSheet
            // 
            this.cbPagesPerSheet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPagesPerSheet.FormattingEnabled = true;
            resources.ApplyResources(this.cbPagesPerSheet, "cbPagesPerSheet");
            this.cbPagesPerSheet.Name = "cbPagesPerSheet";
            // 
            // lblPageOrder
            // 
            resources.ApplyResources(this.lblPageOrder, "lblPageOrder");
            this.lblPageOrder.Name = "lblPageOrder";
            // 
            // lblPagesPerSheet
            // 
            resources.ApplyResources(this.lblPagesPerSheet, "lblPagesPerSheet");
            this.lblPagesPerSheet.Name = "lblPagesPerSheet";
            // 
            // cbPageScaling
            // 
            this.cbPageScaling.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPageScaling.FormattingEnabled = true;
            resources.ApplyResources(this.cbPageScaling, "cbPageScaling");
            this.cbPageScaling.Name = "cbPageScaling";
            // 
            // lblPageScaling
            // 
            resources.ApplyResources(this.lblPageScaling, "lblPageScaling");
            this.lblPageScaling.Name = "lblPageScaling";
            // 
            // PageHandlingControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbPageHandling);
            this.Name = "PageHandlingControl";
            this.gbPageHandling.ResumeLayout(false);
            this.gbPageHandling.PerformLayout();
            this.pAdvancedProperties.ResumeLayout(false);
            this.pAdvancedProperties.PerformLayout();
            this.ResumeLayout(false);

        }
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox gbPageHandling;
        private System.Windows.Forms.Label lblPageScaling;
        private System.Windows.Forms.Panel pAdvancedProperties;
        private System.Windows.Forms.ComboBox cbPageScaling;
        private System.Windows.Forms.ComboBox cbPagesPerSheet;
        private System.Windows.Forms.Label lblPageOrder;
        private System.Windows.Forms.Label lblPagesPerSheet;
        private System.Windows.Forms.CheckBox cbAutoRotate;
        private System.Windows.Forms.CheckBox cbPrintBorder;
        private System.Windows.Forms.ComboBox cbPageOrder;
        #endregion
    }
}
