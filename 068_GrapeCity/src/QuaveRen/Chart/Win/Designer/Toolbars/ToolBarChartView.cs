/*
 * A Windows Forms toolbar that edits a ChartArea's 3D switch, viewpoint projection and light
 * direction. InitFrom loads an area into a check button and two drop-downs, each hosting an editor
 * control. Toggling the check, or closing either drop-down, writes every setting back through
 * storeTo. The area is kept in currentArea, so InitFrom has to run before any of those events
 * fire.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars
{
    internal partial class ToolBarChartView : UserControl
    {
        /// <summary>
        /// Set by InitFrom and passed to storeTo by every event handler; cleared on Dispose.
        /// </summary>
        private ChartArea currentArea;

        /// <summary>
        /// Drop-down whose only item is a hosted ViewPointProjectionCtl; Control exposes it so the
        /// toolbar can load and store it.
        /// </summary>
        private class ProjectionToolBtn : ToolStripDropDown
        {
            private ViewPointProjectionCtl control = new ViewPointProjectionCtl();

            public ProjectionToolBtn()
            {
                Items.Add(new ToolStripControlHost(control));
            }

            public ViewPointProjectionCtl Control
            {
                get
                {
                    return control;
                }
            }
        }

        private ProjectionToolBtn dropDownProjection = new ProjectionToolBtn();

        /// <summary>
        /// Same pattern as ProjectionToolBtn, hosting a LightDirCtl.
        /// </summary>
        private class LightToolBtn : ToolStripDropDown
        {
            private LightDirCtl control = new LightDirCtl();

            public LightToolBtn()
            {
                Items.Add(new ToolStripControlHost(control));
            }

            public LightDirCtl Control
            {
                get
                {
                    return control;
                }
            }
        }

        private LightToolBtn dropDownLight = new LightToolBtn();

        public ToolBarChartView()
        {
            InitializeComponent();
            LocalizeComponent();

            tbarLightAndViewpoint.Renderer = new ToolStripBorderRenderer();

            // Sizes the user control to exactly the strip's height.
            Height = tbarLightAndViewpoint.Height;

            var list = new ImageList()
            {
                ImageSize = new System.Drawing.Size(1, 16)
            };
            tbarLightAndViewpoint.ImageList = list;

            // Attaching the custom drop-downs here lets their DropDownClosed handlers, wired in
            // InitializeComponent, store the edits.
            projectionDropDownButton.DropDown = dropDownProjection;
            lightDropDownButton.DropDown = dropDownLight;
        }

        private void LocalizeComponent()
        {
            tb3D.Text = GrapeCity.QuaveRen.Chart.Win.Globalization.strings._3d;
            tb3D.ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.Toolbar3DCheck;
            projectionDropDownButton.Text = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.Projection;
            projectionDropDownButton.ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.ProjectionToolTip;
            lightDropDownButton.Text = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.LightDirection;
            lightDropDownButton.ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.LightDirectionToolTip;
        }

        public void InitFrom(ChartArea ctl)
        {
            // Assigned first because setting tb3D.Checked below can raise CheckedChanged, which
            // stores to currentArea; the editors are loaded before that, so such a store writes
            // back the values just read.
            currentArea = ctl;
            dropDownLight.Control.InitFrom(ctl.Light);
            dropDownProjection.Control.InitFrom(ctl);

            // Any projection type other than Identical counts as 3D.
            tb3D.Checked = ctl.Projection.ProjectionType != GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Identical;
            projectionDropDownButton.Enabled = tb3D.Checked;
        }

        private void storeTo(ChartArea ctl)
        {
            // Checking 3D always writes Orthogonal, so any other projection type is
            // replaced on every store; unchecked writes the flat (Identical) projection.
            ctl.Projection.ProjectionType = tb3D.Checked
                ? GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Orthogonal
                : GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Identical;

            dropDownLight.Control.StoreTo(ctl);
            // Light is always stored, but projection edits are applied only in 3D mode.
            if (ctl.Projection.ProjectionType != GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Identical)
                dropDownProjection.Control.StoreTo(ctl);
        }

        private void tb3D_CheckedChanged(object sender, EventArgs e)
        {
            projectionDropDownButton.Enabled = tb3D.Checked;
            tbarLightAndViewpoint.Invalidate();
            storeTo(currentArea);
        }
        private void projectionDropDownButton_DropDownClosed(object sender, EventArgs e)
        {
            storeTo(currentArea);
        }

        private void lightDropDownButton_DropDownClosed(object sender, EventArgs e)
        {
            storeTo(currentArea);
        }
    }
}
