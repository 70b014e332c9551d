/*
 * Names, as a type-name string, the serializer to use for a type or member. A null or empty name
 * falls back to this namespace's XmlSerializer type.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Xml.Serialization
{
	[AttributeUsage(AttributeTargets.Class 
		| AttributeTargets.Struct 
		| AttributeTargets.Enum
		| AttributeTargets.Property
		| AttributeTargets.Field)]
	internal class XmlSerializerAttribute : Attribute
	{
		private string _xmlSerializerTypeName;

		public XmlSerializerAttribute() { }

		public XmlSerializerAttribute(string typeName)
		{
			_xmlSerializerTypeName = typeName;
		}

		/// <summary>
		/// Stores the assembly-qualified name. A null type leaves the name unset, so the default
		/// serializer's name is reported.
		/// </summary>
		public XmlSerializerAttribute(Type type)
		{
			if (type != null)
				_xmlSerializerTypeName = type.AssemblyQualifiedName;
		}

		public string XmlSerializerTypeName
		{
			get
			{
				// For example, new XmlSerializerAttribute("") reports the assembly-qualified name
				// of XmlSerializer.
				if (_xmlSerializerTypeName == null || _xmlSerializerTypeName == string.Empty)
					return typeof(XmlSerializer).AssemblyQualifiedName;
				return _xmlSerializerTypeName;
			}
		}
	}
}
