/*
 * Edits the point labels of the series selected in the owning list page. A nested PointLabelEditor
 * handles visibility, value, format code, position and rotation, and a StyleFontEditor handles the
 * label font. On SelectedChartSeriesChanged, both bind to the first data point's DataLabel. If the
 * series has no usable label, they bind to new, unattached label and Style objects instead, and
 * the dependent editors are disabled. Edits raise a component-change notification for the chart
 * through IComponentChangeService. The nested editor lays out its own controls: the visibility
 * editor and the value editor each span the full width. The format code takes the left half of the
 * next row, and position and angle split the right half.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	using StyleFontEditor = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.StyleFontEditor;
	internal class ChartDataSeriesValuesPointLabelsPage : ChartPageBase
	{
		#region FIELDS

		ChildPanelHeadingLabel _titleLabel;

		PointLabelEditor _pointLabelEditor;
		StyleFontEditor _fontEditor;

		readonly ChartSeriesListPage _ownerList;

		#endregion
		#region CONSTRUCTION

		public ChartDataSeriesValuesPointLabelsPage(ChartDesigner chartDesigner, ChartSeriesListPage ownerList)
			: base(chartDesigner, "Labels_Panel")
		{
			_ownerList = ownerList;
			InitializeComponent();
			UpdateUI();
		}

		void InitializeComponent()
		{
			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				_pointLabelEditor = new PointLabelEditor(ServiceProvider, _ownerList.SelectedChartSeries, Chart);
				_fontEditor = new StyleFontEditor(ServiceProvider, new StyleDesigner(new Style(), Chart) { Site = Chart.Site }, Chart);

				_titleLabel = new ChildPanelHeadingLabel(ServiceProvider);
				_titleLabel.TabIndex = 0;
				_titleLabel.Text = Resources.ChartDataSmartPanel.PointLabels;

				Controls.Add(_titleLabel);
				Controls.Add(_pointLabelEditor);
				Controls.Add(_fontEditor);

				_ownerList.SelectedChartSeriesChanged += OnSelectedChartSeriesChanged;
			}
		}

		bool IsSelectedSeriesValid
		{
			// Each test is needed before DataPoints[0].DataLabel.Style can be read without a null
			// or index failure. PointLabelEditor.IsChartSeriesValid repeats these checks.
			get { return _ownerList.SelectedChartSeries != null && _ownerList.SelectedChartSeries.DataPoints != null && _ownerList.SelectedChartSeries.DataPoints.Count > 0 && _ownerList.SelectedChartSeries.DataPoints[0] != null && _ownerList.SelectedChartSeries.DataPoints[0].DataLabel != null; }
		}

		void OnSelectedChartSeriesChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		void UpdateUI()
		{
			_pointLabelEditor.ChartSeries = _ownerList.SelectedChartSeries;

			if (IsSelectedSeriesValid)
			{
				DesignDataPointCollection dataPoints = _ownerList.SelectedChartSeries.DataPoints;
				// The guard already ensures there is at least one point, so this branch always
				// uses the first point's label style.
				StyleDesigner style = new StyleDesigner(dataPoints != null && dataPoints.Count > 0 ? dataPoints[0].DataLabel.Style : new Style(), Chart) { Site = Chart.Site };
				_fontEditor.RebindStyle(style);
			}
			else
			{
				// A new Style keeps the font editor from staying bound to the previously selected
				// series' label.
				StyleDesigner style = new StyleDesigner(new Style(), Chart) { Site = Chart.Site };
				_fontEditor.RebindStyle(style);
			}
		}

		public override Guid UserContext
		{
			get { return SmartPanelHelpConstants.ChartDataValuesSPPointLabelsContext; }
		}

		#region PointLabelEditor Class

		/// <summary>
		/// Binds five editors to one DataLabel and enables four of them only when the label is
		/// visible and the series is valid.
		/// </summary>
		private class PointLabelEditor : DesignerActionContainer
		{
			private readonly ReportItem _owner;

			TypedValueEditor _showPointLabels;
			TypedValueEditor _dataLabel;
			TypedValueEditor _formatCode;
			TypedValueEditor _position;
			TypedValueEditor _angle;

			/// <summary>
			/// This is set only at the end of InitializeComponent. Until then the change callbacks
			/// do nothing and DoLayout returns the empty cached size.
			/// </summary>
			bool _isInitialized;
			DesignChartSeries _chartSeries;
			/// <summary>
			/// This guards against re-entry: a nested call to UpdateUI returns at once instead of
			/// rebinding again.
			/// </summary>
			int _supressUpdateUI;

			#region CONSTRUCTION

			public PointLabelEditor(IServiceProvider serviceProvider, DesignChartSeries chartSeries, ReportItem owner)
				: base(serviceProvider, false)
			{
				if (owner == null)
					throw new ArgumentNullException("owner");

				_chartSeries = chartSeries;
				_owner = owner;

				InitializeComponent();
				SetEnabled();
			}

			void InitializeComponent()
			{
				using (new SuspendLayoutTransaction(this))
				{
					Controls.Clear();

					_showPointLabels = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, Resources.ChartDataSmartPanel.ShowPointLabels, new DataLabel(), "Visible");
					_showPointLabels.ValueChanged += OnUIControlChangedHandler;

					_dataLabel = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.ChartDataSmartPanel.DataLabel, new DataLabel(), "Value");
					_dataLabel.ValueChanged += OnExpressionEditorChangedCallback;

					StyleDesigner style = new StyleDesigner(new Style(), _owner) { Site = _owner.Site };
					_formatCode = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.ChartDataSmartPanel.FormatCode, style, style.FormatProperty.Name);

					_formatCode.ValueChanged += OnExpressionEditorChangedCallback;

					_position = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.ChartDataSmartPanel.Position, new DataLabel(), "Position");
					_position.ValueChanged += OnExpressionEditorChangedCallback;

					_angle = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.ChartDataSmartPanel.Angle, new DataLabel(), "Rotation");
					_angle.ValueChanged += OnExpressionEditorChangedCallback;

					Controls.Add(_showPointLabels);
					Controls.Add(_dataLabel);
					Controls.Add(_formatCode);
					Controls.Add(_position);
					Controls.Add(_angle);

					_isInitialized = true;
					UpdateUI();
				}
			}

			public DesignChartSeries ChartSeries
			{
				get { return _chartSeries; }
				set
				{
					// This is a reference comparison, so assigning the same series again skips the
					// rebind.
					if (_chartSeries == value)
						return;
					_chartSeries = value;
					UpdateUI();
				}
			}

			void UpdateUI()
			{
				if (_supressUpdateUI > 0)
					return;

				_supressUpdateUI++;
				try
				{
					if (IsChartSeriesValid)
					{
						// As on the markers page, only the first data point's label is edited.
						DesignDataPoint dataPoint = ChartSeries.DataPoints[0];

						_showPointLabels.ComponentProperty = ComponentProperty.Create(dataPoint.DataLabel, "Visible");
						_dataLabel.ComponentProperty = ComponentProperty.Create(dataPoint.DataLabel, "Value");

						StyleDesigner style = new StyleDesigner(dataPoint.DataLabel.Style, _owner) { Site = _owner.Site };
						_formatCode.ComponentProperty = ComponentProperty.Create(style, style.FormatProperty.Name);
						_position.ComponentProperty = ComponentProperty.Create(dataPoint.DataLabel, "Position");
						_angle.ComponentProperty = ComponentProperty.Create(dataPoint.DataLabel, "Rotation");
					}
					else
					{
						// A new DataPoint supplies a label to bind, so the editors show defaults
						// that are not tied to any series. SetEnabled then disables all but the
						// visibility toggle.
						DataPoint dataPoint = new DataPoint();

						_showPointLabels.ComponentProperty = ComponentProperty.Create(dataPoint.DataLabel, "Visible");
						_dataLabel.ComponentProperty = ComponentProperty.Create(dataPoint.DataLabel, "Value");

						StyleDesigner style = new StyleDesigner(dataPoint.DataLabel.Style, _owner) { Site = _owner.Site };
						_formatCode.ComponentProperty = ComponentProperty.Create(style, style.FormatProperty.Name);

						_position.ComponentProperty = ComponentProperty.Create(dataPoint.DataLabel, "Position");
						_angle.ComponentProperty = ComponentProperty.Create(dataPoint.DataLabel, "Rotation");
					}
					SetEnabled();
				}

				finally
				{
					_supressUpdateUI--;
				}
			}

			void SetEnabled()
			{
				// The visibility value is unboxed as bool. The other editors are enabled only when
				// that value is true and the series is valid.
				bool enabled = (bool)_showPointLabels.Value;
				_dataLabel.Enabled = IsChartSeriesValid & enabled;
				_formatCode.Enabled = IsChartSeriesValid & enabled;
				_position.Enabled = IsChartSeriesValid & enabled;
				_angle.Enabled = IsChartSeriesValid & enabled;
			}

			void OnExpressionEditorChangedCallback(object sender, EventArgs e)
			{
				if (!_isInitialized)
					return;
				RaiseComponentChanged();
			}

			/// <summary>
			/// Reports a general change on the owning report item, with no member or old and new
			/// values. It does nothing if the item has no site or the site provides no
			/// IComponentChangeService.
			/// </summary>
			void RaiseComponentChanged()
			{
				if (_owner != null && _owner.Site != null)
				{
					IComponentChangeService cs = (_owner.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService);

					if (cs == null)
						return;

					cs.OnComponentChanged(_owner, null, null, null);
				}
			}

			void OnUIControlChangedHandler(object sender, EventArgs e)
			{
				// Visibility toggles re-enable dependent editors and, for a real series, raise a
				// change notification like the other editors.
				SetEnabled();
				// A toggle on a placeholder label updates enablement only and raises no change
				// notification.
				if (_isInitialized && IsChartSeriesValid)
					RaiseComponentChanged();
			}

			bool IsChartSeriesValid
			{
				get { return ChartSeries != null && ChartSeries.DataPoints != null && ChartSeries.DataPoints.Count > 0 && ChartSeries.DataPoints[0] != null && ChartSeries.DataPoints[0].DataLabel != null; }
			}
			#endregion;

			#region LAYOUT MANAGEMENT

			/// <summary>
			/// Size.Empty marks the cache as stale. OnLayout clears it, and the next DoLayout
			/// recomputes the positions.
			/// </summary>
			Size _cachedLayoutSize = Size.Empty;

			protected override void OnLayout(LayoutEventArgs levent)
			{
				base.OnLayout(levent);

				_cachedLayoutSize = Size.Empty;
				DoLayout();
			}

			Size DoLayout()
			{
				if (!_isInitialized)
					return _cachedLayoutSize;

				if (_cachedLayoutSize.IsEmpty)
				{
					using (new SuspendLayoutTransaction(this, true))
					{
						int w = ClientSize.Width;
						int y = 0;
						int ind = 0;
						int gap = 0;

						ind = LayoutUtils.GetIndention(ControlRendering, _showPointLabels);
						_showPointLabels.SetBounds(ind, y, w, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

						gap = LayoutUtils.GetGap(ControlRendering, _showPointLabels, _dataLabel);
						y = _showPointLabels.Bottom + gap;

						ind = LayoutUtils.GetIndention(ControlRendering, _dataLabel);
						_dataLabel.SetBounds(ind, y, w, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

						gap = LayoutUtils.GetGap(ControlRendering, _dataLabel, _formatCode);
						y = _dataLabel.Bottom + gap;

						ind = LayoutUtils.GetIndention(ControlRendering, _formatCode);
						int gutter = LayoutUtils.GetGutter(ControlRendering, _position, _angle);
						// Example: with width 300, indent 10 and gutter 8, halfWidth is 290/2 - 4
						// = 141. quarterWidth is (141 - 12)/2 = 64. The format code spans 10..151,
						// position 159..223 and angle 231..295.
						int halfWidth = (ClientSize.Width - ind) / 2 - gutter / 2;

						_formatCode.SetBounds(ind, y, halfWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
						int quarterWidth = (halfWidth - (int)((3 * gutter) / 2)) / 2;
						_position.SetBounds(_formatCode.Right + gutter, y, quarterWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
						_angle.SetBounds(_position.Right + gutter, y, quarterWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

						// Format, position and angle share one row, so the height is whichever of
						// format or angle ends lower.
						y = Math.Max(_formatCode.Bottom, _angle.Bottom);

						_cachedLayoutSize = new Size(w, y);
					}
				}

				return _cachedLayoutSize;
			}

			public override Size GetDesiredSize(Size availableSize)
			{
				using (new SuspendLayoutTransaction(this))
					Width = availableSize.Width - LayoutUtils.GetIndention(ControlRendering, this);

				return DoLayout();
			}
			#endregion
		}
		#endregion
		#endregion
	}
}
