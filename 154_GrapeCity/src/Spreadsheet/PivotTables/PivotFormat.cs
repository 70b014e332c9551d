/*
 * Pairs a pivot area with a differential format index and an optional action, and writes them as a
 * format element whose child content is the area's own XML.
 */
using System.Globalization;
using System.Xml;

namespace GrapeCity.Spreadsheet.PivotTables
{
	internal class PivotFormat
	{
		//-----------------------------------
		// Fields (Internal)
		//-----------------------------------
		internal PivotArea _pivotArea;
		internal PivotFormatAction _action;
		int _dxfId;		
		//-----------------------------------
		// Methods (Internal)
		//-----------------------------------
		internal void Export(XmlWriter writer)
		{		
			CultureInfo ci = SpreadsheetHelper.InvariantCultureInfo;
			writer.WriteStartElement("format");
			// action is left out when it is None; otherwise the enum name is written through
			// ToString.
			if(_action!=PivotFormatAction.None)
			{
				writer.WriteAttributeString("action",_action.ToString());
			}
			writer.WriteAttributeString("dxfId",_dxfId.ToString(ci));
				// _pivotArea must be set before Export, because its XML is written here as child
				// content.
				_pivotArea.Export(writer);
			writer.WriteEndElement();
		}

		internal PivotFormat Clone()
		{
			// The new format takes the same style index and action.
			return new PivotFormat(){DxfId = this._dxfId, _action = this._action};
		}

		//-----------------------------------
		// Properties (Internal)
		//-----------------------------------
		internal int DxfId
		{
			set { _dxfId = value; }
			get { return _dxfId; }
		}
	}
}
