/*
 * Keeps a design-time list of group expressions over an ExpressionInfoCollection and gives each
 * item an ExpressionDesigner with a read-only numbered name. The counter goes up in CreateDesigner
 * and down in DestroyInstance, so names follow that running count.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class DesignExpressionCollection : DesignCollection<ExpressionInfo, ExpressionDesigner>
	{
		private readonly ExpressionInfoCollection _expressions;
		private int _id;

		internal DesignExpressionCollection(ExpressionInfoCollection expressions)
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

		public override ExpressionDesigner CreateDesigner(ExpressionInfo item)
		{
			// Pre-increment numbers the first designer 1, which gives the name GroupExpression1.
			return new ExpressionDesigner(_expressions, item, ++_id);
		}

		public override void DestroyInstance(object instance)
		{
			// Lowering the counter lets the next designer reuse the freed number: after three are
			// created and one is removed, the next one is named GroupExpression3.
			_id--;
			base.DestroyInstance(instance);
		}
	}

	internal sealed class ExpressionDesigner : DesignExpression
	{
		public ExpressionDesigner(ExpressionInfoCollection expressions, ExpressionInfo expression, int id)
			: base(expressions, expression, null)
		{
			Name = $"GroupExpression{id}";
			AddProperty(this, x => x.Name);
		}

		[ReadOnly(true)]
		public string Name { get; }
	}
}
