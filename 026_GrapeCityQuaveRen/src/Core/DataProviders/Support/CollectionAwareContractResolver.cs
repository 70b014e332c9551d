using System.Collections;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	/// <summary>
	/// Serializes the generated JSON schema: members named by their data contract, and collections
	/// written only when they hold items (written from its caller, JsonSchemaGenerator).
	/// </summary>
	internal sealed class CollectionAwareContractResolver : DefaultContractResolver
	{
		public static readonly CollectionAwareContractResolver Instance = new CollectionAwareContractResolver();

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty property = base.CreateProperty(member, memberSerialization);
			if (typeof(IEnumerable).IsAssignableFrom(property.PropertyType) && property.PropertyType != typeof(string))
			{
				Newtonsoft.Json.Serialization.IValueProvider values = property.ValueProvider;
				property.ShouldSerialize = target => values.GetValue(target) is IEnumerable items && items.GetEnumerator().MoveNext();
			}
			return property;
		}
	}
}
