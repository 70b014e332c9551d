/*
 * Manages a filter's value expressions at design time. Each one is wrapped in a
 * FilterValueExpressionDesigner numbered from a running counter. Every designer gets the same
 * collection, so its edits are written back there.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class FilterValuesDesigner : DesignCollection<ExpressionInfo, FilterValueExpressionDesigner>
	{
		private int _id;
		private readonly ExpressionInfoCollection _expressions;

		internal FilterValuesDesigner(ExpressionInfoCollection expressions)
		{
			if (expressions == null)
			{
				throw new ArgumentNullException(nameof(expressions));
			}
			_expressions = expressions;
			Initialize(expressions);
		}

		protected override ExpressionInfo CreateItem(Type type)
		{
			return ExpressionInfo.FromString(string.Empty);
		}

		public override FilterValueExpressionDesigner CreateDesigner(ExpressionInfo item)
		{
			return new FilterValueExpressionDesigner(_expressions, item, ++_id);
		}

		public override void DestroyInstance(object instance)
		{
			// Decrementing lets the next designer reuse the freed number: after three are created
			// and one is removed, the next one is named FilterValue3.
			_id--;
			base.DestroyInstance(instance);
		}
	}
}
