/*
 * Serializes a MarkerCollection that may hold null entries by emitting a SetMarker(index, new ...)
 * call for each non-null slot, leaving null slots without code.
 */
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using Microsoft.DotNet.DesignTools.Serialization;
using FarPoint.Win.Chart;

namespace GrapeCity.Win.Chart.Design.Surface.Core
{
	public class NullItemMarkerCollectionCodeDomSerializer : CollectionCodeDomSerializer
	{
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			CodeStatementCollection stmts = new CodeStatementCollection();

			if (value is MarkerCollection markerCollection)
			{
				CodeExpression markerCollectionCodeExpression =
					GetExpression(manager, markerCollection);

				for (int idx = 0; idx < markerCollection.Count; idx++)
				{
					Marker marker = markerCollection[idx];

					if (marker != null)
					{
						CodeObjectCreateExpression codeObjectCreateExpression = null;

						// NoMarker takes no constructor arguments, so only its runtime type is
						// needed.
						if (marker is NoMarker)
						{
							codeObjectCreateExpression = new CodeObjectCreateExpression(
								new CodeTypeReference(marker.GetType()));
						}
						else if (marker is BuiltinMarker)
						{
							BuiltinMarker currentMarker = marker as BuiltinMarker;

							// The shape is written as a field reference on the MarkerShape type,
							// named by Shape.ToString(), rather than going through an enum
							// serializer. The size is a literal, and the constructor receives
							// shape first, then size.
							codeObjectCreateExpression = new CodeObjectCreateExpression(
								new CodeTypeReference(marker.GetType()),
								new CodeFieldReferenceExpression(
									new CodeTypeReferenceExpression(new CodeTypeReference(typeof(MarkerShape))),
									currentMarker.Shape.ToString()), new CodePrimitiveExpression(currentMarker.Size));
						}

						CodeMethodInvokeExpression codeMethodInvokeExpression = new CodeMethodInvokeExpression(
							markerCollectionCodeExpression, "SetMarker", new CodePrimitiveExpression(idx),
							codeObjectCreateExpression);
						stmts.Add(codeMethodInvokeExpression);
					}
				}
			}

			return stmts;
		}
	}
}
