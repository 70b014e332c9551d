using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;
using static System.Text.RegularExpressions.Regex;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// Encodings options.
	/// </summary>
	public class PlotEncodings
	{
		/// <summary>
		/// Gets the array of FieldItem objects constructed based on not null ValueAggregateEncoding fields where each item's value is not empty string.
		/// </summary>
		/// <returns>The array of FieldItem objects.</returns>
		public FieldItem[] GetFieldItems()
		{
			// Gathers the field items of every encoding, then drops those whose value is the empty
			// string, so unset encodings add nothing.
			var list = new List<FieldItem>();

			if (Values != null)
			{
				list.AddRange(Values.SelectMany(v => v.GetFieldItems()));
			}
			if (Details != null)
			{
				list.AddRange(Details.SelectMany(v => v.GetFieldItems()));
				// A null detail still yields an item built from a null sorting field; only the
				// final empty-string filter removes entries.
				list.AddRange(Details.Select(v => new FieldItem(v?.SortingField)));
			}
			if (Category != null)
			{
				list.AddRange(Category.GetFieldItems());
				// The category sorting field is added under an escaped display name, unlike the
				// detail sorting fields, which get no name.
				list.Add(new FieldItem(Category.SortingField, GetInternalName(Category.SortingField)));
			}
			if (Color != null)
			{
				list.AddRange(Color.GetFieldItems());
			}
			if (Shape != null)
			{
				list.AddRange(Shape.GetFieldItems());
			}
			if (Size != null)
			{
				list.AddRange(Size.GetFieldItems());
			}
			if (Texts != null)
			{
				list.AddRange(Texts.SelectMany(v => v.GetFieldItems()));
			}
			return list.Where(x => !x.Value.IsEmptyString).ToArray();
		}

		/// <summary>
		/// Gets the expressions of <see cref="GetFieldItems"/>: every data expression the plot uses.
		/// </summary>
		public ExpressionInfo[] GetExpressions() => GetFieldItems().Select(x => x.Value).ToArray();

		private static string GetInternalName(ExpressionInfo exp)
		{
			// Escapes comma, greater-than and colon with a backslash, so "Sales, Total" becomes
			// "Sales\, Total".
			return Replace(exp.GetDisplayName(), "[,>:]", m => $@"\{m.Value}");
		}

		/// <summary>
		/// Values encoding.
		/// </summary>
		public Collection<ValueAggregateEncoding> Values { get; set; } = new Collection<ValueAggregateEncoding>();

		/// <summary>
		/// Category encoding.
		/// </summary>
		public ValueAggregateEncoding.CategoryEncoding Category { get; set; } = new ValueAggregateEncoding.CategoryEncoding();

		/// <summary>
		/// Detail encoding.
		/// </summary>
		public Collection<ValueAggregateEncoding.DetailEncoding> Details { get; set; } = new Collection<ValueAggregateEncoding.DetailEncoding>();

		/// <summary>
		/// Color encoding.
		/// </summary>
		public ValueAggregateEncoding.AggregateEncoding Color { get; set; } = new ValueAggregateEncoding.AggregateEncoding() { Aggregate = AggregateType.List };

		/// <summary>
		/// Shape encoding.
		/// </summary>
		public ValueAggregateEncoding.AggregateEncoding Shape { get; set; } = new ValueAggregateEncoding.AggregateEncoding() { Aggregate = AggregateType.List };

		/// <summary>
		/// Text encoding.
		/// </summary>
		public Collection<ValueAggregateEncoding.TextAggregateEncoding> Texts { get; set; } = new Collection<ValueAggregateEncoding.TextAggregateEncoding>();

		/// <summary>
		/// Size encoding.
		/// </summary>
		public ValueAggregateEncoding.AggregateEncoding Size { get; set; } = new ValueAggregateEncoding.AggregateEncoding();
	}
}
