/*
 * Serializes a LabelArea with the serializer registered for its base type. When Overlay is true
 * and the first statement declares a variable, that declaration is rewritten to call the LabelArea
 * constructor with true. Generated code then builds the area through that constructor.
 */
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Chart;
using Microsoft.DotNet.DesignTools.Serialization;

namespace GrapeCity.Win.Chart.Design.Surface.Core;

public class LabelAreaCodeDome : CodeDomSerializer
{
	/// <inheritdoc />
	public override object Serialize(IDesignerSerializationManager manager, object value)
	{
		// A null manager or value yields null, not an empty statement collection.
		if (manager == null || value == null)
		{
			return null;
		}
		LabelArea labelArea = value as LabelArea;
		CodeDomSerializer codeDomSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(LabelArea).BaseType, typeof(CodeDomSerializer));
		CodeStatementCollection codeStatementCollection = codeDomSerializer.Serialize(manager, value) as CodeStatementCollection;
		if (labelArea != null && codeStatementCollection != null && labelArea.Overlay && codeStatementCollection.Count > 0 && codeStatementCollection[0] is CodeVariableDeclarationStatement)
		{
			CodeObjectCreateExpression codeObjectCreateExpression = new CodeObjectCreateExpression("FarPoint.Win.Chart.LabelArea", new CodePrimitiveExpression(labelArea.Overlay));
			((CodeVariableDeclarationStatement)codeStatementCollection[0]).InitExpression = codeObjectCreateExpression;
		}
		return codeStatementCollection;
	}
}
