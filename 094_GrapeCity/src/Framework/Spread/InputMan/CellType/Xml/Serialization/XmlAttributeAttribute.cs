/*
 * Marks a field or property to be written as an XML attribute, with an optional name, namespace,
 * overriding type and order. MemberAnalysis reads its Type and Order only when no content or
 * element marker is present.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Xml.Serialization
{
	[AttributeUsage(AttributeTargets.Field 
		| AttributeTargets.Property )]
	internal class XmlAttributeAttribute : Attribute
	{
		private string _attributeName;
		private string _namespace;
		private Type _type;
		private int _order;
		
		public XmlAttributeAttribute() { }

		public XmlAttributeAttribute(string attributeName)
		{
			_attributeName = attributeName;
		}

		public XmlAttributeAttribute(Type type)
		{
			_type = type;
		}

		public XmlAttributeAttribute(string attributeName, Type type)
		{
			_attributeName = attributeName;
			_type = type;
		}

		public string AttributeName
		{
			get { return _attributeName; }
			set { _attributeName = value; }
		}

		public string Namespace
		{
			get { return _namespace; }
			set { _namespace = value; }
		}

		public Type Type
		{
			get { return _type; }
			set { _type = value; }
		}

		/// <summary>
		/// Defaults to 0, the same value MemberAnalysis.Order gives for unmarked members.
		/// </summary>
		public int Order
		{
			get { return _order; }
			set { _order = value; }
		}
	}
}
