/*
 * Chooses how to serialize a collection by reading its DataSource property through reflection.
 * With no data source, the standard collection serializer writes the items. Otherwise,
 * serialization goes to the serializer registered for the collection's base type.
 */
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Chart;
using Microsoft.DotNet.DesignTools.Serialization;

namespace GrapeCity.Win.Chart.Design.Surface.Core;

public class CustomizedCollectionCodeDomSerializer : CollectionCodeDomSerializer
{
	private const string DATA_SOURCE = "DataSource";

	public override object Serialize(IDesignerSerializationManager manager, object value)
	{
		// Requires the runtime type of value to expose a public DataSource property.
		object value2 = value.GetType().GetProperty(DATA_SOURCE).GetValue(value, null);
		if (value2 == null)
		{
			return base.Serialize(manager, value);
		}
		if (value is DoubleCollection)
		{
			CodeDomSerializer codeDomSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(DoubleCollection).BaseType, typeof(CodeDomSerializer));
			return codeDomSerializer.Serialize(manager, value);
		}
		CodeDomSerializer codeDomSerializer2 = (CodeDomSerializer)manager.GetSerializer(value.GetType().BaseType, typeof(CodeDomSerializer));
		return codeDomSerializer2.Serialize(manager, value);
	}
}
