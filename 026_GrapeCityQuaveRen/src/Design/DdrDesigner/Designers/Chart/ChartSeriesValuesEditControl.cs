/*
 * Edits the data values of one chart series in a designer action panel. Setting CurrentSeries or
 * showing/hiding the panel rebuilds the child editors through ReInitializeUIControls, then
 * FillControls selects the series' chart type and value axis in the two combo boxes. The number
 * and labels of value editors depend on the chart's type and subtype. Each value editor reads and
 * writes one entry of DataValues on the series' first data point, creating the point and entries
 * on first write. RefreshUIControls repeats the rebuild only when the chart's type or subtype
 * differs from the last rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System.Linq;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	internal class ChartSeriesValuesEditControl : DesignerActionContainer
	{
		private readonly ChartDesigner chartDesigner;
		private ChildPanelHeadingLabel lblValues;
		private DesignChartSeries _currentSeries;
		/// <summary>
		/// Chart type and subtype recorded at the end of the last rebuild with a series;
		/// RefreshUIControls compares against them.
		/// </summary>
		private ChartType _prevChartType;
		private ChartSubtype _prevChartSubtype;
		private TypedValueEditor _editorTooltip;

		private LabelEx _labelType;
		private ComboBoxEx _comboboxType;
		private LabelEx _labelValueAxisName;
		private ComboBoxEx _comboboxValueAxisName;
		/// <summary>
		/// Data source of the type combo; FillControls searches it for the record matching the
		/// series.
		/// </summary>
		private ChartTypeRecord[] _typeRecords;
		/// <summary>
		/// Setting this does not rebuild, so it must be set before CurrentSeries (or before a
		/// refresh) for its Label editor to appear.
		/// </summary>
		private DesignStaticMember _currentDesignStaticMember;

		public ChartSeriesValuesEditControl(ChartDesigner chartDesigner) :
			base(chartDesigner.ReportItem.Site)
		{
			if (chartDesigner == null) throw new ArgumentNullException("chartDesigner");
			this.chartDesigner = chartDesigner;
			InitializeComponent();
			// _currentSeries is still null here, so FillControls returns at once until a series is
			// assigned.
			FillControls(CurrentSeries);
			VisibleChanged += OnVisibleChanged;
		}

		private void OnVisibleChanged(object sender, EventArgs eventArgs)
		{
			// Runs on every visibility change, so the editors are recreated each time the panel is
			// shown or hidden.
			ReInitializeUIControls();
			FillControls(CurrentSeries);
		}

		private void InitializeComponent()
		{
			_labelType = new LabelEx(ServiceProvider, null) { Text = ChartDataSmartPanel.ChartTypeLabel, TextAlign = ContentAlignment.BottomLeft };
			_comboboxType = new ComboBoxEx(ServiceProvider, null) { DataSource = _typeRecords = GetTypeRecords(), DisplayMember = "Name", DropDownStyle = ComboBoxStyle.DropDownList };
			_comboboxType.SelectedIndexChanged += ComboboxTypeOnSelectedIndexChanged;

			_labelValueAxisName = new LabelEx(ServiceProvider, null) { Text = ChartDataSmartPanel.YAxisLabel, TextAlign = ContentAlignment.BottomLeft };
			_comboboxValueAxisName = new ComboBoxEx(ServiceProvider, null) { DropDownStyle = ComboBoxStyle.DropDownList };
			_comboboxValueAxisName.SelectedIndexChanged += ComboboxValueAxisNameOnSelectedIndexChanged;

			lblValues = new ChildPanelHeadingLabel(ServiceProvider);

			SuspendLayout();

			lblValues.Dock = DockStyle.Top;
			lblValues.TabIndex = 0;
			lblValues.Text = ChartDataSmartPanel.Values;

			Controls.Add(lblValues);

			Size = new Size(384, 120);
			ResumeLayout(false);
		}

		private void ComboboxTypeOnSelectedIndexChanged(object sender, EventArgs eventArgs)
		{
			// SelectedItem is null when FillControls cleared the selection for an unsupported
			// type, and then the series is left unchanged.
			var recordItem = _comboboxType.SelectedItem as ChartTypeRecord;
			if (recordItem != null)
			{
				// Type and subtype are written together from the record, so the series never gets
				// a pair absent from the combo.
				CurrentSeries.ChartType = recordItem.Type;
				CurrentSeries.ChartSubtype = recordItem.Subtype;
			}
		}
		private void ComboboxValueAxisNameOnSelectedIndexChanged(object sender, EventArgs eventArgs)
		{
			// SelectedIndex stays -1 when FillControls found no axis with the series' name; the
			// series' axis name is then not overwritten.
			if (_comboboxValueAxisName.SelectedIndex > -1)
				CurrentSeries.ValueAxisName = (string)_comboboxValueAxisName.Items[_comboboxValueAxisName.SelectedIndex];
		}

		private void FillControls(DesignChartSeries designChartSeries)
		{
			if (designChartSeries == null)
				return;

			// The axis list is rebuilt from the report item each time, so axes added or renamed
			// elsewhere appear on the next fill.
			_comboboxValueAxisName.Items.Clear();
			_comboboxValueAxisName.SelectedItem = null;
			_comboboxValueAxisName.Text = null;
			var seriesValueAxisIndex = -1;
			foreach (var valueAxe in chartDesigner.ReportItem.ChartValueAxes)
			{
				_comboboxValueAxisName.Items.Add(valueAxe.Axis.Name);
				if (valueAxe.Axis.Name == designChartSeries.ValueAxisName)
				{
					// With duplicate names the last match wins; e.g. axes "Primary", "Secondary"
					// and series axis "Secondary" give index 1.
					seriesValueAxisIndex = _comboboxValueAxisName.Items.Count - 1;
				}
			}
			_comboboxValueAxisName.SelectedIndex = seriesValueAxisIndex;

			// A series whose type/subtype is not among the records (for example a Pie series) gets
			// null, which clears the selection and disables both combos.
			var selectedRecord = _typeRecords.FirstOrDefault(
				r => designChartSeries.ChartType == r.Type && designChartSeries.ChartSubtype == r.Subtype);
			_comboboxType.SelectedItem = selectedRecord;
			_comboboxType.Enabled = selectedRecord != null;
			_comboboxValueAxisName.Enabled = selectedRecord != null;
		}

		private class ChartTypeRecord
		{
			public string Name { get; set; }
			public ChartType Type { get; set; }
			public ChartSubtype Subtype { get; set; }

			public override string ToString()
			{
				return Name;
			}
		}

		/// <summary>
		/// Only these three types are offered in the type combo, although GetSupportedSubtypes
		/// covers many more.
		/// </summary>
		private static IEnumerable<ChartType> GetSupportedTypes()
		{
			return new ChartType[]
			{
				ChartType.Column
				, ChartType.Area
				, ChartType.Line
			};
		}

		/// <summary>
		/// Maps a chart type to the subtypes shown for it; any type not listed falls back to Plain
		/// alone.
		/// </summary>
		private static IEnumerable<ChartSubtype> GetSupportedSubtypes(ChartType chartType)
		{
			switch (chartType)
			{
				case ChartType.Area:
					return new[] { ChartSubtype.Plain, ChartSubtype.Stacked,
						ChartSubtype.PercentStacked };
				case ChartType.Bar:
					return new[] { ChartSubtype.Plain, ChartSubtype.Stacked,
						ChartSubtype.PercentStacked };
				case ChartType.Bubble:
					return new[] {ChartSubtype.Plain};
				case ChartType.Column:
					return new[] { ChartSubtype.Plain, ChartSubtype.Stacked,
						ChartSubtype.PercentStacked };
				case ChartType.Doughnut:
					return new[] { ChartSubtype.Plain, ChartSubtype.Exploded };
				case ChartType.Funnel:
					return new[] { ChartSubtype.Plain };
				case ChartType.Gantt:
					return new[] { ChartSubtype.Plain };
				case ChartType.Kagi:
					return new[] { ChartSubtype.Plain };
				case ChartType.Line:
					return new[] { ChartSubtype.Plain, ChartSubtype.Smooth };
				case ChartType.Pie:
					return new[] { ChartSubtype.Plain, ChartSubtype.Exploded };
				case ChartType.PointAndFigure:
					return new[] { ChartSubtype.Plain };
				case ChartType.Pyramid:
					return new[] { ChartSubtype.Plain };
				case ChartType.Renko:
					return new[] { ChartSubtype.Plain };
				case ChartType.Scatter:
					return new[] { ChartSubtype.Plain, ChartSubtype.Line,
						ChartSubtype.SmoothLine };
				case ChartType.Stock:
					return new[] { ChartSubtype.HighLowClose, ChartSubtype.OpenHighLowClose,
						ChartSubtype.Candlestick };
				case ChartType.ThreeLineBreak:
					return new[] { ChartSubtype.Plain };
				case ChartType.DotPlot:
					return new[] { ChartSubtype.Plain };
				default:
					return new[] { ChartSubtype.Plain };
			}
		}

		private static ChartTypeRecord[] GetTypeRecords()
		{
			return GetSupportedTypes().SelectMany(
				supportedType => GetSupportedSubtypes(supportedType), (supportedType, supportedSubtype) =>
				new ChartTypeRecord
				{
					Type = supportedType,
					Subtype = supportedSubtype,
					Name = AdvancedChartGalleryButtonCaptionHelper.GetItemCaption(supportedType) + " " +
						AdvancedChartGalleryButtonCaptionHelper.GetCaption(supportedType, supportedSubtype)
				}).ToArray();
		}

		public DesignChartSeries CurrentSeries
		{
			get
			{
				return _currentSeries;
			}
			set
			{
				// Reassigning the same series does nothing, so no rebuild happens unless the
				// reference changes.
				if (_currentSeries == value)
					return;

				_currentSeries = value;
				OnCurrentSeriesChanged();
			}
		}

		public DesignStaticMember CurrentDesignStaticMember
		{
			get
			{
				return _currentDesignStaticMember;
			}
			set
			{
				if (_currentDesignStaticMember == value)
					return;

				_currentDesignStaticMember = value;
			}
		}

		private void OnCurrentSeriesChanged()
		{
			ReInitializeUIControls();
			FillControls(CurrentSeries);
		}

		public void RefreshUIControls()
		{
			var chartType = ChartType;
			var chartSubtype = ChartSubtype;
			// Avoids recreating all editors on every refresh; only a change of type or subtype
			// alters the value configuration.
			if (chartType != _prevChartType || chartSubtype != _prevChartSubtype)
				ReInitializeUIControls();
		}

		private void OnDataValueControlChangedHandler(object sender, EventArgs e)
		{
			var editor = sender as TypedValueEditor;
			if (editor == null)
				return;

			// Tag holds the editor's position in the value configuration, which is also its index
			// in the first data point's DataValues.
			var indexTag = editor.Tag as int?;
			if (indexTag == null)
				return;

			SetDataValueExpression(indexTag.Value, editor.ValueAsExpression);
		}

		private void ReInitializeUIControls()
		{
			// get the site passed around during the construction of each new TypedValueEditor
			// control, so that they participate in data binding against the Report Item
			IServiceProvider site = chartDesigner.ReportItem.Site;

			using (new SuspendLayoutTransaction(this, true))
			{
				// remove all TypedValueEditors from the collection of action designer child controls
				// The old controls are removed and discarded and new ones will be created immediately.
				// Therefore there is no need to suppress change notifications (i.e. no need for a 
				// component changing transaction)
				Controls.Remove(_editorTooltip);
				// The persistent label and combos are taken out here and re-added at the end, so
				// they always follow the newly created editors.
				Controls.Remove(_labelType);
				Controls.Remove(_comboboxType);
				Controls.Remove(_labelValueAxisName);
				Controls.Remove(_comboboxValueAxisName);
				// Editors are gathered into a separate list first because disposing a control
				// removes it from Controls, which would change the collection during the foreach.
				var editorsToRemove = new List<TypedValueEditor>(Controls.Count);
				foreach (var control in Controls)
				{
					var editor = control as TypedValueEditor;
					if (editor != null)
						editorsToRemove.Add(editor);
				}
				while (editorsToRemove.Count > 0)
				{
					var editor = editorsToRemove[0];
					editorsToRemove.RemoveAt(0);
					editor.Dispose();
				}

				// If there is no current series, we don't need new TypedValueEditors...
				if (CurrentSeries == null)
					return;

				// The static member's Label editor, when present, is added first so it sits above
				// the value editors.
				var designStaticMember = CurrentDesignStaticMember;

				if (designStaticMember != null)
				{
					var staticSeriesLabelEditor = new TypedValueEditor(site,
						LayoutStyle.LabelAbove, CommonSmartPanel.ValuesSeriesLabelLabel, designStaticMember, "Label");
					staticSeriesLabelEditor.ValueChanged += staticSeriesLabelEditor_ValueChanged;
					Controls.Add(staticSeriesLabelEditor);
				}

				// Reading the configuration calls GetDataValueExpression, which only reads and
				// never creates data points or values.
				var configuration = GetValueConfiguration();
				for (int i = 0; i < configuration.Count; i++)
				{
					var info = configuration[i];
					var editor = new TypedValueEditor(site, LayoutStyle.LabelAbove, info.Label, info, "Value")
					{
						Tag = i
					};

					editor.ValueChanged += OnDataValueControlChangedHandler;

					Controls.Add(editor);
				}

				// The tooltip editor binds straight to the series' ToolTip property, so it needs
				// no change handler here.
				_editorTooltip = new TypedValueEditor(
					ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.ToolTip, _currentSeries, "ToolTip");
				_prevChartType = ChartType;
				_prevChartSubtype = ChartSubtype;

				Controls.Add(_editorTooltip);

				// The combos are re-added after the editors; their contents and selection are set
				// by the FillControls call that follows every rebuild.
				Controls.Add(_labelType);
				Controls.Add(_comboboxType);
				Controls.Add(_labelValueAxisName);
				Controls.Add(_comboboxValueAxisName);
			}
		}

		private void staticSeriesLabelEditor_ValueChanged(object sender, EventArgs e)
		{
			var editor = (TypedValueEditor)sender;
			CurrentDesignStaticMember.SetValue("Label", editor.Value, true);
		}

		private void SetDataValueExpression(int dataValueIndex, ExpressionInfo newValue)
		{
			// Passing true creates the first data point and any missing DataValues entries, so
			// editing value 2 on an empty series builds entries 0 through 2.
			var dataValue = GetDataValue(dataValueIndex, true);
			if (dataValue == null)
				return;

			dataValue.SetValue("Value", newValue, true);
		}

		private ExpressionInfo GetDataValueExpression(int dataValueIndex)
		{
			var dataValue = GetDataValue(dataValueIndex, false);
			// When there is no data point or value, an empty Integer expression is shown and a
			// warning traced; nothing is added to the series.
			if (dataValue != null && dataValue.GetValue("Value") is ExpressionInfo)
				return (ExpressionInfo)dataValue.GetValue("Value");

			Trace.TraceWarning("No DataValue at index {0}", dataValueIndex);
			return ExpressionInfo.Parse("", ExpressionResultType.Integer);
		}

		/// <summary>
		/// Reads DataValues[dataValueIndex] of the series' first data point. When it is missing and
		/// createIfNotExists is set, empty values are appended until the index asked for exists.
		/// </summary>
		private DesignDataValue GetDataValue(int dataValueIndex, bool createIfNotExists)
		{
			DesignDataValue dataValue = null;

			// Get DataValue[dataValueIndex] from the first DesignDataPoint, if present
			var dataPoint = GetDataPoint(createIfNotExists);
			if (dataPoint != null)
			{
				if (dataPoint.DataValues.Count > dataValueIndex)
					dataValue = dataPoint.DataValues[dataValueIndex];

				// The loop appends empty Variant values until Add returns an index at least
				// dataValueIndex; e.g. with one existing value and index 3 it appends at 1, 2 and
				// 3 and returns the one at 3.
				if (dataValue == null & createIfNotExists)
				{
					int index;
					do
					{
						var realDataValue = new DataValue();
						realDataValue.Value = ExpressionInfo.Parse("", ExpressionResultType.Variant);
						index = dataPoint.DataValues.Add(realDataValue);
					} while (index < dataValueIndex);
					dataValue = dataPoint.DataValues[index];
				}
			}

			return dataValue;
		}

		private DesignDataPoint GetDataPoint(bool createIfNotExists)
		{
			DesignDataPoint dataPoint = null;

			// Get DataPoint[0] from current DesignChartSeries, if present
			if (CurrentSeries != null)
			{
				// Returns null when DataPoints is not a DesignDataPointCollection, so the callers
				// then skip both reading and writing.
				var dataPoints = CurrentSeries.GetValue("DataPoints") as DesignDataPointCollection;
				if (dataPoints == null)
				{
					return null;
				}
				if (dataPoints.Count > 0)
					dataPoint = dataPoints[0];

				// create one if required
				if (dataPoint == null & createIfNotExists)
				{
					// The collection was empty before this Add, so the new point is at index 0.
					dataPoints.Add(new DataPoint());
					dataPoint = dataPoints[0];
				}
			}

			return dataPoint;
		}

		private SeriesValueInfoCollection GetValueConfiguration()
		{
			var configuration = new List<SeriesValueInfo>();
			// The type and subtype are read from the chart's shadow properties, not from the
			// series, so every series gets the chart's value layout.
			switch (ChartType)
			{
				// Scatter and Gantt both use two values: X at index 0 and Y at index 1.
				case ChartType.Scatter:
					configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.X, GetDataValueExpression(0)));
					configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.Y, GetDataValueExpression(1)));
					break;
				case ChartType.Gantt:
					configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.X, GetDataValueExpression(0)));
					configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.Y, GetDataValueExpression(1)));
					break;
				case ChartType.Bubble:
					configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.X, GetDataValueExpression(0)));
					configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.Y, GetDataValueExpression(1)));
					configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.Size, GetDataValueExpression(2)));
					break;
				case ChartType.Stock:
					// HighLowClose orders High, Low, Close, while the other two stock subtypes
					// order Low, High, Open, Close; any other stock subtype yields no value
					// editors.
					if (ChartSubtype == ChartSubtype.HighLowClose)
					{
						configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.High, GetDataValueExpression(0)));
						configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.Low, GetDataValueExpression(1)));
						configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.Close, GetDataValueExpression(2)));
					}
					else if (ChartSubtype == ChartSubtype.OpenHighLowClose)
					{
						configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.Low, GetDataValueExpression(0)));
						configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.High, GetDataValueExpression(1)));
						configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.Open, GetDataValueExpression(2)));
						configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.Close, GetDataValueExpression(3)));
					}
					else if (ChartSubtype == ChartSubtype.Candlestick)
					{
						configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.Low, GetDataValueExpression(0)));
						configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.High, GetDataValueExpression(1)));
						configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.Open, GetDataValueExpression(2)));
						configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.Close, GetDataValueExpression(3)));
					}
					break;
				default:
					// Every other chart type edits a single value at index 0.
					configuration.Add(new SeriesValueInfo(ChartDataSmartPanel.Value, GetDataValueExpression(0)));
					break;
			}

			return new SeriesValueInfoCollection(configuration.ToArray());
		}

		private ChartType ChartType
		{
			get
			{
				// The unboxing cast needs the shadow property to hold a ChartType value.
				return (ChartType)chartDesigner.ShadowProperties["Type"].GetValue(chartDesigner.ReportItem);
			}
		}

		private ChartSubtype ChartSubtype
		{
			get
			{
				return (ChartSubtype)chartDesigner.ShadowProperties["Subtype"].GetValue(chartDesigner.ReportItem);
			}
		}
	}

	/// <summary>
	/// Label/expression pair each value editor binds to through its "Value" property; the
	/// attributes give it the expression editor and string converter in the editing UI. Edits to
	/// Value reach the report only through OnDataValueControlChangedHandler.
	/// </summary>
	internal class SeriesValueInfo
	{
		private readonly string _label;
		private ExpressionInfo _value;
		public SeriesValueInfo(string label, ExpressionInfo value)
		{
			_label = label;
			_value = value;
		}
		public string Label { get { return _label; } }

		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(StringExpressionInfoConverter))]
		public ExpressionInfo Value { get { return _value; } set { _value = value; } }
	}

	/// <summary>
	/// Read-only, typed indexer over the configuration array; the order matches the DataValues
	/// indices used for the editor tags.
	/// </summary>
	internal sealed class SeriesValueInfoCollection : ReadOnlyCollectionBase
	{
		public SeriesValueInfoCollection(SeriesValueInfo[] seriesValues)
		{
			InnerList.AddRange(seriesValues);
		}

		public SeriesValueInfo this[int index]
		{
			get { return (SeriesValueInfo)InnerList[index]; }
		}
	}
}
