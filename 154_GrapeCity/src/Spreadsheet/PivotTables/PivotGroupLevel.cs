/*
 * Writes one group level as a groupLevel element, adding user and customRollUp only when they are
 * true. Its groups are nested under a groups element that records how many there are.
 */
using System.Globalization;
using System.Xml;

namespace GrapeCity.Spreadsheet.PivotTables
{
	internal struct PivotGroupLevel
	{
		//-----------------------------------
		// Fields (Internal)
		//-----------------------------------
		internal string _uniqueName;
		internal string _caption;
		internal bool _user;
		internal bool _customRollUp;
		internal PivotGroup[] _groups;
		internal int _groupLength;

		//-----------------------------------
		// Methods (Internal)
		//-----------------------------------
		internal void Export(XmlWriter writer)
		{
			{		
				CultureInfo ci = SpreadsheetHelper.InvariantCultureInfo;
				
				writer.WriteStartElement("groupLevel");	
				writer.WriteAttributeString("uniqueName",_uniqueName);
				writer.WriteAttributeString("caption",_caption);
				if(_user)
					writer.WriteAttributeString("user","1");
				if(_customRollUp)
					writer.WriteAttributeString("customRollUp","1");
				// The count comes from _groupLength, not from the array size. For example, an
				// array of 8 with _groupLength 3 yields count="3" and three group elements.
				int count = _groupLength;
				writer.WriteStartElement("groups");
					writer.WriteAttributeString("count",count.ToString(ci));
					for(int i =0; i < count; i++)
					{		
						_groups[i].Export(writer);
					}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
	}
}
