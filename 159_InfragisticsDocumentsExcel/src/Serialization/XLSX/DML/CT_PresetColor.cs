using System;
using System.Linq;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;
 
namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	/// <summary>
	/// CT_PresetColor
	/// </summary>
	internal class CT_PresetColor : CT_DMLColorBase, ISupportSetProperty
	{
		/// <summary>
		/// Gets or sets val.
		/// </summary>
		public ST_PresetColorVal Val { get; set; }

		/// <summary>
		/// Reads from the specified part manager. 
		/// </summary>
		/// <param name="partManager">The part manager to read.</param>
		internal static CT_PresetColor Read(XmlPartManagerBase partManager)
		{			
			// Without a val attribute the preset color is the enum default.
			ST_PresetColorVal val = default(ST_PresetColorVal);
			
			foreach (AttributeValue attributeValue in partManager.XmlReadManager.CurrentElementAttributes)
			{
				QualifiedNameInfo attributeName = attributeValue.AttributeName;
				string strict = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
				switch (strict)
				{
					case "val":
					    	// An unknown preset name falls back to the enum default instead of
					    	// failing.
					    	val = XmlNamespaceDefinitionBase.ParseAttributeEnumValue<ST_PresetColorVal>( attributeValue.Value, default(ST_PresetColorVal) );
					break;
				}
			}
			return new CT_PresetColor()
			{
				Val = val
			};
		}
	
		/// <summary>
		/// Writes the attributes.
		/// </summary>
		/// <param name="partManager">The part manager to write to.</param>
		/// <param name="val">The preset color.</param>
		public static void WriteAttributes(XmlPartManagerBase partManager, ST_PresetColorVal val)
		{
			string s;
			s = val.ToString();
			partManager.XmlWriteManager.WriteAttribute("val", s);
		} // void ... WriteAttributes
		
		/// <summary>
		/// Serializes the Part.
		/// </summary>
		/// <param name="partManager">The <see cref="XmlPartManagerBase"/> that owns the <see cref="Part"/>.</param>
		/// <param name="saveManager">.</param>
		/// <param name="writer">The <see cref="XmlWriteManager"/> to write information.</param>
		public override void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer)
		{
			// The element is opened first so the val attribute is attached to it.
			writer.WriteStartElement("http://purl.oclc.org/ooxml/drawingml/main/prstClr", "a");

			WriteAttributes(partManager, this.Val);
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
			// Values set on this color are forwarded to Group, which keeps its transforms.
			if (this.Group != null)
				this.Group.SetProperty(propId, value);
		}
	} // class CT_PresetColor
} // ns XLSX.DML
