/*
 * Marks a field or property to be written as a child XML element, with an optional name,
 * namespace, overriding type, order, indicator and read-only flag. MemberAnalysis consults it
 * after a content marker and before an attribute marker.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Xml.Serialization
{
	[AttributeUsage(AttributeTargets.Field 
		| AttributeTargets.Property )]
	internal class XmlElementAttribute : Attribute
	{
		private string _elementName;
		private string _namespace;
		private Type _type;
		private int _order;
		/// <summary>
		/// Left unset, this holds the XmlIndicator zero value.
		/// </summary>
		private XmlIndicator _indicator;
		private bool _forceAsReadOnly;
		
		public XmlElementAttribute() { }

		public XmlElementAttribute(string elementName)
		{
			_elementName = elementName;
		}

		/// <summary>
		/// A type given here replaces the member's declared type in MemberAnalysis.Type.
		/// </summary>
		public XmlElementAttribute(Type type)
		{
			_type = type;
		}

		public XmlElementAttribute(string elementName, Type type)
		{
			_elementName = elementName;
			_type = type;
		}

		public string ElementName
		{
			get { return _elementName; }
			set { _elementName = value; }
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

		public int Order
		{
			get { return _order; }
			set { _order = value; }
		}

		public XmlIndicator Indicator
		{
			get { return _indicator; }
			set { _indicator = value; }
		}

		public bool ForceAsReadOnly
		{
			get { return _forceAsReadOnly; }
			set { _forceAsReadOnly = value; }
		}
	}
}
