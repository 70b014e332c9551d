/*
 * Serializes a LineCollection that may hold null entries by emitting one SetLine(index, new ...)
 * call per non-null slot. Null slots produce no code, and the remaining slots keep their
 * positions. Each line is recreated through a constructor chosen by its subtype. Colors and the
 * line-style enums go through the manager's serializers for their types, and width and arrow sizes
 * are written as literals.
 */
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using Microsoft.DotNet.DesignTools.Serialization;
using FarPoint.Win.Chart;

namespace GrapeCity.Win.Chart.Design.Surface.Core
{
	public class NullItemLineCollectionCodeDomSerializer : CollectionCodeDomSerializer
	{
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			CodeStatementCollection stmts = new CodeStatementCollection();

			if (value is LineCollection lineCollection)
			{
				CodeExpression lineCollectionExpression = GetExpression(manager, lineCollection);

				// idx becomes the literal first argument of SetLine; for example, a collection
				// [null, NoLine] produces only SetLine(1, new NoLine()).
				for (int idx = 0; idx < lineCollection.Count; idx++)
				{
					Line line = lineCollection[idx];

					if (line != null)
					{
						CodeObjectCreateExpression codeObjectCreateExpression = null;

						if (line is NoLine)
						{
							codeObjectCreateExpression = new CodeObjectCreateExpression(
								new CodeTypeReference(line.GetType()));
						}
						else if (line is EnhancedSolidLine)
						{
							// This branch is tested before SolidLine, so an object that passes
							// both tests gets the full ten-argument constructor rather than the
							// color-and-width one.
							EnhancedSolidLine currentLine = line as EnhancedSolidLine;
							CodeExpression colorExpression =
								((CodeDomSerializer)manager.GetSerializer(typeof(Color), typeof(CodeDomSerializer)))
									.Serialize(manager, currentLine.Color) as CodeExpression;
							CodeExpression dashTypeExpression =
								((CodeDomSerializer)manager.GetSerializer(typeof(DashType), typeof(CodeDomSerializer)))
									.Serialize(manager, currentLine.DashType) as CodeExpression;
							CodeExpression compoundTypeExpression =
								((CodeDomSerializer)manager.GetSerializer(typeof(CompoundType), typeof(CodeDomSerializer)))
									.Serialize(manager, currentLine.CompoundType) as CodeExpression;
							CodeExpression beginArrowTypeExpression =
								((CodeDomSerializer)manager.GetSerializer(typeof(ArrowType), typeof(CodeDomSerializer)))
									.Serialize(manager, currentLine.BeginArrowType) as CodeExpression;
							CodeExpression endArrowTypeExpression =
								((CodeDomSerializer)manager.GetSerializer(typeof(ArrowType), typeof(CodeDomSerializer)))
									.Serialize(manager, currentLine.EndArrowType) as CodeExpression;
							CodeExpression capTypeExpression =
								((CodeDomSerializer)manager.GetSerializer(typeof(CapType), typeof(CodeDomSerializer)))
									.Serialize(manager, currentLine.CapType) as CodeExpression;
							CodeExpression joinTypeExpression =
								((CodeDomSerializer)manager.GetSerializer(typeof(JoinType), typeof(CodeDomSerializer)))
									.Serialize(manager, currentLine.JoinType) as CodeExpression;

							// The argument order is color, width, compound, dash, cap, join, begin
							// arrow, end arrow, begin size, end size. This differs from the order
							// in which the expressions are built above; only this order reaches
							// the generated code.
							codeObjectCreateExpression = new CodeObjectCreateExpression(
								new CodeTypeReference(currentLine.GetType()), colorExpression,
								new CodePrimitiveExpression(currentLine.Width),
								compoundTypeExpression, dashTypeExpression,
								capTypeExpression, joinTypeExpression,
								beginArrowTypeExpression, endArrowTypeExpression,
								new CodePrimitiveExpression(currentLine.BeginArrowSize),
								new CodePrimitiveExpression(currentLine.EndArrowSize));
						}
						else if(line is SolidLine)
						{
							SolidLine currentLine = line as SolidLine;
							CodeExpression colorExpression =
								((CodeDomSerializer)manager.GetSerializer(typeof(Color), typeof(CodeDomSerializer)))
									.Serialize(manager, currentLine.Color) as CodeExpression;

							// Only color and width are emitted for this subtype.
							codeObjectCreateExpression = new CodeObjectCreateExpression(
								new CodeTypeReference(currentLine.GetType()), colorExpression,
								new CodePrimitiveExpression(currentLine.Width));
						}

						// The collection expression used as the call target is resolved once by
						// GetExpression before the loop and shared by every SetLine statement.
						CodeMethodInvokeExpression codeMethodInvokeExpression = new CodeMethodInvokeExpression(
							lineCollectionExpression, "SetLine", 
							new CodePrimitiveExpression(idx), 
							codeObjectCreateExpression);
						stmts.Add(codeMethodInvokeExpression);
					}
				}
			}

			return stmts;
		}
	}
}
