/*
 * Writes one group of a group level as a group element. The element carries the group's naming and
 * id attributes, followed by a groupMembers list in which each member writes itself.
 */
using System.Globalization;
using System.Xml;

namespace GrapeCity.Spreadsheet.PivotTables
{
	internal struct PivotGroup
	{
		//-----------------------------------
		// Fields (Internal)
		//-----------------------------------
		internal string _name;
		internal string _uniqueName;
		internal string _caption;
		internal string _uniqueParent;
		internal  int _id;
		internal PivotGroupMember[] _groupMembers; 
		internal int _groupMemberLength;
		//-----------------------------------
		// Methods (Internal)
		//-----------------------------------
		internal void Export(XmlWriter writer)
		{
			{		
				CultureInfo ci = SpreadsheetHelper.InvariantCultureInfo;
				
				writer.WriteStartElement("group");	
				writer.WriteAttributeString("uniqueName",_uniqueName);
				writer.WriteAttributeString("name",_name);
				writer.WriteAttributeString("caption",_caption);
				writer.WriteAttributeString("uniqueParent",_uniqueParent);
				writer.WriteAttributeString("id",_id.ToString(ci));	
				
				// Only the first _groupMemberLength entries are exported, so _groupMembers must
				// hold at least that many. Unlike the groups list in PivotGroupLevel, no count
				// attribute is written.
				int count = _groupMemberLength;
				writer.WriteStartElement("groupMembers");
					for(int i =0; i < count; i++)
					{		
						_groupMembers[i].Export(writer);
					}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
	}
}
