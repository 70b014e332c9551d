using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;


namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
    #region Designer
    /// <summary>
    /// Control with no content of its own. Painting is left entirely to the base class, and the
    /// components container is disposed with it.
    /// </summary>
    internal class PropertyView : Control
    {
        private System.ComponentModel.IContainer components = null;

        public PropertyView()
        {
            InitializeComponent();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
    #endregion
}
