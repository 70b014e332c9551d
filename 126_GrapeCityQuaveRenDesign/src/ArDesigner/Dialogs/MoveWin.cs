using GrapeCity.QuaveRen.Design.Resources;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
    internal class MoveWin : ToolBarPopup
    {
        private Container _components = null;
        public GroupItem _ptrGroupData;

        public MoveWin(GroupItem item)
            : base()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            _ptrGroupData = item;
        }

        /// <summary>
        /// Creating the control is enough on first call because the popup style includes
        /// WS_VISIBLE. Always returns false.
        /// </summary>
        public override bool ShowPopup()
        {
            if (IsHandleCreated)
                Show();
            else
                CreateControl();

            return false;
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_components != null)
                    _components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.ClientSize = new Size(232, 72);
            this.Name = CommonResources.REORDERDIALOGTITLE;
        }
        #endregion

        /// <summary>
        /// Paints against the clip rectangle, so a partial repaint draws border and text relative
        /// to that area rather than the whole window.
        /// </summary>
        protected override void OnPaint(PaintEventArgs ePaint)
        {
            // Throws if the control was built with a null item, since Name is read on every paint.
            GroupItem.Paint(_ptrGroupData.Name, ePaint.Graphics, ePaint.ClipRectangle, this.Font, Color.FromKnownColor(KnownColor.Control), false);
        }
    }
}
