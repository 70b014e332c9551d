using System;
using TypedValueEditor = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor;
using LayoutStyle = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.LayoutStyle;
using ComponentProperty = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.ComponentProperty;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Controls;
using GrapeCity.QuaveRen.Dashboard.Design.Properties;
using GrapeCity.QuaveRen.Dashboard.Design.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Resources.Dashboard;
using GrapeCity.QuaveRen.Rendering.Components.Bullet;

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Bullet
{
    using Resources = GrapeCity.QuaveRen.Design.Resources.Dashboard.Resources;
    internal sealed partial class ChartAppearancePage
    {
        private void InitializeComponent()
        {
            using (new SuspendLayoutTransaction(this)) // Designer code: started
            {
                var orientationHeading = new ControlGroupHeadingLabel(ServiceProvider);
                orientationHeading.Dock = DockStyle.Top;
                orientationHeading.Text = Resources.BulletChartSmartPanelOrientationCaption;

                Controls.Add(orientationHeading);

                var orientationPanel = new HorizontalPanel();
                orientationPanel.Dock = DockStyle.Top;
                orientationPanel.Margin = Utils.UpdateMarginByIndent(orientationPanel.Margin, ServiceProvider, 1);
                Controls.Add(orientationPanel);

                _horizontalBox = new RadioButtonEx(ServiceProvider);
                _horizontalBox.Text = Resources.BulletChartSmartPanelHorizontalOrientationCaption;
                _horizontalBox.CheckedChanged += OrientationBoxes_CheckedChanged;
                orientationPanel.Controls.Add(_horizontalBox);

                _verticalBox = new RadioButtonEx(ServiceProvider);
                _verticalBox.Text = Resources.BulletChartSmartPanelVerticalOrientationCaption;
                _verticalBox.CheckedChanged += OrientationBoxes_CheckedChanged;
                orientationPanel.Controls.Add(_verticalBox);

                var valueStyleHeading = new ControlGroupHeadingLabel(ServiceProvider);
                valueStyleHeading.Dock = DockStyle.Top;
                valueStyleHeading.Text = Resources.BulletChartSmartPanelValueStyleCaption;
                Controls.Add(valueStyleHeading);

                var valueStyleAppearanceProps = new TypedValueEditor(
                    ServiceProvider, LayoutStyle.LabelAbove, Resources.LineStyleColorLabel, Designer.ReportItem, "ValueColor");
                valueStyleAppearanceProps.Margin = Utils.UpdateMarginByIndent(Padding.Empty, valueStyleAppearanceProps.ControlInfo, 1);
                Controls.Add(valueStyleAppearanceProps);

                var markerStyleEditor = new MarkerStyleEditor(ServiceProvider, Designer);
                Controls.Add(markerStyleEditor);

                var ticksEditor = new TicksEditor(ServiceProvider, Designer);
                Controls.Add(ticksEditor);
            } // Designer code: completed
        }

        private sealed class MarkerStyleEditor : VerticalPanel
        {
            private readonly IServiceProvider _serviceProvider;
            private readonly BulletChartDesigner _designer;

            public MarkerStyleEditor(IServiceProvider serviceProvider, BulletChartDesigner designer)
            {
                if (serviceProvider == null)
                    throw new ArgumentNullException(nameof(serviceProvider));
                if (designer == null)
                    throw new ArgumentNullException(nameof(designer));
                _serviceProvider = serviceProvider;
                _designer = designer;
                InitializeComponent();
            }

            private void InitializeComponent()
            {
                var targetStyleProp = _designer.DesignerCustomProperties["TargetStyle"];
                object targetStyleValue = targetStyleProp.GetValue(_designer.ReportItem);
                var targetStyles = targetStyleProp.Converter.GetProperties(targetStyleValue);
                var lineColorProp = targetStyles[DesignLineStyle.LineColorPropertyName];
                var lineWidthProp = targetStyles[DesignLineStyle.LineWidthPropertyName];
                using (new SuspendLayoutTransaction(this)) // Designer code: started
                {
                    AutoSize = true;

                    var targetStyleHeading = new ControlGroupHeadingLabel(_serviceProvider);
                    targetStyleHeading.Dock = DockStyle.Top;
                    targetStyleHeading.Text = Resources.BulletChartSmartPanelTargetStyleCaption;
                    Controls.Add(targetStyleHeading);

                    var targetTypeDesigner = new TypedValueEditor(
                        _serviceProvider, LayoutStyle.LabelAbove, Resources.BulletChartSmartPanelTargetTypeCaption, _designer.ReportItem, "TargetShape");
                    targetTypeDesigner.Margin = Utils.UpdateMarginByIndent(Padding.Empty, targetTypeDesigner.ControlInfo, 1);
                    Controls.Add(targetTypeDesigner);

                    var targetStyleAppearacnePanel = new HorizontalPanel();
                    targetStyleAppearacnePanel.AutoSize = true;
                    targetStyleAppearacnePanel.Dock = DockStyle.Top;
                    targetStyleAppearacnePanel.Margin = Utils.UpdateMarginByIndent(Padding.Empty, _serviceProvider, 1);
                    Controls.Add(targetStyleAppearacnePanel);

                    var targetLineColor = new TypedValueEditor(
                        _serviceProvider, LayoutStyle.LabelAbove, Resources.LineStyleColorLabel, ComponentProperty.Create(lineColorProp, _designer.ReportItem));
                    targetLineColor.Margin = Padding.Empty;
                    targetStyleAppearacnePanel.Controls.Add(targetLineColor);

                    var targetLineWidth = new TypedValueEditor(
                        _serviceProvider, LayoutStyle.LabelAbove, Resources.LineStyleWidthLabel, ComponentProperty.Create(lineWidthProp, _designer.ReportItem));
                    targetLineWidth.Margin = Padding.Empty;
                    targetStyleAppearacnePanel.Controls.Add(targetLineWidth);
                } // Designer code: completed
            }
        }

        private sealed class TicksEditor : VerticalPanel
        {
            private readonly IServiceProvider _serviceProvider;
            private readonly BulletChartDesigner _designer;

            public TicksEditor(IServiceProvider serviceProvider, BulletChartDesigner designer)
            {
                if (serviceProvider == null)
                    throw new ArgumentNullException(nameof(serviceProvider));
                if (designer == null)
                    throw new ArgumentNullException(nameof(designer));
                _serviceProvider = serviceProvider;
                _designer = designer;
                InitializeComponent();
            }

            private void InitializeComponent()
            {
                var ticksStyleProp = _designer.DesignerCustomProperties["TicksStyle"];
                object ticksStyleValue = ticksStyleProp.GetValue(_designer.ReportItem);
                var ticksStyles = ticksStyleProp.Converter.GetProperties(ticksStyleValue);
                var lineColorProp = ticksStyles[DesignLineStyle.LineColorPropertyName];
                var lineWidthProp = ticksStyles[DesignLineStyle.LineWidthPropertyName];
                using (new SuspendLayoutTransaction(this)) // Designer code: started
                {
                    AutoSize = true;

                    var ticksStyleHeading = new ControlGroupHeadingLabel(_serviceProvider);
                    ticksStyleHeading.Dock = DockStyle.Top;
                    ticksStyleHeading.Text = Resources.BulletChartSmartPanelTickmarkCaption;
                    Controls.Add(ticksStyleHeading);

                    var tickMarksStyleDesigner = new TypedValueEditor(
                        _serviceProvider, LayoutStyle.LabelAbove, Resources.BulletChartSmartPanelTickmarkPositionCaption, _designer.ReportItem, "TickMarks");
                    tickMarksStyleDesigner.Margin = Utils.UpdateMarginByIndent(Padding.Empty, tickMarksStyleDesigner.ControlInfo, 1);
                    Controls.Add(tickMarksStyleDesigner);

                    var ticksStyleAppearacnePanel = new HorizontalPanel();
                    ticksStyleAppearacnePanel.AutoSize = true;
                    ticksStyleAppearacnePanel.Dock = DockStyle.Top;
                    ticksStyleAppearacnePanel.Margin = Utils.UpdateMarginByIndent(Padding.Empty, _serviceProvider, 1);
                    Controls.Add(ticksStyleAppearacnePanel);

                    var ticksLineColor = new TypedValueEditor(
                        _serviceProvider, LayoutStyle.LabelAbove, Resources.LineStyleColorLabel, ComponentProperty.Create(lineColorProp, _designer.ReportItem));
                    ticksLineColor.Margin = Padding.Empty;
                    ticksStyleAppearacnePanel.Controls.Add(ticksLineColor);

                    var ticksLineWidth = new TypedValueEditor(
                        _serviceProvider, LayoutStyle.LabelAbove, Resources.LineStyleWidthLabel, ComponentProperty.Create(lineWidthProp, _designer.ReportItem));
                    ticksLineWidth.Margin = Padding.Empty;
                    ticksStyleAppearacnePanel.Controls.Add(ticksLineWidth);

                    var intervalEditor = new TypedValueEditor(
                        _serviceProvider, LayoutStyle.LabelAbove, Resources.BulletChartSmartPanelIntervalLabel, _designer.ReportItem, "Interval");
                    intervalEditor.Margin = Utils.UpdateMarginByIndent(Padding.Empty, intervalEditor.ControlInfo, 1);
                    Controls.Add(intervalEditor);
                } // Designer code: completed
            }
        }
    }
}
