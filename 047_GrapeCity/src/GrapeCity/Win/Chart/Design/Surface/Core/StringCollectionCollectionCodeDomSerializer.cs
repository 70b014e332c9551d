/*
 * Emits CodeDom statements that rebuild a StringCollectionCollection item by item when it has no
 * DataSource. Each StringCollectionItem gets a fresh local variable, its contents are serialized
 * against that variable, and the variable is added to the outer collection. When a DataSource is
 * set, or the value is of another type, serialization falls back to the serializer for the value's
 * base type.
 */
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using Microsoft.DotNet.DesignTools.Serialization;
using FarPoint.Win.Chart;

namespace GrapeCity.Win.Chart.Design.Surface.Core
{
	public class StringCollectionCollectionCodeDomSerializer : CollectionCodeDomSerializer
	{
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			StringCollectionCollection scCollection = value as StringCollectionCollection;
			if (scCollection != null && scCollection.DataSource == null)
			{
				CodeStatementCollection stmts = new CodeStatementCollection();
				CodeExpression dcCollectionExpr = GetExpression(manager, value);

				// An empty collection with no DataSource yields an empty statement collection, not
				// the base output.
				foreach (StringCollectionItem sCollection in scCollection)
				{
					string varName = GetUniqueName(manager, sCollection);
					CodeStatement quickVarStmt = new CodeVariableDeclarationStatement(typeof(StringCollectionItem),
						varName, new CodeObjectCreateExpression(typeof(StringCollectionItem)));
					CodeVariableReferenceExpression quickVarRef = new CodeVariableReferenceExpression(varName);
					stmts.Add(quickVarStmt);


					if (sCollection.Count > 0)
					{
						// The pushed context points the inner serializer at the local variable.
						// Popping right after keeps the context stack as it was for the next item.
						ExpressionContext expressionContext =
							new ExpressionContext(quickVarRef, typeof(StringCollectionItem), value, sCollection);

						manager.Context.Push(expressionContext);

						CodeStatementCollection statements =
							GetSerializer(manager, sCollection).Serialize(manager,
								sCollection) as CodeStatementCollection;

						manager.Context.Pop();

						foreach (CodeStatement statement in statements)
							stmts.Add(statement);
					}

					CodeMethodInvokeExpression addStmt = new CodeMethodInvokeExpression(dcCollectionExpr, "Add",
						quickVarRef);
					stmts.Add(addStmt);
				}
				return stmts;
			}
			else
			{
				// The base serializer is looked up from the runtime type's base class, so a
				// DataSource-bound collection is written by the base serializer rather than item
				// by item.
				CodeDomSerializer baseClassSerializer = (CodeDomSerializer)manager.GetSerializer(
					value.GetType().BaseType, typeof(CodeDomSerializer));
				return baseClassSerializer.Serialize(manager, value);
			}
		}
	}
}
