using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// Data bindings of a plot; each collection or encoding may be set to null and is then skipped.
	/// </summary>
	public class PlotEncodings
	{

		/// <summary>
		/// Gets or sets the values encoding.
		/// </summary>
		public Collection<ValueAggregateEncoding> Values { get; set; } = new Collection<ValueAggregateEncoding>();

		/// <summary>
		/// Gets or sets the category encoding.
		/// </summary>
		public CategoryEncoding Category { get; set; } = new CategoryEncoding();
		/// <summary>
		/// Gets or sets the detail encoding.
		/// </summary>
		public Collection<DetailEncoding> Details { get; set; } = new Collection<DetailEncoding>();

		/// <summary>
		/// Gets or sets the color encoding.
		/// </summary>
		public AggregateEncoding Color { get; set; } = new AggregateEncoding() { Aggregate = AggregateType.List };
		/// <summary>
		/// Gets or sets the shape encoding.
		/// </summary>
		public AggregateEncoding Shape { get; set; } = new AggregateEncoding();
		/// <summary>
		/// Gets or sets the size encoding.
		/// </summary>
		public AggregateEncoding Size { get; set; } = new AggregateEncoding();

		/// <summary>
		/// Collects every data expression the plot uses, in a fixed order: values, details and
		/// their sorting fields, category and its sorting field, then color, shape and size.
		/// </summary>
		public ExpressionInfo[] GetExpressions()
		{
			var result = new List<ExpressionInfo>();
			if (Values != null)
			{
				// A null entry inside Values would throw here; only the collections themselves are
				// null-checked.
				result.AddRange(Values.SelectMany(v => v.GetExpressions()));
			}
			if (Details != null)
			{
				result.AddRange(Details.SelectMany(v => v.GetExpressions()));
				// The ?. yields null for a null detail, but GetExpressions on the line above would
				// already have thrown for it.
				result.AddRange(Details.Select(v => v?.SortingField));

			}
			if (Category != null)
			{
				result.AddRange(Category.GetExpressions());
				result.Add(Category.SortingField);
			}

			if (Color != null)
			{
				result.AddRange(Color.GetExpressions());
			}
			if (Shape != null)
				result.AddRange(Shape.GetExpressions());
			if (Size != null)
				result.AddRange(Size.GetExpressions());

			// Empty-string expressions, such as unset sorting fields, are dropped; duplicates are
			// kept, and a null item would throw here.
			return result.Where(x => !x.IsEmptyString).ToArray();
		}



	}
}
