/*
 * Writes one group member as a groupMember element with its unique name, adding group="1" only
 * when the member is itself a group.
 */
using System.Xml;

namespace GrapeCity.Spreadsheet.PivotTables
{
	internal struct PivotGroupMember
	{
		//-----------------------------------
		// Fields (Internal)
		//-----------------------------------
		internal string _uniqueName;
		internal bool _group;

		//-----------------------------------
		// Methods (Internal)
		//-----------------------------------
		internal void Export(XmlWriter writer)
		{		
			writer.WriteStartElement("groupMember");	
			writer.WriteAttributeString("uniqueName",_uniqueName);
			if(_group)
				writer.WriteAttributeString("group","1");
			writer.WriteEndElement();
		}
	}
}
