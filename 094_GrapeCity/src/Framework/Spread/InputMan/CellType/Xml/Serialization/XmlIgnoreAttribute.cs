/*
 * Marker with no settings, allowed only on fields and properties.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Xml.Serialization
{
	[AttributeUsage(AttributeTargets.Field
		| AttributeTargets.Property)]
	internal class XmlIgnoreAttribute : Attribute
	{
		public XmlIgnoreAttribute() { }
	}
}
