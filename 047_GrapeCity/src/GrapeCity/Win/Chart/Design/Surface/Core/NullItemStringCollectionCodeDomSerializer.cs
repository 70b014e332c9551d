/*
 * For a StringCollection with no data source, null entries become string.Empty and the standard
 * collection serializer runs. Otherwise the serializer registered for a base type is used. For
 * EnhanceStringCollection, that is StringCollection's base type.
 */
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Chart;
using Microsoft.DotNet.DesignTools.Serialization;

namespace GrapeCity.Win.Chart.Design.Surface.Core;

public class NullItemStringCollectionCodeDomSerializer : CollectionCodeDomSerializer
{
	public override object Serialize(IDesignerSerializationManager manager, object value)
	{
		StringCollection stringCollection = value as StringCollection;
		if (stringCollection != null && stringCollection.DataSource == null)
		{
			// Changes the live collection before serializing; each null entry becomes
			// string.Empty.
			for (int i = 0; i < stringCollection.Count; i++)
			{
				if (stringCollection[i] == null || stringCollection[i] == "")
				{
					stringCollection[i] = string.Empty;
				}
			}
			return base.Serialize(manager, value);
		}
		if (value is EnhanceStringCollection)
		{
			CodeDomSerializer codeDomSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(StringCollection).BaseType, typeof(CodeDomSerializer));
			return codeDomSerializer.Serialize(manager, value);
		}
		CodeDomSerializer codeDomSerializer2 = (CodeDomSerializer)manager.GetSerializer(value.GetType().BaseType, typeof(CodeDomSerializer));
		return codeDomSerializer2.Serialize(manager, value);
	}
}
