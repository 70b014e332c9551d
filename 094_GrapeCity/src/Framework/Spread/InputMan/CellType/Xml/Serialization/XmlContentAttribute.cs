/*
 * Marks a field or property as element content. MemberAnalysis checks this marker before the
 * element and attribute markers, so its Type and Order win.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Xml.Serialization
{
	[AttributeUsage(AttributeTargets.Field 
		| AttributeTargets.Property )]
	internal class XmlContentAttribute : Attribute
	{
		private Type _type;
		private int _order;

		public XmlContentAttribute() { }

		public XmlContentAttribute(Type type)
		{
			_type = type;
		}

		public Type Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public int Order
		{
			get { return _order; }
			set { _order = value; }
		}
	}
}
