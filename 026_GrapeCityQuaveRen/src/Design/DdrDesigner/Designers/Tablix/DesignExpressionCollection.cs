/*
 * Wraps a group-expression collection for the designer, giving each item a numbered
 * ExpressionDesigner that holds the collection so edits write back; new items start as empty
 * expressions.
 */
using System;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class DesignExpressionCollection : DesignCollection<ExpressionInfo, ExpressionDesigner>
	{
		private readonly ExpressionInfoCollection _expressions;

		internal DesignExpressionCollection(ExpressionInfoCollection expressions)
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

		public override ExpressionDesigner CreateDesigner(ExpressionInfo item)
		{
			return new ExpressionDesigner(_expressions, item, ++_id);
		}

		public override void DestroyInstance(object instance)
		{
			// The counter rises for each created designer and falls for each destroy: after two
			// creates and one destroy, the next designer is numbered 2.
			_id--;
			base.DestroyInstance(instance);
		}

		private int _id;
	}
}
