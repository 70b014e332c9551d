using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
    /// <summary>
    /// Form that allows to edit page setup parameters.
    /// </summary>
    internal partial class PageSetupForm : Form
    {
        /// <summary>
        /// Create page setup form.
        /// </summary>
        /// <param name="model">Initial model.</param>
        public PageSetupForm(PageSetupViewModel model)
        {
            this.InitializeComponent();
            // Must come after InitializeComponent, since binding touches pageSetupControl1, btnOk
            // and errorProvider1.
            this.BindToModel(model);

            this.Text = PageSetupResources.PageSetupForm_Title;
            this.btnOk.Text = PageSetupResources.PageSetupForm_btnOk_Text;
            this.btnCancel.Text = PageSetupResources.PageSetupForm_btnCancel_Text;
        }

        /// <summary>
        /// Bind page setup control to a model.
        /// </summary>
        /// <param name="model">Model to bind.</param>
        public void BindToModel(PageSetupViewModel model)
        {
            pageSetupControl1.BindToModel(model);

            // OK is enabled only while LastError is null or empty; the error icon appears next to
            // lblErrorAnchor.
            model.Bind(m => m.LastError, btnOk, 
                (btn, error) =>
                {
                    btn.Enabled = string.IsNullOrEmpty(error);
                    // An empty or null error clears the icon, so the same call sets and removes
                    // the error.
                    errorProvider1.SetError(lblErrorAnchor, error);
                });
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a modal dialog; Close is called as well for the
            // non-modal case.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
