/*
 * Builds the chart smart-panel page that edits the border and fill style of the series selected in
 * an owning series list page. A heading label, a border editor and a fill editor are stacked top
 * to bottom. The border color is edited through a small IComponent wrapper that exposes the first
 * data point's border color and wraps each write in a ComponentUpdate on the chart's ChartData
 * property. The page listens to the owner list's SelectedChartSeriesChanged event. On each change
 * it rebinds both editors to the selected series' first data point style, or to a fresh empty
 * Style when nothing is selected.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{

	internal class ChartDataSeriesValuesStylePage : ChartPageBase
	{
		#region Fields

		/// <summary>
		/// The series list page whose selection drives this page; its SelectedChartSeriesChanged
		/// event is hooked in InitializeComponent.
		/// </summary>
		private readonly ChartSeriesListPage _ownerList;

		private StyleBorderEditor _borderEditor;
        private ChildPanelHeadingLabel _seriesStyleLabel;
		private StyleBackgroundFillEditor _fillEditor;
		/// <summary>
		/// Replaced by a new editor each time UpdateUI runs with a series selected, so it always
		/// targets that series' data points.
		/// </summary>
		private TypedValueEditor _borderColorEditor;

		#endregion

		public ChartDataSeriesValuesStylePage(ChartDesigner chartDesigner, ChartSeriesListPage ownerList) :
			base(chartDesigner, "Styles_Panel")
		{
			_ownerList = ownerList;
			InitializeComponent();
			// UpdateUI has to run after InitializeComponent because it calls RebindStyle on the
			// editors created there.
			UpdateUI();
		}

		/// <summary>
		/// The first editors are bound to fresh Styles and to a wrapper with no data points, so
		/// until UpdateUI rebinds them they show the values of a new, empty Style.
		/// </summary>
		private void InitializeComponent()
		{
			using (GrapeCity.QuaveRen.Design.Controls.SuspendLayoutTransaction.Create(this))
			{
				Controls.Clear();

				_seriesStyleLabel = new ChildPanelHeadingLabel(ServiceProvider)
				{
				    Dock = DockStyle.Top,
				    TabIndex = 0,
				    Text = ChartDataSmartPanel.SeriesStyle
				};

                _borderColorEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                    CommonSmartPanel.BorderColorLabel, new DataPointWrapper(Chart), nameof(DataPointWrapper.BorderLineColor));

                var borderDesigner = new StyleDesigner(new Style(), Chart) {Site = Chart.Site};
                _borderEditor = new StyleBorderEditor(ServiceProvider, borderDesigner, Chart, false, CommonSmartPanel.LineBorder, _borderColorEditor);

                var fillDesigner = new StyleDesigner(new Style(), Chart) {Site = Chart.Site};
                _fillEditor = new StyleBackgroundFillEditor(ServiceProvider, fillDesigner, Chart, false);

				Controls.Add(_seriesStyleLabel);
				Controls.Add(_borderEditor);
				Controls.Add(_fillEditor);

				ComponentsToDispose.Add(new GrapeCity.QuaveRen.Design.Controls.StackLayoutManager(this, ServiceProvider));

                _ownerList.SelectedChartSeriesChanged += OnSelectedChartSeriesChanged;
			}
		}

		/// <summary>
		/// Makes the first data point's border color available as a property that TypedValueEditor
		/// can edit; the site comes from the owner report item.
		/// </summary>
		sealed private class DataPointWrapper : IComponent
		{
			private readonly DesignDataPointCollection _realDataPoints;
			private readonly ReportItem _owner;
            /// <summary>
            /// Passed to ComponentUpdate so that a border color edit is reported as a change to the
            /// chart's ChartData property.
            /// </summary>
            PropertyDescriptor ChartDataPropertyDescriptor = TypeDescriptor.GetProperties(typeof(GrapeCity.QuaveRen.PageReportModel.Chart))[nameof(GrapeCity.QuaveRen.PageReportModel.Chart.ChartData)];

			public DataPointWrapper(ReportItem owner)
			{
				_owner = owner;
			}

			public DataPointWrapper(ReportItem owner, DesignDataPointCollection dataPoints)
			{
				_owner = owner;
				_realDataPoints = dataPoints;
			}

			[Editor(typeof(ColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[TypeConverter(typeof(NullableColorExpressionInfoConverter))]
			[Browsable(false)]
			public ExpressionInfo BorderLineColor
			{
				get { return Style.BorderColor.Default; }
				set
				{
					using (new ComponentUpdate(_owner, ChartDataPropertyDescriptor))
					{
						Style.BorderColor.Default = value;
					}
				}
			}

			public Style Style
			{
				get
				{
					// Only the first data point's style is read or written; a null or empty
					// collection yields a new Style on each call.
					if (_realDataPoints != null && _realDataPoints.Count > 0)
					{
						return _realDataPoints[0].Style;
					}

					return new Style();
				}
			}

			#region IComponent Members

			/// <summary>
			/// Occurs when the wrapper is disposed
			/// </summary>
			public event System.EventHandler Disposed;
			public void Dispose()
			{
				OnDisposed();
			}

			/// <summary>
			/// Raises Disposed event
			/// </summary>
			private void OnDisposed()
			{
				if (Disposed != null)
				{
					Disposed(this, System.EventArgs.Empty);
				}
			}
			#endregion

			public ISite Site
			{
				get { return _owner.Site; }
				// Assignments are ignored, so the site always follows the owner.
				set { }
			}
		}

		private void UpdateUI()
		{
			//select did not selected
			if (_ownerList.SelectedChartSeries == null)
			{
				var emptyStyle = new Style();
                _borderEditor.RebindStyle(new StyleDesigner(emptyStyle, Chart) {Site = Chart.Site});
				_fillEditor.RebindStyle(new StyleDesigner(new Style(), Chart) {Site = Chart.Site});
			}
			else
			{
				var dataPoints = _ownerList.SelectedChartSeries.DataPoints;
				// One designer instance is shared by the border and fill editors, so both edit the
				// same Style object.
				var styleDesigner = new StyleDesigner((dataPoints != null && dataPoints.Count > 0) ? dataPoints[0].Style : new Style(), Chart) {Site = Chart.Site};
                _borderColorEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                    CommonSmartPanel.BorderColorLabel, new DataPointWrapper(Chart, _ownerList.SelectedChartSeries.DataPoints), nameof(DataPointWrapper.BorderLineColor));

                _borderEditor.RebindStyle(styleDesigner, _borderColorEditor);
				_fillEditor.RebindStyle(styleDesigner);
			}

		}

		void OnSelectedChartSeriesChanged(object sender, System.EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// Name of the context that associated with smart panel for Help F1
		/// </summary>
		public override Guid UserContext
		{
			get { return SmartPanelHelpConstants.ChartDataValuesSPSeriesStyleContext; }
		}
	}
}
