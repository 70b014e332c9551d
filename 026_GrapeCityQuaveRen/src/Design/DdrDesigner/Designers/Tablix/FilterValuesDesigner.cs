/*
 * Wraps a filter's value expressions for the designer, giving each a numbered
 * FitlerValueExpressionDesigner that holds the collection so edits write back; new values start as
 * empty expressions.
 */
using System;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class FilterValuesDesigner : DesignCollection<ExpressionInfo, FitlerValueExpressionDesigner>
	{
		internal FilterValuesDesigner(ExpressionInfoCollection expressions)
		{
			if (expressions == null)
				throw new ArgumentNullException(nameof(expressions));
			_expressions = expressions;
			Initialize(expressions);
		}

		protected override ExpressionInfo CreateItem(Type type)
		{
			return ExpressionInfo.FromString(string.Empty);
		}

		public override FitlerValueExpressionDesigner CreateDesigner(ExpressionInfo item)
		{
			return new FitlerValueExpressionDesigner(_expressions, item, ++_id);
		}

		public override void DestroyInstance(object instance)
		{
			// Each destroy lowers the number for the next designer, so after three creates and one
			// destroy the next is FilterValue3.
			_id--;
			base.DestroyInstance(instance);
		}

		private int _id;

		private readonly ExpressionInfoCollection _expressions;
	}
}
