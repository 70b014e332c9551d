/*
 * Caches reflection results per type for the XML serializer: its marker analysis, its public
 * instance fields and properties, its type converter and whether it can be built without
 * arguments. GetTypeAnalysis hands out one shared instance per Type from a static dictionary, and
 * each instance fills its properties lazily on first read. The static helpers filter attribute
 * arrays by type and choose an attribute or serializer, preferring a member-level
 * AttributeAnalysis over the type's own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Xml.Serialization
{
	internal class TypeAnalysis
	{
		/// <summary>
		/// This class never removes entries, so every analysed type stays cached for the life of
		/// the process.
		/// </summary>
		private static Dictionary<Type, TypeAnalysis> _typeAnalyses = new Dictionary<Type, TypeAnalysis>();

		public static TypeAnalysis GetTypeAnalysis(Type type)
		{
			TypeAnalysis typeAnalysis;
			if (!_typeAnalyses.TryGetValue(type, out typeAnalysis))
			{
				typeAnalysis = new TypeAnalysis(type);
				_typeAnalyses.Add(type, typeAnalysis);
			}
			return typeAnalysis;
		}

		/// <summary>
		/// Returns an empty array, never null, for a null type or empty input. Matches keep their
		/// input order, and null elements never match.
		/// </summary>
		public static object[] Select(object[] objs, Type type)
		{
			if (type == null || objs == null || objs.Length == 0)
				return new object[]{};
			List<object> result = new List<object>();
			for (int i = 0; i < objs.Length; i++)
			{
				if (type.IsInstanceOfType(objs[i]))
					result.Add(objs[i]);
			}
			return result.ToArray();
		}

		public static object SelectFirst(object[] objs, Type type)
		{
			if (type == null || objs == null || objs.Length == 0)
				return null;
			for (int i = 0; i < objs.Length; i++)
			{
				if (type.IsInstanceOfType(objs[i]))
					return objs[i];
			}
			return null;
		}

		/// <summary>
		/// Member-level markers take precedence. Otherwise the first matching attribute declared on
		/// the type or inherited by it is returned, or null if there is none.
		/// </summary>
		public static object GetAttribute(Type attributeType, TypeAnalysis typeAnalysis, AttributeAnalysis customAttributeAnalysis)
		{
			if (customAttributeAnalysis != null)
			{
				object[] attrs = TypeAnalysis.Select(customAttributeAnalysis.Attributes, attributeType);
				if (attrs != null && attrs.Length > 0)
					return attrs[0];
			}
			{
				object[] attrs = typeAnalysis.Type.GetCustomAttributes(attributeType, true);
				if (attrs != null && attrs.Length > 0)
					return attrs[0];
			}
			return null;
		}

		/// <summary>
		/// A serializer set on the member overrides the one derived from the type.
		/// </summary>
		public static XmlSerializer GetXmlSerializer(TypeAnalysis typeAnalysis, AttributeAnalysis customAttributeAnalysis)
		{
			if (customAttributeAnalysis != null && customAttributeAnalysis.XmlSerializer != null)
				return customAttributeAnalysis.XmlSerializer;
			return typeAnalysis.XmlSerializer;
		}

		private Type _type;
		private TypeAttributeAnalysis _attributeAnalysis;
		private MemberAnalysis[] _membersAnalysis;

		public TypeAnalysis(Type type)
		{
			_type = type;
		}

		public Type Type
		{
			get { return _type; }
		}

		public TypeAttributeAnalysis AttributeAnalysis
		{
			get
			{
				if (_attributeAnalysis == null)
				{
					_attributeAnalysis = new TypeAttributeAnalysis(_type);
				}
				return _attributeAnalysis;
			}
		}

		public MemberAnalysis[] MembersAnalysis
		{
			get
			{
				if (_membersAnalysis == null)
				{
					// Only public instance members are requested. The loop below keeps just the
					// fields and the non-indexer properties.
					MemberInfo[] memberInfos = _type.GetMembers(BindingFlags.Public
						| BindingFlags.Instance
						| BindingFlags.GetField | BindingFlags.SetField
						| BindingFlags.GetProperty | BindingFlags.SetProperty);
					List<MemberAnalysis> memberAnalysisList = new List<MemberAnalysis>();
					for (int i = 0; i < memberInfos.Length; i++)
					{
						MemberInfo memberInfo = memberInfos[i];
						if (memberInfo is PropertyInfo)
						{
							if ((memberInfo as PropertyInfo).IsSpecialName 
								|| (memberInfo as PropertyInfo).GetIndexParameters().Length > 0)
								continue;
						}
						else if (memberInfo is FieldInfo)
						{
							if ((memberInfo as FieldInfo).IsSpecialName )
								continue;
						}
						else
							continue;
						memberAnalysisList.Add(new MemberAnalysis(memberInfo));
					}
					// Sorting by name places same-named members side by side, for example a
					// property redeclared with new in a derived class next to the base one, so the
					// pass below can keep one of them.
					memberAnalysisList.Sort(delegate(MemberAnalysis x, MemberAnalysis y) { return string.Compare(x.MemberInfo.Name, y.MemberInfo.Name); });
					for (int i = 1; i < memberAnalysisList.Count; i++)
					{
						if (memberAnalysisList[i - 1].MemberInfo.Name == memberAnalysisList[i].MemberInfo.Name)
						{
							// When the earlier entry's declaring type is a base of the later
							// one's, the earlier entry is dropped, which keeps the more derived
							// declaration. Otherwise the later entry is dropped.
							if (memberAnalysisList[i - 1].MemberInfo.DeclaringType.IsAssignableFrom(memberAnalysisList[i].MemberInfo.DeclaringType))
								memberAnalysisList.RemoveAt(i - 1);
							else
								memberAnalysisList.RemoveAt(i);
							// Steps back so the entry now at i is compared with its new neighbour.
							// A run of three same-named members therefore collapses to one.
							i--;
						}
					}
					_membersAnalysis = memberAnalysisList.ToArray();
				}
				return _membersAnalysis;
			}
		}

		private TypeConverter _typeConverter;
		public TypeConverter TypeConverter
		{
			get
			{
				if (_typeConverter == null)
				{
					_typeConverter = this.AttributeAnalysis.TypeConverter;
					// Falls back to TypeDescriptor's converter when the type's markers supply
					// none.
					if (_typeConverter == null)
					{
						_typeConverter = TypeDescriptor.GetConverter(Type);
					}
				}
				return _typeConverter;
			}
		}

		public XmlSerializer XmlSerializer
		{
			get
			{
				return this.AttributeAnalysis.XmlSerializer;
			}
		}


		/// <summary>
		/// Holds three states: 0 means not yet checked, 1 means it has one and -1 means it lacks
		/// one. This way a negative answer is also cached.
		/// </summary>
		private int _hasDefaultContructor;
		public bool HasDefaultConstructor
		{
			get
			{
				if (_hasDefaultContructor == 0)
				{
					// Value types always count, even without a declared constructor.
					// GetConstructor with an empty array finds only a public parameterless
					// constructor.
					if (_type.IsValueType || _type.GetConstructor(new Type[0]) != null)
						_hasDefaultContructor = 1;
					else
						_hasDefaultContructor = -1;
				}
				return _hasDefaultContructor == 1;
			}
		}
	}
}
