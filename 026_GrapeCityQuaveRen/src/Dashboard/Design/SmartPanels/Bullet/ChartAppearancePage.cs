/*
 * Shows a bullet chart's orientation as two radio buttons and writes the chosen one to the report
 * item's "Orientation" designer property. The constructor seeds the buttons from the chart's
 * BulletType, and later check changes push the new value.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Rendering.Components.Bullet;

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Bullet
{
    internal sealed partial class ChartAppearancePage : ChartPageBase
    {
        /// <summary>
        /// Stays false while the constructor sets the initial checks, so those changes are not
        /// written back.
        /// </summary>
        private readonly bool _isCreated;

        private RadioButtonEx _horizontalBox;
        private RadioButtonEx _verticalBox;

        public ChartAppearancePage(BulletChartDesigner designer) : base(designer, "Appearance_Panel")
        {
            InitializeComponent();
            var isHorizontal =
                ((IBulletChart)designer).BulletType == BulletType.Horizontal;
            _horizontalBox.Checked = isHorizontal;
            _verticalBox.Checked = !isHorizontal;
            _isCreated = true;
        }

        private void OrientationBoxes_CheckedChanged(object sender, EventArgs e)
        {
            // A switch raises CheckedChanged on both buttons; acting only on the newly checked one
            // writes once.
            if (((RadioButtonEx)sender).Checked)
            {
                UpdateOrientationControl();
            }
        }

        private void UpdateOrientationControl()
        {
            if (!_isCreated)
            {
                return;
            }

            var horizontal = _horizontalBox.Checked;
            Designer.DesignerCustomProperties["Orientation"].SetValue(Designer.ReportItem,
                horizontal ? BulletType.Horizontal : BulletType.Vertical);
        }
    }
}
