/*
 * Wraps the serializer registered for T's base type. After it serializes a named WaterfallSeries
 * that isn't inherited read-only, the string from m_c() is read. If that string is non-empty, a
 * SetTotals(text) call on the series variable is appended. Deserialization goes unchanged to the
 * same base-type serializer.
 */
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;
using Microsoft.DotNet.DesignTools.Serialization;

namespace GrapeCity.Win.Chart.Design.Surface.Core;

public class WaterfallSeriesCodeDomSerializer<T> : CodeDomSerializer
{
	public override object Serialize(IDesignerSerializationManager manager, object value)
	{
		CodeDomSerializer codeDomSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(T).BaseType, typeof(CodeDomSerializer));
		object result = codeDomSerializer.Serialize(manager, value);
		// Values the manager has no name for are returned exactly as the base serializer produced
		// them.
		string name = manager.GetName(value);
		if (value is WaterfallSeries && name != null)
		{
			InheritanceLevel inheritanceLevel = InheritanceLevel.NotInherited;
			InheritanceAttribute inheritanceAttribute = (InheritanceAttribute)TypeDescriptor.GetAttributes(value)[typeof(InheritanceAttribute)];
			if (inheritanceAttribute != null)
			{
				inheritanceLevel = inheritanceAttribute.InheritanceLevel;
			}
			// Inherited series that are not read-only pass this check, but only NotInherited
			// series receive the SetTotals call below.
			if (inheritanceLevel != InheritanceLevel.InheritedReadOnly)
			{
				string text = (value as WaterfallSeries).m_c();
				if (string.IsNullOrEmpty(text))
				{
					return result;
				}
				CodeStatementCollection codeStatementCollection = null;
				CodeExpression codeExpression = new CodeVariableReferenceExpression(name);
				// The call is appended only when the base result is a non-empty statement
				// collection; any other result is returned as is.
				if (result is CodeStatementCollection && ((CodeStatementCollection)result).Count > 0)
				{
					codeStatementCollection = (CodeStatementCollection)result;
					if (inheritanceLevel == InheritanceLevel.NotInherited)
					{
						codeStatementCollection.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(codeExpression, "SetTotals", new CodePrimitiveExpression(text))));
					}
				}
			}
		}
		return result;
	}

	public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
	{
		CodeDomSerializer codeDomSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(T).BaseType, typeof(CodeDomSerializer));
		return codeDomSerializer.Deserialize(manager, codeObject);
	}
}
