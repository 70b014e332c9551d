/*
 * Event data carrying one Color, fixed in the constructor and exposed read-only;
 * ToolboxItem(false) keeps the class out of the Windows Forms toolbox.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
    [ToolboxItem(false)]
    class ColorEventArgs : EventArgs
    {
        private Color color;

        public ColorEventArgs(Color c)
        {
            this.color = c;
        }

        public Color Color
        {
            get
            {
                return color;
            }
        }
    }
}
