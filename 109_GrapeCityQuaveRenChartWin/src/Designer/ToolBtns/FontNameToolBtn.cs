/*
 * Toolbar combo box listing installed font family names, filled only outside design time. FontName
 * returns the first family's name while nothing is selected. The drop-down width is set from the
 * widest name, so long names are not cut off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
    class FontNameToolBtn : ToolStripComboBox
    {
        private const float extraWidth = 0.175F;
        private string defaultName;
        public FontNameToolBtn() : base()
        {
            // defaultName is read before the design-time check, so it is set even when the list
            // stays empty.
            defaultName = FontFamily.Families.First().Name;
            AutoSize = true;
            if (!DesignMode && LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                var families = FontFamily.Families.Select(f => f.Name);
                this.ComboBox.Items.AddRange(families.ToArray());
                // Uses the widest name plus 0.175 × ScaleHelper.dpiX of padding, rounded up. At a
                // dpiX of 96 the padding is 16.8 pixels.
                this.ComboBox.DropDownWidth = (int)Math.Ceiling(families.Max(s => TextRenderer.MeasureText(s ?? string.Empty, this.Font).Width + extraWidth * ScaleHelper.dpiX));
            }
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public string FontName
        {
            get
            {
                if (this.SelectedItem == null)
                    return defaultName;
                return SelectedItem.ToString();
            }
            set
            {
                // value.ToString() throws on null, so a null name is not accepted.
                SelectedItem = value.ToString();
            }
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            ((Control)Parent).Focus();
        }

        private float MeasureTextWidth(string s)
        {
            return TextRenderer.MeasureText(s ?? string.Empty, this.Font).Width + extraWidth * ScaleHelper.dpiX;
        }
    }
}
