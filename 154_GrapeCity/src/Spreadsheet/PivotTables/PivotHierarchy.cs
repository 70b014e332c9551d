/*
 * Holds the settings of one pivot hierarchy and writes them as a pivotHierarchy element. Option
 * flags are written only where they differ from DEAULT_OPTIONS, followed by the caption. After
 * that come a counted mps list, in which each member property writes itself, and a counted members
 * list tagged with one level.
 */
using System.Globalization;
using System.Xml;

namespace GrapeCity.Spreadsheet.PivotTables
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCOP.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Reviewed. Suppression is OK here.")]
	internal struct PivotHierarchy
	{
		/// <summary>
		/// The flags Export treats as on by default; an attribute for one of them is written only
		/// when that flag is cleared.
		/// </summary>
		internal const PivotHierarchyOptions DEAULT_OPTIONS = PivotHierarchyOptions.ShowInFieldList
					| PivotHierarchyOptions.DragToRow
					| PivotHierarchyOptions.DragToCol
					| PivotHierarchyOptions.DragToPage
					| PivotHierarchyOptions.DragOff;

		//-----------------------------------
		// Fields (Internal)
		//-----------------------------------
		internal string _caption;
		internal PivotMemberProperty[] _memberProperties;
		internal string[] _members;		
		internal int _memberPropertyLength;
		internal int _memberLength;
		internal int _memberLevel;
		internal PivotHierarchyOptions _options;


		//-----------------------------------
		// Methods (Internal)
		//-----------------------------------
		internal void Export(XmlWriter writer)
		{
			{		
				CultureInfo ci = SpreadsheetHelper.InvariantCultureInfo;				
				writer.WriteStartElement("pivotHierarchy");			
				// Flags outside DEAULT_OPTIONS are written as "1" when set, and flags inside it as
				// "0" when cleared, so a value equal to DEAULT_OPTIONS writes none of them. For
				// example, DEAULT_OPTIONS | Outline writes only outline="1", while an _options of
				// 0 writes the five "0" attributes.
				if((_options & PivotHierarchyOptions.Outline) != 0)
				{
					writer.WriteAttributeString("outline","1");
				}
				if((_options & PivotHierarchyOptions.MultipleItemSelectionAllowed) != 0)
				{
					writer.WriteAttributeString("multipleItemSelectionAllowed","1");
				}
				if((_options & PivotHierarchyOptions.SubtotalTop) != 0)
				{
					writer.WriteAttributeString("subtotalTop","1");
				}
				if((_options & PivotHierarchyOptions.ShowInFieldList) == 0)
				{
					writer.WriteAttributeString("showInFieldList","0");
				}
				if((_options & PivotHierarchyOptions.DragToRow) == 0)
				{
					writer.WriteAttributeString("dragToRow","0");
				}
				if((_options & PivotHierarchyOptions.DragToCol) == 0)
				{
					writer.WriteAttributeString("dragToCol","0");
				}
				if((_options & PivotHierarchyOptions.DragToPage) == 0)
				{
					writer.WriteAttributeString("dragToPage","0");
				}
				if((_options & PivotHierarchyOptions.DragToData) != 0)
				{
					writer.WriteAttributeString("dragToData","1");
				}
				if((_options & PivotHierarchyOptions.DragOff) == 0)
				{
					writer.WriteAttributeString("dragOff","0");
				}
				if((_options & PivotHierarchyOptions.IncludeNewItemsInFilter) != 0)
				{
					writer.WriteAttributeString("includeNewItemsInFilter","1");
				}

				// caption is written after the flags but before mps, because attributes must
				// precede any child element.
				writer.WriteAttributeString("caption",_caption);					
				writer.WriteStartElement("mps");
					// Counts come from the length fields rather than the arrays, so only the
					// leading entries are written and counted.
					int count = _memberPropertyLength;
					writer.WriteAttributeString("count",count.ToString(ci));
					for(int i =0; i < count; i++)
					{		
						_memberProperties[i].Export(writer);
					}
				writer.WriteEndElement();

				writer.WriteStartElement("members");
					count = _memberLength;
					writer.WriteAttributeString("count",count.ToString(ci));
					// level is written once for the whole members list, not for each member.
					writer.WriteAttributeString("level",_memberLevel.ToString(ci));
					for(int i =0; i < count; i++)
					{		
						string name = _members[i];
						writer.WriteStartElement("member");
						writer.WriteAttributeString("name",name);
						writer.WriteEndElement();
					}
				writer.WriteEndElement();

				writer.WriteEndElement();//pivotHierarchy				
			}
		}
	}
}
