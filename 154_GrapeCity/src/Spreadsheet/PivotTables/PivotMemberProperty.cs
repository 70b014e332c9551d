/*
 * Describes one member property of a hierarchy and writes it as an mp element. Its three display
 * flags are packed into _options as bits, and each one is always written explicitly as "1" or "0".
 */
using System.Globalization;
using System.Xml;

namespace GrapeCity.Spreadsheet.PivotTables
{
	internal struct PivotMemberProperty
	{
		//-----------------------------------
		// Internal Constants
		//-----------------------------------
		internal const sbyte SHOW_CELL = 1;
		internal const sbyte SHOW_TOOLTIP = 2;
		internal const sbyte SHOW_AS_CAPTION = 4;
		//-----------------------------------
		// Fields (Internal)
		//-----------------------------------
		internal string _name;
		internal int _nameLength;
		internal int _propNameCharacterIndex;
		internal int _propNameLength;
		internal int _level;
		internal int _field;
		internal sbyte _options;
			

		//-----------------------------------
		// Methods (Internal)
		//-----------------------------------
		internal void Export(XmlWriter writer)
		{						
			{		
				CultureInfo ci = SpreadsheetHelper.InvariantCultureInfo;
				
				writer.WriteStartElement("mp");				
				writer.WriteAttributeString("name",_name);
				writer.WriteAttributeString("showCell",(_options & SHOW_CELL) != 0?"1":"0");
				writer.WriteAttributeString("showTip",(_options & SHOW_TOOLTIP) != 0?"1":"0");
				writer.WriteAttributeString("showAsCaption",(_options & SHOW_AS_CAPTION) != 0?"1":"0");
				writer.WriteAttributeString("nameLen",_nameLength.ToString());
				writer.WriteAttributeString("pPos",_propNameCharacterIndex.ToString(ci));
				writer.WriteAttributeString("pLen",_propNameLength.ToString(ci));
				writer.WriteAttributeString("level",_level.ToString(ci));
				writer.WriteAttributeString("field",_field.ToString(ci));
				writer.WriteEndElement();
			}
		}
	}
}
