using System;
using System.Linq;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;
 
namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	/// <summary>
	/// CT_SystemColor
	/// </summary>
	internal class CT_SystemColor : CT_DMLColorBase, ISupportSetProperty
	{
		/// <summary>
		/// Gets or sets val.
		/// </summary>
		public ST_SystemColorVal Val { get; set; }

		/// <summary>
		/// Gets or sets lastClr.
		/// </summary>
		public ST_HexColorRGB? LastClr { get; set; }

		/// <summary>
		/// Reads from the specified part manager. 
		/// </summary>
		/// <param name="partManager">The part manager to read.</param>
		internal static CT_SystemColor Read(XmlPartManagerBase partManager)
		{			
			// Without a val attribute the system color falls back to the enum default.
			ST_SystemColorVal val = default(ST_SystemColorVal);
			// lastClr stays null when absent, so it is written back only if the file supplied it.
			ST_HexColorRGB? lastClr = null;
			
			foreach (AttributeValue attributeValue in partManager.XmlReadManager.CurrentElementAttributes)
			{
				QualifiedNameInfo attributeName = attributeValue.AttributeName;
				string strict = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
				switch (strict)
				{
					case "val":
					    	// An unrecognised value maps to the enum default instead of throwing.
					    	val = XmlNamespaceDefinitionBase.ParseAttributeEnumValue<ST_SystemColorVal>( attributeValue.Value, default(ST_SystemColorVal) );
					break;
					case "lastClr":
					    	lastClr = ST_HexColorRGB.Parse(attributeValue.Value);
					break;
				}
			}
			return new CT_SystemColor()
			{
				Val = val,
				LastClr = lastClr
			};
		}
	
		/// <summary>
		/// Writes the attributes.
		/// </summary>
		/// <param name="partManager">The part manager to write to.</param>
		/// <param name="val">The system color.</param>
		/// <param name="lastClr">The last computed color.</param>
		private static void WriteAttributes(XmlPartManagerBase partManager, ST_SystemColorVal val, ST_HexColorRGB? lastClr)
		{
			string s;
			s = val.ToString();
			partManager.XmlWriteManager.WriteAttribute("val", s);
			// lastClr is optional, so the attribute is omitted when it has no value.
			if (lastClr.HasValue)
			{
				s = lastClr.Value.ToString();
				partManager.XmlWriteManager.WriteAttribute("lastClr", s);
			}
		} // void ... WriteAttributes
		
		/// <summary>
		/// Serializes the Part.
		/// </summary>
		/// <param name="partManager">The <see cref="XmlPartManagerBase"/> that owns the <see cref="Part"/>.</param>
		/// <param name="saveManager">.</param>
		/// <param name="writer">The <see cref="XmlWriteManager"/> to write information.</param>
		public override void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer)
		{
			// The element is opened first so val and lastClr are attached to it.
			writer.WriteStartElement("http://purl.oclc.org/ooxml/drawingml/main/sysClr", "a");

			WriteAttributes(partManager, this.Val, this.LastClr);
			if (this.Group != null)
				this.Group.Save(partManager, saveManager, writer, null);
			writer.WriteEndElement();

		} // void ... Save

		/// <summary>
		/// Sets the specified <see cref="ElementPropertyIds">Property Id</see> to the specified <see cref="Object"/> value on the specified object.
		/// </summary>
		/// <param name="propId"><see cref="ElementPropertyIds">Property Id</see> of the property to set.</param>
		/// <param name="value"><see cref="Object"/> value to set.</param>
		public void SetProperty(ElementPropertyIds propId, object value)
		{
			// Values are passed to Group, which stores the transform children.
			if (this.Group != null)
				this.Group.SetProperty(propId, value);
		}
	} // class CT_SystemColor
} // ns XLSX.DML
