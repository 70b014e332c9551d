using System.ComponentModel;
using System.Drawing;
using GrapeCity.Win.Views;
using FrameworkStatusBar = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.StatusBar;
using FrameworkCaption = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Caption;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The status bar of a list (GcListBox.StatusBar, the combo boxes' drop-down): Visible shows
    /// the list frame's status bar, Text is the caption of its panel, Font its font. StatusBarInfo
    /// is its serializable mirror.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class StatusBar
    {
        private readonly ListFrame _owner;
        private string _text = string.Empty;

        internal StatusBar(ListFrame owner)
        {
            _owner = owner;
        }

        [DefaultValue("")]
        [SRDescription("StatusBar.Text")]
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? string.Empty;
                FrameworkCaption caption = Caption;
                if (caption != null)
                {
                    caption.Text = _text;
                }
            }
        }

        [DefaultValue(false)]
        [SRDescription("StatusBar.Visible")]
        public bool Visible
        {
            get { return _owner.ShowStatusBar; }
            set { _owner.ShowStatusBar = value; }
        }

        internal Font Font
        {
            get { return _owner.StatusBars.Font; }
            set
            {
                FrameworkStatusBar bar = _owner.StatusBars;
                bar.Font = value;
                FrameworkCaption caption = Caption;
                if (caption != null)
                {
                    caption.Font = value;
                }
            }
        }

        /// <summary>The caption of the status bar's first panel (the frame builds one spring panel with a caption).</summary>
        private FrameworkCaption Caption
        {
            get
            {
                FrameworkStatusBar bar = _owner.StatusBars;
                return bar.Panels.Count > 0 ? bar.Panels[0].Content as FrameworkCaption : null;
            }
        }
    }
}
