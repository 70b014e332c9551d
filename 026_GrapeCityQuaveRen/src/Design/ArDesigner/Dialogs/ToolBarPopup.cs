/*
 * Defines a borderless popup control and MoveWin, the floating copy of a group box that follows
 * the mouse while ReOrderGroupsPanel drags an item. ToolBarPopup overrides the window creation
 * parameters so the control is created as a visible popup with no caption or border, and
 * subclasses supply ShowPopup. MoveWin draws the group item it was given using GroupItem.Paint.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
    internal abstract class ToolBarPopup : System.Windows.Forms.Control
    {
        protected override CreateParams CreateParams{
            get{ 
                // The style is replaced rather than combined, so none of the base control's window
                // style bits remain.
                CreateParams createParams = base.CreateParams;
                createParams.ClassStyle |= 0x00000800;
                // Visible popup window without caption or border
                createParams.Style = unchecked((int)0x90000000);

                return createParams;
            }
        }

        public abstract bool ShowPopup();
    }


    internal class MoveWin : ToolBarPopup
    {
        private System.ComponentModel.Container components = null;
        public GroupItem _ptrGroupData = null;

        public MoveWin(GroupItem item)
            : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // OnPaint reads this item's name, so it must not be null when the popup paints.
            _ptrGroupData = item;
        }

        public override bool ShowPopup()
        {
            // The first time, creating the handle is enough to show the window, since the creation
            // parameters ask for a visible popup; later calls only call Show. The result is always
            // false.
            if (!this.IsHandleCreated)
            {
                this.CreateControl();
            }
            else
            {
                this.Show();
            }
            return false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ClientSize = new System.Drawing.Size(232, 72);
            this.Name = GrapeCity.QuaveRen.Design.Resources.CommonResources.REORDERDIALOGTITLE;
        }
        #endregion

        protected override void OnPaint(PaintEventArgs ePaint)
        {
            // Draws the group box with a raised border on the Control colour, like an unselected
            // box in the panel.
            GroupItem.Paint(_ptrGroupData.Name, ePaint.Graphics, ePaint.ClipRectangle, this.Font,
                 Color.FromKnownColor(KnownColor.Control), false); 
        }
    }
}
