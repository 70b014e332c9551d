/*
 * Builds the "Other" smart panel page for an axis, with editors for CrossAt, Margin, Interlaced
 * and Reverse bound to the selected axis. On any axis except the X axis it adds a reference line
 * group: a value editor, a legend label editor and a border style editor. The value and legend
 * editors bind to a ReferenceLineWrapper, a small IComponent that writes through to the axis's
 * ReferenceLine and reports each real change to the chart's IComponentChangeService. The reference
 * line controls are created, added and rebound by three helpers, and each helper returns at once
 * for the X axis. On that axis the reference line fields stay null. OnSelectedAxisChanged rebinds
 * the four plain editors and then the reference line group.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartAxisOtherPage : ChartAxisPageBase
	{
		private TypedValueEditor _typedValueCrossAt;
		private TypedValueEditor _typedValueSideMargins;
		private TypedValueEditor _typedValueInterlaced;
		private TypedValueEditor _typedValueReversed;
		private ChildPanelHeadingLabel _headingLabel;
		private ControlGroupHeadingLabel _referenceLineLabel;
		private StyleBorderEditor _referenceLineStyleEditor;
		private TypedValueEditor _referenceLineValue;
		private TypedValueEditor _referenceLineLegendLabel;
		private int _supressUIUpdates;

		public ChartAxisOtherPage(ChartDesigner chartDesigner) : this(chartDesigner, false)
		{
		}

		public ChartAxisOtherPage(ChartDesigner chartDesigner, bool isCategoryAxis)
			: base(chartDesigner, isCategoryAxis, "Other_Panel")
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			_typedValueCrossAt = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ChartAxesSmartPanel.ChartAxisOtherCrossAtLabel, SelectedAxis, "CrossAt");
			_typedValueSideMargins = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, ChartAxesSmartPanel.ChartAxisOtherSideMarginsLabel, SelectedAxis, "Margin");
			_typedValueInterlaced = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, ChartAxesSmartPanel.ChartAxisOtherInterlacedStripsLabel, SelectedAxis, "Interlaced");
			_typedValueReversed = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, ChartAxesSmartPanel.ChartAxisOtherReversedLabel, SelectedAxis, "Reverse");

			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			using (SuspendLayoutTransaction suspendLayoutTransaction1 = new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				_headingLabel.Text = ChartAxesSmartPanel.AxisOtherTitle;

				CreateReferenceLineControls();

				Controls.Add(_headingLabel);
				Controls.Add(_typedValueCrossAt);
				Controls.Add(_typedValueSideMargins);
				Controls.Add(_typedValueInterlaced);
				Controls.Add(_typedValueReversed);

				AddReferenceLineControls();
			}
		}

		public override Guid UserContext
		{
			get
			{
				return IsXAxis ? SmartPanelHelpConstants.ChartXAxisSPOtherContext :
					SmartPanelHelpConstants.ChartYAxisSPOtherContext;
			}
		}

		/// <summary>
		/// Unlike the other axis pages, this page has no UpdateUI step; rebinding is all that
		/// happens on an axis change.
		/// </summary>
		protected override void OnSelectedAxisChanged()
		{
			_typedValueCrossAt.ComponentProperty = ComponentProperty.Create(SelectedAxis, "CrossAt");
			_typedValueSideMargins.ComponentProperty = ComponentProperty.Create(SelectedAxis, "Margin");
			_typedValueInterlaced.ComponentProperty = ComponentProperty.Create(SelectedAxis, "Interlaced");
			_typedValueReversed.ComponentProperty = ComponentProperty.Create(SelectedAxis, "Reverse");
			UpdateReferenceLineControls();
		}

		/// <summary>
		/// Creates the reference line controls; the X axis has none.
		/// </summary>
		private void CreateReferenceLineControls()
		{
			if (IsXAxis)
			{
				return;
			}

			// One wrapper instance backs both the value editor and the legend label editor, so
			// both write to the same ReferenceLine.
			var val = new ReferenceLineWrapper(Chart, SelectedAxis.ReferenceLine);

			_referenceLineLabel = new ControlGroupHeadingLabel(ServiceProvider);
			_referenceLineLabel.Text = ChartAxesSmartPanel.ChartAxisOtherReferenceLineLabel;

			_referenceLineValue = new TypedValueEditor(
				ServiceProvider, LayoutStyle.LabelAbove,
				ChartAxesSmartPanel.ChartAxisOtherReferenceLineValueLabel,
				val, "Value");
			_referenceLineValue.Indentions = 1;

			// The border editor is given its own heading text; its style comes from a
			// StyleDesigner over the reference line style, sited on the chart.
			var style = new StyleDesigner(SelectedAxis.ReferenceLine.Style, Chart) { Site = Chart.Site };
			_referenceLineStyleEditor = new StyleBorderEditor(ServiceProvider, 
				style, Chart, true, ChartAxesSmartPanel.ChartAxisOtherLineBorderLabel);
			_referenceLineStyleEditor.Indentions = 1;

			_referenceLineLegendLabel = new TypedValueEditor(
				ServiceProvider, LayoutStyle.LabelAbove, 
				ChartAxesSmartPanel.ChartAxisOtherReferenceLineLegendLabel, 
				val, "LegendLabel");
			_referenceLineLegendLabel.Indentions = 1;
		}

		private void AddReferenceLineControls()
		{
			// Must match the IsXAxis check in CreateReferenceLineControls; the fields added here
			// are only assigned when that method did not return early.
			if (IsXAxis)
			{
				return;
			}

			Controls.Add(_referenceLineLabel);
			Controls.Add(_referenceLineValue);
			Controls.Add(_referenceLineStyleEditor);
			Controls.Add(_referenceLineLegendLabel);
		}

		private void UpdateReferenceLineControls()
		{
			if (IsXAxis)
			{
				return;
			}

			// A new wrapper is built over the newly selected axis's ReferenceLine, since each
			// wrapper is fixed to one line at construction.
			var val = new ReferenceLineWrapper(Chart, SelectedAxis.ReferenceLine);
			_referenceLineValue.ComponentProperty = ComponentProperty.Create(val, "Value");
			_referenceLineLegendLabel.ComponentProperty = ComponentProperty.Create(val, "LegendLabel");
			
			var style = new StyleDesigner(SelectedAxis.ReferenceLine.Style, Chart) { Site = Chart.Site };
			_referenceLineStyleEditor.RebindStyle(style);
		}

		private sealed class ReferenceLineWrapper : IComponent
		{
			/// <summary>
			/// The wrapped line and the report item that owns it; change notifications are raised
			/// against the owner, not the line.
			/// </summary>
			private readonly ReferenceLine _realReferenceLine;
			private readonly ReportItem _owner;

			public ReferenceLineWrapper(ReportItem owner, ReferenceLine referenceLine)
			{
				_owner = owner;
				_realReferenceLine = referenceLine;
			}

			[TypeConverter(typeof(StringExpressionInfoConverter))]
			[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
			public ExpressionInfo Value
			{
				get { return _realReferenceLine.Value; }
				set
				{
					// Writes and notifies only when the new value differs by !=, so setting the
					// same value does not report a change to the chart.
					if (_realReferenceLine.Value != value)
					{
						_realReferenceLine.Value = value;
						RaiseComponentChanged();
					}
				}
			}

			public String LegendLabel
			{
				get { return _realReferenceLine.LegendLabel; }
				set
				{
					if (_realReferenceLine.LegendLabel != value)
					{
						_realReferenceLine.LegendLabel = value;
						RaiseComponentChanged();
					}
				}
			}

			private void RaiseComponentChanged()
			{
				// If the owner is null or has no Site, the value is still written, but no change
				// is reported.
				if (_owner != null && _owner.Site != null)
				{
					IComponentChangeService component = _owner.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
					if (component == null)
						return;
					// Passing null for the member and both values reports a general change to the
					// owner rather than a change to a named property.
					component.OnComponentChanged(_owner, null, null, null);
				}
			}

			public System.ComponentModel.ISite Site
			{
				// Returns the owner's Site so editors bound to the wrapper get the same designer
				// services as the chart; the site cannot be assigned.
				get => _owner.Site;
				set => throw new NotSupportedException();
			}

			public event EventHandler Disposed;

			/// <summary>
			/// Only raises Disposed; the wrapper holds nothing of its own to release.
			/// </summary>
			public void Dispose()
			{
				OnDisposed();
			}

			private void OnDisposed()
			{
				if (Disposed != null)
				{
					Disposed(this, EventArgs.Empty);
				}
			}
		}
	}
}
