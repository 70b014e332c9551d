/*
 * Exposes a plot's custom labels to the designer. LabelsCollection wraps the model's label
 * collection and builds a CustomLabelDesigner for each label, passing it the parent report item
 * and the plot. That designer publishes Text, OffsetX, OffsetY and a restricted style as
 * properties. New labels get the next free "Label" name from DvUtils and a 0.5in vertical offset,
 * and LabelsCollectionEditor captions each entry by its index among the plot's labels.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.Enterprise.Data.Expressions;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Win.Internal;
using Plot = GrapeCity.QuaveRen.PageReportModel.DV.Plot;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	class CustomLabelDesigner : ItemDesignerBase<CustomLabel>, IReportItemChild
	{
		ReportItem _parent;

		Plot _plot;

		public CustomLabelDesigner(CustomLabel component, ReportItem parent, Plot plot)
			:base(component)
		{
			_parent = parent;
			_plot = plot;
			InitProperties(component, new[] { "Text", "OffsetX", "OffsetY" });
			// Style editing is limited to the four style groups passed here, and the wrapper is
			// then published as its own property under Labels.
			Style = new StyleDesignerEx(component.Style, Styles.Color, Styles.Font, Styles.TextDecoration, Styles.WritingMode);
			AddProperty(this, x => x.Style, Categories.Labels );
		}

		public ReportItem Parent { get { return _parent; } }

		void InitProperties(CustomLabel component, string[] names)
		{
			// Each name becomes a Config property whose description is looked up under
			// "DvCustomLabel" plus the name, e.g. "DvCustomLabelOffsetX".
			names.ForEach(x => AddProperty(component, 
				x, null, null, 
				Categories.Config, new DescriptionAttribute(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceManager.GetString("DvCustomLabel" + x))));
		}

		public StyleDesignerEx Style
		{
			get;
			private set;
		}

		public override string ToString()
		{
			return Component.Text.GetDisplayName();
		}
	}

	sealed class LabelsCollection : DesignCollection<CustomLabel, CustomLabelDesigner>
	{
		Plot _plot;

		ReportItem _parent;

		public LabelsCollection(Collection<CustomLabel> overlays, ReportItem parent, Plot plot) 
		{
			_parent = parent;
			_plot = plot;
			Initialize(overlays); 
		}

		protected override CustomLabel CreateItem(Type type)
		{
			return new CustomLabel { 
				Text = (ExpressionInfo)DvUtils.GetNextItemName("Label", _plot.Config.CustomLabels.Select(x => x.Text)), 
				OffsetY = new Length("0.5in"), 
			};
		}

		public override CustomLabelDesigner CreateDesigner(CustomLabel item)
		{
			return new CustomLabelDesigner(item, _parent, _plot);
		}
	}

	sealed class LabelsCollectionEditor : GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.CollectionTypeEditor
	{
		public LabelsCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override string GetDisplayText(object value)
		{
			// The caption is the item's position in the list, so the third label shows as Label2.
			return string.Format("Label{0}", ((PlotDesigner)Context.Instance).Config.CustomLabels.IndexOf(value));
		}
	}

	class DvUtils
	{
		public static string GetNextItemName(string prefix, IEnumerable<ExpressionInfo> expressions)
		{
			// An expression of the form prefix plus digits gives its number, and any other
			// expression counts as 0. For ["Label2", "Title"] this gives [2, 0], so the result is
			// Label3, while an empty input gives Label0.
			List<int> items = expressions.Select(info =>
					System.Text.RegularExpressions.Regex.IsMatch(info.Expression, "^" + prefix + "\\d+$")
						? int.Parse(info.Expression.Substring(prefix.Length)) : 0).ToList();
			
			int id = items.Any() ? items.Max() + 1 : 0;
				
			return prefix + id;
		}

		/// <summary>
		/// Applies the same numbering rule to plain strings instead of expressions.
		/// </summary>
		public static string GetNextTextItemName(string prefix, IEnumerable<string> keys)
		{
			List<int> items = keys.Select(info =>
					System.Text.RegularExpressions.Regex.IsMatch(info, "^" + prefix + "\\d+$")
						? int.Parse(info.Substring(prefix.Length)) : 0).ToList();

			int id = items.Any() ? items.Max() + 1 : 0;

			return prefix + id;
		}
	}
}
