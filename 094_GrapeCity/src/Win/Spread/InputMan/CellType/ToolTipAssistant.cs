using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The balloon tip a validation action (<see cref="TipNotify"/>) shows at a control: title, icon and text, shown
    /// for ToolTipSpan milliseconds; disposing it takes the tip away from <see cref="TopLevelControl"/>.
    /// </summary>
    internal class ToolTipAssistant : IDisposable
    {
        private ToolTip _toolTip;

        public string ToolTipTitle { get; set; }

        public ToolTipIcon Icon { get; set; }

        /// <summary>How long the tip stays, in milliseconds.</summary>
        public int ToolTipSpan { get; set; }

        /// <summary>The text set for the tip; Show is given the message to show.</summary>
        public string ToolTipText { get; set; }

        /// <summary>The control the tip is shown at.</summary>
        public Control TopLevelControl { get; set; }

        public void Show(Control control, Point location, string message)
        {
            if (_toolTip == null)
                _toolTip = new ToolTip { IsBalloon = true };
            _toolTip.ToolTipTitle = ToolTipTitle ?? string.Empty;
            _toolTip.ToolTipIcon = Icon;
            _toolTip.Show(message, control, location, ToolTipSpan);
        }

        public void Dispose()
        {
            if (_toolTip == null)
                return;
            if (TopLevelControl != null)
                _toolTip.Hide(TopLevelControl);
            _toolTip.Dispose();
            _toolTip = null;
        }
    }
}
