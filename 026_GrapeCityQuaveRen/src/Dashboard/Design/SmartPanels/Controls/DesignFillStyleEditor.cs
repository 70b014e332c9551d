/*
 * Builds a vertically stacked panel that edits a report item's fill style: a heading label, then
 * typed-value editors for the first color, the gradient style and the gradient end color. The
 * constructor checks its arguments and builds the controls. The fill-style value is read through
 * the given descriptor and split into sub-properties by a CompoundTypeConverter. Each editor is
 * bound to one sub-property on the report item and indented one level under the heading.
 */
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using System.ComponentModel;
using System;
using GrapeCity.QuaveRen.Design.Resources.Dashboard;
using GrapeCity.QuaveRen.Dashboard.Design.Properties;
using static GrapeCity.QuaveRen.Dashboard.Design.Properties.CompoundType;
using GrapeCity.QuaveRen.Dashboard.Design.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.PageReportModel;


namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Controls
{
	using Resources = GrapeCity.QuaveRen.Design.Resources.Dashboard.Resources;
	internal class DesignFillStyleEditor : VerticalPanel
	{
		private readonly IServiceProvider _serviceProvider;
		private readonly ReportItem _reportItem;
		private readonly PropertyDescriptor _fillStyleProperty;
		private ControlGroupHeadingLabel _fillLabel;

		public DesignFillStyleEditor(IServiceProvider serviceProvider, ReportItem reportItem, PropertyDescriptor fillStyleProperty)
		{
			if (serviceProvider == null) throw new ArgumentNullException(nameof(serviceProvider));
			if (reportItem == null) throw new ArgumentNullException(nameof(reportItem));
			if (fillStyleProperty == null) throw new ArgumentNullException(nameof(fillStyleProperty));
			_serviceProvider = serviceProvider;
			_reportItem = reportItem;
			_fillStyleProperty = fillStyleProperty;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			var fillStyle = _fillStyleProperty.GetValue(_reportItem);
			var converter = new CompoundTypeConverter();
			var reportItemProperties = converter.GetProperties(fillStyle);
			var gradientStyleProperty = reportItemProperties[DesignFillStyle.GradientStylePropertyName];
			var fillColorProperty = reportItemProperties[DesignFillStyle.FillColorPropertyName];
			var gradientEndColorProperty = reportItemProperties[DesignFillStyle.GradientEndColorPropertyName];

			using (new SuspendLayoutTransaction(this))
			{
				AutoSize = true;

				_fillLabel = new ControlGroupHeadingLabel(_serviceProvider);
				_fillLabel.Dock = DockStyle.Top;
				_fillLabel.Text = Resources.FillStyleCaption;

				var color1Editor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, Resources.FillStyleColor1Label, ComponentProperty.Create(fillColorProperty, _reportItem));
				color1Editor.Margin = Utils.UpdateMarginByIndent(Padding.Empty, color1Editor.ControlInfo, 1);

				var gradientStyle = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, Resources.FillStyleGradientStyleLabel, ComponentProperty.Create(gradientStyleProperty, _reportItem));
				gradientStyle.Margin = Utils.UpdateMarginByIndent(Padding.Empty, gradientStyle.ControlInfo, 1);

				var color2Editor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, Resources.FillStyleColor2Label, ComponentProperty.Create(gradientEndColorProperty, _reportItem));
				color2Editor.Margin = Utils.UpdateMarginByIndent(Padding.Empty, color2Editor.ControlInfo, 1);

				Controls.Add(_fillLabel);
				Controls.Add(color1Editor);
				Controls.Add(gradientStyle);
				Controls.Add(color2Editor);
			}
		}

		/// <summary>
		/// Reads and writes the heading text; _fillLabel is created in InitializeComponent, so this
		/// works once the constructor has finished.
		/// </summary>
		public string Label
		{
			get { return _fillLabel.Text; }
			set { _fillLabel.Text = value; }
		}
	}
}
