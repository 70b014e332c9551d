/*
 * Implements a modal dialog that lets the user choose among three report templates and reports the
 * choice as a designer report type. The list is always built with the designer's default report
 * type first and the other two after it, and the item order depends on that default. The
 * ReportType property decodes the selected index using the same default, so the two stay in step.
 * Selecting an item puts its description in a read-only text box and enables OK, and
 * double-clicking an item accepts the dialog.
 */
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
    internal sealed class NewReportDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lTemplates;
        private System.Windows.Forms.ListView lvTemplates;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ImageList imageList;
        /// <summary>
        /// Read-only box showing the Tag text of the selected template.
        /// </summary>
        private NonScrollableRichTextBox txtDescription;

        public NewReportDialog()
        {
            InitializeComponent();
            LoadUiResources();
            // Items[0] exists because LoadUiResources always adds three templates, and index 0 is
            // always the default report type.
            lvTemplates.Items[0].Selected = true;
            // A caller that reads the result without the dialog being accepted sees Cancel.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Maps the list index back to a type using the same ordering rule as LoadUiResources. For
        /// example, with a Section default, index 1 gives Rdl and index 2 gives Page (the Section
        /// check is true). With an Rdl default, index 1 gives Page and index 2 gives Section.
        /// </summary>
        public DesignerReportType ReportType
        {
            get
            {
                // No selection falls back to the default rather than failing.
                if (lvTemplates.SelectedItems.Count == 0)
                {
                    return Designer.DefaultReportType;
                }

                switch (SelectedItem.Index)
                {
                    case 0:
                        return Designer.DefaultReportType;
                    case 1:
                        return Designer.DefaultReportType == DesignerReportType.Rdl
                            ? DesignerReportType.Page
                            : DesignerReportType.Rdl;
                    case 2:
                        return Designer.DefaultReportType == DesignerReportType.Section
                            ? DesignerReportType.Page
                            : DesignerReportType.Section;
                    default:
                        return Designer.DefaultReportType;
                }
            }
        }

        /// <summary>
        /// MultiSelect is off, so there is at most one selected item; null when there is none.
        /// </summary>
        private ListViewItem SelectedItem => lvTemplates.SelectedItems.Count > 0 ? lvTemplates.SelectedItems[0] : null;

        private void LoadUiResources()
        {
            Text = CommonResources.NewReportTitle;

            lTemplates.Text = CommonResources.NewReportTemplates;
            btnOK.Text = CommonResources.OK;
            btnCancel.Text = CommonResources.Cancel;

            // Images are added in the same order as the templates, so each item's image index
            // equals its list position. The final else covers Section and any other default value.
            if (Designer.DefaultReportType == DesignerReportType.Rdl)
            {
                imageList.Images.Add(CommonResources.RdlReport);
                imageList.Images.Add(CommonResources.PageReport);
                imageList.Images.Add(CommonResources.SectionReport);
                lvTemplates.LargeImageList = imageList;
                AddTemplate(CommonResources.NewReportRdlReportTemplateName, CommonResources.NewReportRdlReportTemplateDescription, 0);
                AddTemplate(CommonResources.NewReportPageReportTemplateName, CommonResources.NewReportPageReportTemplateDescription, 1);
                AddTemplate(CommonResources.NewReportSectionReportTemplateName, CommonResources.NewReportSectionReportTemplateDescription, 2);
            }
            else if (Designer.DefaultReportType == DesignerReportType.Page)
            {
                imageList.Images.Add(CommonResources.PageReport);
                imageList.Images.Add(CommonResources.RdlReport);
                imageList.Images.Add(CommonResources.SectionReport);
                lvTemplates.LargeImageList = imageList;
                AddTemplate(CommonResources.NewReportPageReportTemplateName, CommonResources.NewReportPageReportTemplateDescription, 0);
                AddTemplate(CommonResources.NewReportRdlReportTemplateName, CommonResources.NewReportRdlReportTemplateDescription, 1);
                AddTemplate(CommonResources.NewReportSectionReportTemplateName, CommonResources.NewReportSectionReportTemplateDescription, 2);
            }
            else
            {
                imageList.Images.Add(CommonResources.SectionReport);
                imageList.Images.Add(CommonResources.RdlReport);
                imageList.Images.Add(CommonResources.PageReport);
                lvTemplates.LargeImageList = imageList;
                AddTemplate(CommonResources.NewReportSectionReportTemplateName, CommonResources.NewReportSectionReportTemplateDescription, 0);
                AddTemplate(CommonResources.NewReportRdlReportTemplateName, CommonResources.NewReportRdlReportTemplateDescription, 1);
                AddTemplate(CommonResources.NewReportPageReportTemplateName, CommonResources.NewReportPageReportTemplateDescription, 2);
            }
        }

        /// <summary>
        /// The description travels in the item's Tag so the selection handler can show it without a
        /// separate lookup.
        /// </summary>
        private void AddTemplate(string name, string description, int imageIndex)
        {
            lvTemplates.Items.Add(new ListViewItem(name, imageIndex) { Tag = description });
        }

        #region Handlers

        private void SelectedIndexChangedHandler(object sender, EventArgs e)
        {
            // An empty string clears the box when the selection is removed.
            txtDescription.Text = (SelectedItem?.Tag as string) ?? "";
            // OK is disabled whenever no template is selected.
            btnOK.Enabled = SelectedItem != null;
        }

        private void LvTemplatesDoubleClick(object sender, EventArgs e)
        {
            // Routing through the OK button reuses its DialogResult.OK, so double-clicking closes
            // the dialog as accepted.
            btnOK.PerformClick();
        }

        #endregion 

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches the handler so disposing the list cannot call back into this form.
                lvTemplates.SelectedIndexChanged -= SelectedIndexChangedHandler;
                if (components != null)
                {
                    components.Dispose();
                }

                if (imageList != null)
                {
                    imageList.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewReportDialog));
            this.lTemplates = new System.Windows.Forms.Label();
            this.lvTemplates = new System.Windows.Forms.ListView();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.txtDescription = new NewReportDialog.NonScrollableRichTextBox();
            this.SuspendLayout();
            // 
            // lTemplates
            // 
            resources.ApplyResources(this.lTemplates, "lTemplates");
            this.lTemplates.Name = "lTemplates";
            // 
            // lvTemplates
            // 
            this.lvTemplates.HideSelection = false;
            resources.ApplyResources(this.lvTemplates, "lvTemplates");
            this.lvTemplates.MultiSelect = false;
            this.lvTemplates.Name = "lvTemplates";
            this.lvTemplates.UseCompatibleStateImageBehavior = false;
            this.lvTemplates.SelectedIndexChanged += this.SelectedIndexChangedHandler;
            this.lvTemplates.DoubleClick += this.LvTemplatesDoubleClick;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            resources.ApplyResources(this.imageList, "imageList");
            this.imageList.TransparentColor = Color.Transparent;
            // 
            // txtDescription
            // 
            this.txtDescription.BackColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.ReadOnly = true;
            this.txtDescription.TabStop = false;
            // 
            // NewReportDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lvTemplates);
            this.Controls.Add(this.lTemplates);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewReportDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Rich text box that ignores mouse-wheel messages, so the wheel does not scroll the
        /// description.
        /// </summary>
        private class NonScrollableRichTextBox : RichTextBox
        {
            private const int WM_MOUSEWHEEL = 0x20A;

            protected override void WndProc(ref Message m)
            {
                // Every message except the wheel message gets normal handling.
                if (m.Msg != WM_MOUSEWHEEL)
                {
                    base.WndProc(ref m);
                }
            }
        }
    }
}
