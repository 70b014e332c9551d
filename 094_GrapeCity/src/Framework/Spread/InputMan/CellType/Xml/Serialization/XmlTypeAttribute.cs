/*
 * Gives XML naming for a class, struct or enum: a type name, namespace, type and indicator, all
 * optional. Unlike the member markers, it has no Order.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Xml.Serialization
{
	[AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class | AttributeTargets.Enum)]
	internal class XmlTypeAttribute : Attribute
	{
		private string _typeName;
		private string _namespace;
		private Type _type;
		private XmlIndicator _indicator;

		public XmlTypeAttribute() { }

		/// <summary>
		/// Only TypeName is set by a constructor. The other values come from named arguments where
		/// the attribute is applied.
		/// </summary>
		public XmlTypeAttribute(string typeName)
		{
			_typeName = typeName;
		}

		public string Namespace
		{
			get { return _namespace; }
			set { _namespace = value; }
		}

		public string TypeName
		{
			get { return _typeName; }
			set { _typeName = value; }
		}

		public Type Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public XmlIndicator Indicator
		{
			get { return _indicator; }
			set { _indicator = value; }
		}
	}
}
