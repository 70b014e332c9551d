using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// Make data contract serializer easy to support .Net Native
	/// </summary>
	[Browsable(false)]
	public class SpreadSerializerHelper  
	{
		/// <summary>
		/// SpreadDataContractResolver to resolve the type name
		/// </summary>
		public static DataContractResolver DataContractResolver = new SpreadDataContractResolver();
	}
	/// <summary>
	/// Provides a strategy for mapping (resolving) Common Language Runtime types to data contract names and namespaces to support .Net Native
	/// </summary>
	class SpreadDataContractResolver : DataContractResolver
	{
		private static readonly Dictionary<string, Type> knownTypes = new Dictionary<string, Type>();
		private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		static SpreadDataContractResolver()
		{
			AddKnownType("Object[]", typeof(Object[]));
			AddKnownType("String[]", typeof(String[]));
			AddKnownType("Int32[]", typeof(Int32[]));
			AddKnownType("Byte[]", typeof(Byte[]));
			AddKnownType("Float[]", typeof(Single[]));
			AddKnownType("Double[]", typeof(Double[]));
		}
		private static void AddKnownType(string key, Type type)
		{
			if (!knownTypes.ContainsKey(key))
			{
				knownTypes.Add(key, type);
			}
		}
		private static bool IsAllowedType(Type type, Type declaredType)
		{
			if (declaredType != null && !declaredType.IsAssignableFrom(type))
			{
				return false;
			}
			return type.IsSerializable
				|| type.IsDefined(typeof(DataContractAttribute), false)
				|| type.IsDefined(typeof(CollectionDataContractAttribute), false);
		}
		/// <summary>
		/// Maps a data contract type name and data contract namespace to a Common Language Runtime (CLR) type.
		/// </summary>
		/// <param name="typeName">The XmlTags::localname value in the data contract.</param>
		/// <param name="typeNamespace">The XmlTags::undefined value in the data contract.</param>
		/// <param name="declaredType">The declared type of the serialized data.</param>
		/// <param name="knownTypeResolver">A default known type resolver that wraps the data contract resolver.</param>
		/// <returns>A Type object that corresponds to the data contract type name.</returns>
		public override Type ResolveName(string typeName, string typeNamespace, Type declaredType, DataContractResolver knownTypeResolver)
		{
			Type type;
			if (knownTypes.TryGetValue(typeName, out type))
			{
				return type;
			}
			var cacheKey = typeNamespace + "." + typeName;
			if (typeCache.TryGetValue(cacheKey, out type))
			{
				if (type != null)
				{
					return type;
				}
				return knownTypeResolver.ResolveName(typeName, typeNamespace, declaredType, knownTypeResolver);
			}
			if (typeNamespace.Contains("/"))
			{
				var nList = typeNamespace.Split('/');
				var assemblyName = nList[0];
				typeNamespace = nList[1];
				var assembly = Assembly.Load(assemblyName);

				if (assembly != null)
				{
					var fullName = typeNamespace + "." + typeName;
					type = assembly.GetType(fullName); 
					if (type != null && IsAllowedType(type, declaredType))
					{
						typeCache.Add($"{assemblyName}/{type.Namespace}.{type.Name}", type);
						return type;
					}
				}
				typeCache.Add(cacheKey, null);
			}
            else
            {
                typeCache.Add(cacheKey, null);
            }
			return knownTypeResolver.ResolveName(typeName, typeNamespace, declaredType, knownTypeResolver);
		}

		/// <summary>
		/// Attempts to map a runtime (CLR) type, declared type, or data contract namespace to a data contract type name and namespace.
		/// </summary>
		/// <param name="type">The Type to resolve.</param>
		/// <param name="declaredType">The declared type of an object, which could be different than the Type.</param>
		/// <param name="knownTypeResolver">A default known type resolver that wraps the data contract resolver.</param>
		/// <param name="typeName">When this method returns, contains the XmlTags::localname value for the data contract type. This value might be empty if no data contract type name could be mapped to the Common Language Runtime type.</param>
		/// <param name="typeNamespace">When this method returns, contains the XmlTags::undefined value in the data contract. This value might be empty if no data contract namespace could be mapped to the Common Language Runtime type or CLR namespace.</param>
		/// <returns>true if the type and declared type were successfully resolved; otherwise, false.</returns>
		public override bool TryResolveType(Type type, Type declaredType, DataContractResolver knownTypeResolver, out XmlDictionaryString typeName, out XmlDictionaryString typeNamespace)
		{
			XmlDictionary dic = new XmlDictionary();
			var fullName = type.FullName;
			int index = fullName.LastIndexOf('.');
			if (index != -1)
			{
				fullName = fullName.Substring(index + 1);
			}
			typeName = dic.Add(fullName);
			typeNamespace = dic.Add(type.Assembly.GetName().Name + "/" + (type.Namespace != null ? type.Namespace : string.Empty));
			return true;
		}
	}
}
