/*
 * Emits CodeDom statements that rebuild a collection of DoubleCollection objects. Each inner
 * collection gets a fresh local variable, its contents are serialized against that variable, and
 * the variable is then added to the outer collection.
 */
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using Microsoft.DotNet.DesignTools.Serialization;
using FarPoint.Win.Chart;

namespace GrapeCity.Win.Chart.Design.Surface.Core
{
	public class DoubleCollectionCollectionCodeDomSerializer : CollectionCodeDomSerializer
	{
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			CodeStatementCollection stmts = new CodeStatementCollection();

			// A value of another type, or an empty collection, yields an empty statement
			// collection, so no code is emitted.
			if (value is DoubleCollectionCollection dcCollection && dcCollection.Count > 0)
			{
				CodeExpression dcCollectionExpr = GetExpression(manager, value);

				foreach (DoubleCollection dCollection in dcCollection)
				{
					string varName = GetUniqueName(manager, dCollection);
					CodeStatement quickVarStmt = new CodeVariableDeclarationStatement(typeof(DoubleCollection), varName,
						new CodeObjectCreateExpression(typeof(DoubleCollection)));
					CodeVariableReferenceExpression quickVarRef = new CodeVariableReferenceExpression(varName);
					stmts.Add(quickVarStmt);


					if (dCollection.Count > 0)
					{
						// Pushing this context makes the inner serializer write its statements
						// against the new local variable instead of the outer collection. The pop
						// must follow so that later items see the previous context.
						ExpressionContext expressionContext =
							new ExpressionContext(quickVarRef, typeof(DoubleCollection), value, dCollection);

						manager.Context.Push(expressionContext);

						CodeStatementCollection statements = GetSerializer(manager, dCollection)
							.Serialize(manager, dCollection) as CodeStatementCollection;

						manager.Context.Pop();

						foreach (CodeStatement statement in statements)
							stmts.Add(statement);
					}

					CodeMethodInvokeExpression addStmt = new CodeMethodInvokeExpression(dcCollectionExpr, "Add",
						quickVarRef);
					stmts.Add(addStmt);
				}
			}

			return stmts;
		}
	}
}
