/*
 * Holds a chart wizard's encoding choices so they can be rebuilt on a chart designer after the
 * designer has been cleared. SaveSnapshot reads the selected plot's data set name and its value,
 * category, detail and size encodings into a private snapshot, building new field and item objects
 * instead of keeping the plot's own encoding objects. LoadSnapshot writes the data set name back,
 * applies the current template, then re-adds each saved encoding through the designer's add
 * methods. ClearDesigner removes encodings, legends, axes, the selected plot and the area adorner.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.Expressions;
using ValueAggregateEncoding = GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI
{
	internal class ChartWizardContext
	{
		/// <summary>
		/// The only state shared by SaveSnapshot and LoadSnapshot; it starts with null members,
		/// which LoadSnapshot's null-conditional checks skip.
		/// </summary>
		private ChartWizardSnapshot Snapshot { get; set; }
		public string DataSetName { get; set; }
		public DvChartTemplateType ChartTemplateType { get; set; }
		public DvChartDesigner ChartDesigner { get; set; }
		/// <summary>
		/// Null when ChartDesigner is null or has no selected plot; ClearDesigner checks this
		/// before removing the plot.
		/// </summary>
		public PlotDesigner PlotDesigner => ChartDesigner?.SelectedPlot;

		public ChartWizardContext(DvChartDesigner designer)
		{
			// LoadSnapshot applies whatever template this holds at load time; the snapshot stores
			// no template.
			ChartTemplateType = DvChartTemplateType.Column;
			ChartDesigner = designer;
			Snapshot = new ChartWizardSnapshot();
		}

		public void ClearEncoding()
		{
			ChartDesigner.RemoveAllValuesFromPlot();
			ChartDesigner.RemoveAllCategoryValuesFromPlot();
			ChartDesigner.RemoveAllDetailsFromPlot();
			ChartDesigner.RemoveAllColorValueFromPlot();
			ChartDesigner.RemoveAllShapeValuesFromPlot();
			ChartDesigner.RemoveAllSizeValuesFromPlot();
		}

		public void ClearDesigner()
		{
			ClearEncoding();
			ChartDesigner.RemoveAllLegends();
			ChartDesigner.RemoveAllAxis();
			// Skipped when no plot is selected, since PlotDesigner would be null.
			if (this.PlotDesigner != null)
				ChartDesigner.RemovePlot(this.PlotDesigner.Component);
			ChartDesigner.RemoveAreaAdorner();
		}

		public void ClearDesignerAndSetDefault()
		{
			ClearDesigner();
			ChartDesigner.SetDefault();
		}

		public void LoadSnapshot()
		{
			GrapeCity.QuaveRen.PageReportModel.DV.Chart chartComponent = ChartDesigner.ReportItem;

			chartComponent.DataSetName = this.Snapshot.DataSetName;
			// The template is applied before the encodings, which are then added through
			// SelectedPlot as it stands after this call.
			ChartDesigner.SetTemplate(ChartTemplateType);

			if (this.Snapshot.Values?.Count > 0)
			{
				foreach (var valueEncoding in this.Snapshot.Values)
				{
					// A complex field is not added as a new value; its item expressions are
					// written into subfields of the value encodings already on the plot, using the
					// first subfield whose key contains the item's key. For example, an item keyed
					// "High" fills a subfield keyed "HighValue".
					var complexField = valueEncoding.Field as ComplexField;
					if (complexField != null)
					{
						foreach (ValueAggregateEncodingDesigner valuesEncodingItem in ChartDesigner.SelectedPlot.Encodings.Values)
						{
							foreach (KeyValuePair<string, FieldItem> item in complexField.Items)
							{
								var subField = valuesEncodingItem.Subfields.FirstOrDefault(s => s.Key.Contains(item.Key));
								if (subField != null)
								{
									subField.Expression = item.Value.Value;
								}
							}

						}
					}
					else
					{
						// For a simple field the first expression creates the value encoding with
						// the saved aggregate; the remaining expressions are appended to the last
						// value encoding on the plot, taken as the one just added.
						var expressionInfos = valueEncoding.GetFieldItems().Select(x => x.Value).ToList();
						if (expressionInfos.Count > 0)
						{
							ChartDesigner.AddValueToPlot(expressionInfos[0], valueEncoding.Aggregate);
							var encodingDesigner = ChartDesigner.SelectedPlot.Encodings.Values.LastOrDefault();
							if (encodingDesigner != null)
							{
								foreach (var expressionInfo in expressionInfos.Skip(1))
								{
									encodingDesigner.Value.AddNew().Expression = expressionInfo;
								}
							}
						}
					}

				}
			}

			// The sort settings are assigned again on each pass with the same saved values.
			if (this.Snapshot.Category?.Field?.Items?.Count > 0)
			{
				foreach (var item in Snapshot.Category.Field.Items)
				{
					ChartDesigner.AddCategoryValueToPlot(item.Value);
					ChartDesigner.SelectedPlot.Encodings.Category.Component.Sort = Snapshot.Category.Sort;
					ChartDesigner.SelectedPlot.Encodings.Category.Component.SortingAggregate = Snapshot.Category.SortingAggregate;
					ChartDesigner.SelectedPlot.Encodings.Category.Component.SortingField = Snapshot.Category.SortingField;
				}
			}
			if (this.Snapshot.Details?.Count > 0)
			{
				foreach (var detail in this.Snapshot.Details)
				{
					ChartDesigner.AddDetailsToPlot(detail);
				}
			}
			if (this.Snapshot.Size?.Field?.Items?.Count > 0)
			{
				foreach (var expressionInfo in Snapshot.Size.GetFieldItems().Select(x => x.Value).ToList())
				{
					ChartDesigner.AddSizeValueToPlot(expressionInfo);
				}
			}
		}

		public void SaveSnapshot()
		{
			// Category and Size are always replaced, while Details and Values are replaced only
			// when the plot has entries; otherwise the stored collection is cleared in place, and
			// a null one stays null.
			Snapshot.DataSetName = this.ChartDesigner.ReportItem.DataSetName;
			Snapshot.Category = CopyCategoryEncoding(ChartDesigner.SelectedPlot.Component.Encodings.Category);
			if (ChartDesigner.SelectedPlot.Component.Encodings.Details.Count > 0)
				Snapshot.Details = CopyDetailEncodingCollection(ChartDesigner.SelectedPlot.Component.Encodings.Details);
			else
				Snapshot.Details?.Clear();
			Snapshot.Size = CopySizeEncoding(ChartDesigner.SelectedPlot.Component.Encodings.Size);
			if (ChartDesigner.SelectedPlot.Component.Encodings.Values.Count > 0)
				Snapshot.Values = CopyValueAggregateEncodingCollection(ChartDesigner.SelectedPlot.Component.Encodings.Values);
			else
				Snapshot.Values?.Clear();
		}

		private Collection<ValueAggregateEncoding> CopyValueAggregateEncodingCollection(Collection<ValueAggregateEncoding> source)
		{
			var result = new Collection<ValueAggregateEncoding>();
			foreach (var item in source)
			{
				var field = CopyEncodingField(item.Field);
				result.Add(new ValueAggregateEncoding() { Field = field, Aggregate = item.Aggregate });
			}
			return result;
		}

		private ValueAggregateEncoding.CategoryEncoding CopyCategoryEncoding(ValueAggregateEncoding.CategoryEncoding source)
		{
			// An empty category yields an encoding with no field, so its sort settings are not
			// kept and LoadSnapshot's Field check skips it.
			var val = source.GetFieldItems().Select(x => x.Value).ToArray();
			if (val.Length == 0)
				return new ValueAggregateEncoding.CategoryEncoding();
			var field = CreateSimpleField(val);
			return new ValueAggregateEncoding.CategoryEncoding() { Field = field, Sort = source.Sort, SortingAggregate = source.SortingAggregate, SortingField = source.SortingField };
		}

		private Collection<ValueAggregateEncoding.DetailEncoding> CopyDetailEncodingCollection(Collection<ValueAggregateEncoding.DetailEncoding> source)
		{
			var result = new Collection<ValueAggregateEncoding.DetailEncoding>();
			foreach (var item in source)
			{
				// Unlike category and size, a detail with no expressions is still copied, with an
				// empty simple field.
				var val = item.GetFieldItems().Select(x => x.Value).ToArray();
				var field = CreateSimpleField(val);
				result.Add(new ValueAggregateEncoding.DetailEncoding() { Field = field, ExcludeNulls = item.ExcludeNulls, Group = item.Group, Sort = item.Sort, SortingAggregate = item.SortingAggregate, SortingField = item.SortingField });
			}
			return result;
		}

		private ValueAggregateEncoding.AggregateEncoding CopySizeEncoding(ValueAggregateEncoding.AggregateEncoding source)
		{
			var val = source.GetFieldItems().Select(x => x.Value).ToArray();
			if (val.Length == 0)
				return new ValueAggregateEncoding.AggregateEncoding();
			var field = CreateSimpleField(val);
			return new ValueAggregateEncoding.AggregateEncoding() { Field = field, Aggregate = source.Aggregate };
		}

		/// <summary>
		/// Complex fields keep their keys with new FieldItem wrappers; any other field is treated
		/// as a SimpleField and flattened to its expressions.
		/// </summary>
		private EncodingField CopyEncodingField(EncodingField field)
		{
			if (field is ComplexField cf)
			{
				Dictionary<string, FieldItem> newItems = new Dictionary<string, FieldItem>();
				foreach (KeyValuePair<string, FieldItem> item in cf.Items)
				{
					newItems.Add(item.Key, new FieldItem(item.Value.Value));
				}
				return CreateComplexField(newItems);
			}
			var val = (field as SimpleField).Items.Select(x => x.Value).ToArray();
			return CreateSimpleField(val);
		}

		/// <summary>
		/// Produces one FieldItem per expression, in array order.
		/// </summary>
		private SimpleField CreateSimpleField(ExpressionInfo[] values)
		{
			var field = new SimpleField();
			values.ForEach((v) => field.Items.Add(new FieldItem(v)));
			return field;
		}

		private ComplexField CreateComplexField(Dictionary<string, FieldItem> val)
		{
			return new ComplexField() { Items = val };
		}

		/// <summary>
		/// A plain holder with the same encoding types as the plot, so copies can be built from and
		/// fed back to the designer.
		/// </summary>
		internal class ChartWizardSnapshot
		{
			public string DataSetName { get; set; }

			public ValueAggregateEncoding.CategoryEncoding Category { get; set; }

			public Collection<ValueAggregateEncoding.DetailEncoding> Details { get; set; }

			public ValueAggregateEncoding.AggregateEncoding Size { get; set; }

			public Collection<ValueAggregateEncoding> Values { get; set; }
		}

	}
}
