using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
    using System.Reflection;

    /// <summary>
    /// Button for choosing an alpha level for a color.
    /// The button is owner-drawn, and displays the current alpha-level.
    /// When clicked it shows an AlphaLevelPicker.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    internal class AlphaToolBtn : ToolStripDropDown, IOwnerDrawButton
    {
        #region Data
        AlphaLevelPicker control = new AlphaLevelPicker();

        #endregion

        #region Code
        #region Construction

        /// <summary>
        /// Starts fully opaque (255). The picker's host is added hidden.
        /// </summary>
        public AlphaToolBtn()
        {
            AlphaLevel = 255;
            this.Items.Add(new ToolStripControlHost(control) { Visible = false });
        }

        #endregion

        #region Dynamic Properties

        /// <summary>
        /// A byte value representing the current alpha level (0-255).
        /// </summary>
        public byte AlphaLevel
        {
            get
            {
                return control.AlphaLevel;
            }
            set
            {
                control.AlphaLevel = value;
            }
        }

        #endregion
        #endregion

        #region IOwnerDrawButton Members

        /// <summary>
        /// Owner-draws the button face. The face is inset 6 px left, 4 px top and bottom, and 14 px
        /// right. Example: bounds 40x22 at (0,0) give a face of 20x14 at (6,4).
        /// </summary>
        void IOwnerDrawButton.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
        {
            // The hosted picker becomes visible only once the button is first drawn.
            this.Items[0].Visible = true;
            // draw button face
            Rectangle r = new Rectangle(bounds.X + 6,
                bounds.Y + 4, bounds.Width - 20, bounds.Height - 8);

            using (HatchBrush checkers = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.White, Color.DarkGray))
            {
                g.FillRectangle(checkers, r);
                g.DrawRectangle(SystemPens.ControlText, r);
            }

            // draw sample of alpha fill
            using (Brush brush = new SolidBrush(Color.FromArgb(this.AlphaLevel, Color.Red)))
            {
                // The red sample fills the central half of the face, so checkers show around it.
                r.Inflate(-r.Width / 4, -r.Height / 4);
                g.FillRectangle(brush, r);
            }

            // if disabled, cover with gray mask
            if (!enabled)
                DrawHelper.DrawDisabled(g, bounds);
        }

        #endregion
    }
}
