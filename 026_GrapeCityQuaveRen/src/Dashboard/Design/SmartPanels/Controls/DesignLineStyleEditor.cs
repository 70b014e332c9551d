/*
 * Builds a vertical panel that edits a report item's line style: a heading label above a nested
 * horizontal panel holding a color editor and a width editor side by side. The outer constructor
 * checks its arguments and hands them to the private LineStylesEditor. That panel reads the
 * line-style value, asks the descriptor's own Converter for its sub-properties, and binds one
 * typed-value editor to each on the report item.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources.Dashboard;
using GrapeCity.QuaveRen.Dashboard.Design.Properties;
using GrapeCity.QuaveRen.Dashboard.Design.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.PageReportModel;


namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Controls
{
	using Resources = GrapeCity.QuaveRen.Design.Resources.Dashboard.Resources;
	internal class DesignLineStyleEditor : VerticalPanel
	{
		private readonly IServiceProvider _serviceProvider;
		private readonly ReportItem _reportItem;
		private readonly PropertyDescriptor _lineStyleProperty;
		private ControlGroupHeadingLabel _lineStyleLabel;

		public DesignLineStyleEditor(IServiceProvider serviceProvider, ReportItem reportItem, PropertyDescriptor lineStyleProperty)
		{
			if (serviceProvider == null) throw new ArgumentNullException("serviceProvider");
			if (reportItem == null) throw new ArgumentNullException("reportItem");
			if (lineStyleProperty == null) throw new ArgumentNullException("lineStyleProperty");
			_serviceProvider = serviceProvider;
			_reportItem = reportItem;
			_lineStyleProperty = lineStyleProperty;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			using (new SuspendLayoutTransaction(this))
			{
				AutoSize = true;
				_lineStyleLabel = new ControlGroupHeadingLabel(_serviceProvider);
				_lineStyleLabel.Dock = DockStyle.Top;

				_lineStyleLabel.Text = Resources.LineStyleCaption;
				Controls.Add(_lineStyleLabel);

				Control lineStylesPanel = new LineStylesEditor(_serviceProvider, _reportItem, _lineStyleProperty);
				lineStylesPanel.Margin = Tools.Utils.UpdateMarginByIndent(Padding.Empty, _serviceProvider, 1);
				Controls.Add(lineStylesPanel);
			}
		}

		public string Label
		{
			get { return _lineStyleLabel.Text; }
			set { _lineStyleLabel.Text = value; }
		}

		/// <summary>
		/// Has no argument checks of its own; it is only built by the outer constructor after that
		/// constructor's checks pass.
		/// </summary>
		private class LineStylesEditor : HorizontalPanel
		{
			private readonly IServiceProvider _serviceProvider;
			private readonly ReportItem _reportItem;
			private readonly PropertyDescriptor _lineStyleProperty;

			public LineStylesEditor(IServiceProvider serviceProvider, ReportItem reportItem, PropertyDescriptor lineStyleProperty)
			{
				_serviceProvider = serviceProvider;
				_reportItem = reportItem;
				_lineStyleProperty = lineStyleProperty;
				InitializeComponent();
			}

			private void InitializeComponent()
			{
				using (new SuspendLayoutTransaction(this))
				{
					AutoSize = true;
					var lineStyle = _lineStyleProperty.GetValue(_reportItem);
					var reportItemProperties = _lineStyleProperty.Converter.GetProperties(lineStyle);
					var lineColorProperty = reportItemProperties[DesignLineStyle.LineColorPropertyName];
					var lineWidthProperty = reportItemProperties[DesignLineStyle.LineWidthPropertyName];

					var lineColorEditor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, Resources.LineStyleColorLabel,
						ComponentProperty.Create(lineColorProperty, _reportItem));
					lineColorEditor.Margin = Padding.Empty;
					Controls.Add(lineColorEditor);

					var lineWidthEditor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, Resources.LineStyleWidthLabel,
						ComponentProperty.Create(lineWidthProperty, _reportItem));
					lineWidthEditor.Margin = Padding.Empty;
					Controls.Add(lineWidthEditor);
				}
			}
		}
	}
}
