/*
 * Generated code for a collection starts with a Clear() call on the collection's expression,
 * followed by the statements the base collection serializer produces. Reloading then rebuilds the
 * collection from empty rather than adding to items it already holds. A null value, or one with no
 * expression, gives an empty statement collection.
 */
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using Microsoft.DotNet.DesignTools.Serialization;

namespace GrapeCity.Win.Chart.Design.Surface.Core;

public class ClearCollectionCodeDomSerializer<T> : CollectionCodeDomSerializer
{
	public override object Serialize(IDesignerSerializationManager manager, object value)
	{
		CodeStatementCollection codeStatementCollection = new CodeStatementCollection();
		if (value != null)
		{
			CodeExpression expression = GetExpression(manager, value);
			if (expression != null)
			{
				CodeMethodInvokeExpression value2 = new CodeMethodInvokeExpression(expression, "Clear");
				codeStatementCollection.Add(value2);
				object obj = base.Serialize(manager, value);
				if (obj is CodeStatementCollection values)
				{
					codeStatementCollection.AddRange(values);
				}
			}
		}
		return codeStatementCollection;
	}
}
