using System;
using System.Linq;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;
 
namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	/// <summary>
	/// CT_SchemeColor_DML
	/// </summary>
	internal class CT_SchemeColor_DML : CT_DMLColorBase, ISupportSetProperty
	{
		/// <summary>
		/// Gets or sets val.
		/// </summary>
		public ST_SchemeColorVal Val { get; set; }

		/// <summary>
		/// Reads from the specified part manager. 
		/// </summary>
		/// <param name="partManager">The part manager to read.</param>
		internal static CT_SchemeColor_DML Read(XmlPartManagerBase partManager)
		{			
			// A missing val attribute leaves the scheme color at the enum default.
			ST_SchemeColorVal val = default(ST_SchemeColorVal);
			
			foreach (AttributeValue attributeValue in partManager.XmlReadManager.CurrentElementAttributes)
			{
				QualifiedNameInfo attributeName = attributeValue.AttributeName;
				string strict = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
				switch (strict)
				{
					case "val":
					    	// Unrecognised scheme color names fall back to the enum default rather
					    	// than throwing.
					    	val = XmlNamespaceDefinitionBase.ParseAttributeEnumValue<ST_SchemeColorVal>( attributeValue.Value, default(ST_SchemeColorVal) );
					break;
				}
			}
			return new CT_SchemeColor_DML()
			{
				Val = val
			};
		}
	
		/// <summary>
		/// Writes the attributes.
		/// </summary>
		/// <param name="partManager">The part manager to write to.</param>
		/// <param name="val">The scheme color.</param>
		public static void WriteAttributes(XmlPartManagerBase partManager, ST_SchemeColorVal val)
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
			writer.WriteStartElement("http://purl.oclc.org/ooxml/drawingml/main/schemeClr", "a");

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
			// Values set on this color are passed to Group, which holds its transforms.
			if (this.Group != null)
				this.Group.SetProperty(propId, value);
		}
		
		/// <summary>
		/// Builds a scheme color with optional luminance modulation and offset; a null argument
		/// adds no transform.
		/// </summary>
		public static CT_SchemeColor_DML Create(ST_SchemeColorVal val, double? lumMod = null, double? lumOff = null)
		{
			CT_SchemeColor_DML color = new CT_SchemeColor_DML() { Val = val };
			if ( lumMod.HasValue)
			{
				// Group is created on first access, so setting LumMod here needs no null check.
				color.Group.LumMod = new CT_Percentage() { Value = (ST_Percentage)lumMod.Value };
			}
			if ( lumOff.HasValue)
			{
				color.Group.LumOff = new CT_Percentage() { Value = (ST_Percentage)lumOff.Value };
			}
			return color;
		}
	} // class CT_SchemeColor_DML
} // ns XLSX.DML
