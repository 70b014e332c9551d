/*
 * Serializes a BevelCollection as one SetBevel(index, bevel) call per non-null entry instead of
 * the usual item list. NoBevel is created with no arguments and CircleBevel with its width and
 * height. A value that isn't a BevelCollection gives an empty statement collection.
 */
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Chart;
using Microsoft.DotNet.DesignTools.Serialization;

namespace GrapeCity.Win.Chart.Design.Surface.Core;

public class NullItemBevelCollectionCodeDomSerializer : CollectionCodeDomSerializer
{
	public override object Serialize(IDesignerSerializationManager manager, object value)
	{
		CodeStatementCollection codeStatementCollection = new CodeStatementCollection();
		BevelCollection bevelCollection = value as BevelCollection;
		if (bevelCollection != null)
		{
			CodeExpression expression = GetExpression(manager, bevelCollection);
			// Each index is written as a literal, so skipping null entries keeps later bevels in
			// place. For example, [NoBevel, null, CircleBevel] yields SetBevel(0, …) and
			// SetBevel(2, …).
			for (int i = 0; i < bevelCollection.Count; i++)
			{
				Bevel bevel = bevelCollection[i];
				if (bevel == null)
				{
					continue;
				}
				CodeObjectCreateExpression codeObjectCreateExpression = null;
				if (bevel is NoBevel)
				{
					codeObjectCreateExpression = new CodeObjectCreateExpression(new CodeTypeReference(bevel.GetType()));
				}
				else if (bevel is CircleBevel)
				{
					codeObjectCreateExpression = new CodeObjectCreateExpression(new CodeTypeReference(bevel.GetType()), new CodePrimitiveExpression(bevel.Width), new CodePrimitiveExpression(bevel.Height));
				}
				CodeMethodInvokeExpression invokeExpression = new CodeMethodInvokeExpression(expression, "SetBevel", new CodePrimitiveExpression(i), codeObjectCreateExpression);
				codeStatementCollection.Add(invokeExpression);
			}
		}
		return codeStatementCollection;
	}
}
