/*
 * Serializes a FillCollection that may hold null entries by emitting one SetFill(index, new ...)
 * call per non-null slot, instead of rebuilding the whole collection. Each fill is recreated
 * through a constructor chosen by its subtype. Colors, gradient style and image are serialized
 * through the manager's serializers for those types.
 */
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using Microsoft.DotNet.DesignTools.Serialization;
using System.Drawing;
using FarPoint.Win.Chart;

namespace GrapeCity.Win.Chart.Design.Surface.Core
{
	public class NullItemFillCollectionCodeDomSerializer : CollectionCodeDomSerializer
	{
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			CodeStatementCollection stmts = new CodeStatementCollection();

			if (value is FillCollection fillCollection)
			{
				CodeExpression fillCollectionExpression =
					GetExpression(manager, fillCollection);

				// The loop index becomes the literal first argument, so slot positions survive
				// gaps. For [SolidFill, null, NoFill] the output is SetFill(0, new
				// SolidFill(color)) and SetFill(2, new NoFill()), and slot 1 gets no statement.
				for (int idx = 0; idx < fillCollection.Count; idx++)
				{
					Fill fill = fillCollection[idx];

					if (fill != null)
					{
						CodeObjectCreateExpression codeObjectCreateExpression = null;

						if (fill is NoFill)
						{
							// GetType() supplies the type reference, so the generated code
							// constructs the runtime type rather than the type that was tested.
							codeObjectCreateExpression = new CodeObjectCreateExpression(
								new CodeTypeReference(fill.GetType()));
						}
						else if(fill is SolidFill)
						{
							SolidFill currentFill = fill as SolidFill;
							CodeExpression colorExpression =
								((CodeDomSerializer)manager.GetSerializer(typeof(Color), typeof(CodeDomSerializer)))
									.Serialize(manager, currentFill.Color) as CodeExpression;

							codeObjectCreateExpression = new CodeObjectCreateExpression(
								new CodeTypeReference(currentFill.GetType()), colorExpression);
						}
						else if(fill is GradientFill)
						{
							GradientFill currentFill = fill as GradientFill;
							CodeExpression color0Expression =
								((CodeDomSerializer)manager.GetSerializer(typeof(Color), typeof(CodeDomSerializer)))
									.Serialize(manager, currentFill.Color0) as CodeExpression;
							CodeExpression color1Expression =
								((CodeDomSerializer)manager.GetSerializer(typeof(Color), typeof(CodeDomSerializer)))
									.Serialize(manager, currentFill.Color1) as CodeExpression;
							CodeExpression styleExpression =
								((CodeDomSerializer)manager.GetSerializer(typeof(GradientStyle), typeof(CodeDomSerializer)))
									.Serialize(manager, currentFill.Style) as CodeExpression;

							// Constructor arguments are emitted in the order Color0, Color1,
							// Style.
							codeObjectCreateExpression = new CodeObjectCreateExpression(
								new CodeTypeReference(currentFill.GetType()),
								color0Expression, color1Expression, styleExpression);
						}
						else if(fill is ImageFill)
						{
							ImageFill currentFill = fill as ImageFill;
							CodeCastExpression imageExpression =
								((CodeDomSerializer)manager.GetSerializer(typeof(Image), typeof(CodeDomSerializer)))
									.Serialize(manager, currentFill.Image) as CodeCastExpression;
							// The Image serializer's output is a cast expression. Retargeting it
							// to Image makes the constructor argument typed as Image.
							imageExpression.TargetType = new CodeTypeReference(typeof(Image));

							codeObjectCreateExpression = new CodeObjectCreateExpression(
								new CodeTypeReference(currentFill.GetType()), imageExpression);
						}

						CodeMethodInvokeExpression codeMethodInvokeExpression = new CodeMethodInvokeExpression(
							fillCollectionExpression, "SetFill", new CodePrimitiveExpression(idx),
							codeObjectCreateExpression);
						stmts.Add(codeMethodInvokeExpression);
					}
				}
			}

			return stmts;
		}
	}
}
