using System;
using System.Linq;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
 
namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	/// <summary>
	/// CT_SRgbColor_DML
	/// </summary>
	internal class CT_SRgbColor_DML : CT_DMLColorBase, ISupportSetProperty
	{
		/// <summary>
		/// Gets or sets val.
		/// </summary>
		public ST_HexColorRGB Val { get; set; }

		/// <summary>
		/// Reads from the specified part manager. 
		/// </summary>
		/// <param name="partManager">The part manager to read.</param>
		internal static CT_SRgbColor_DML Read(XmlPartManagerBase partManager)
		{			
			// A missing val attribute leaves the color as ST_HexColorRGB.Empty rather than failing
			// the read.
			ST_HexColorRGB val = ST_HexColorRGB.Empty;
			
			// Attributes are matched by their strict qualified name, so transitional and strict
			// documents reach the same case; unknown attributes are ignored.
			foreach (AttributeValue attributeValue in partManager.XmlReadManager.CurrentElementAttributes)
			{
				QualifiedNameInfo attributeName = attributeValue.AttributeName;
				string strict = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
				switch (strict)
				{
					case "val":
					    	// If val appears more than once, the last occurrence wins.
					    	val = ST_HexColorRGB.Parse(attributeValue.Value);
					break;
				}
			}
			return new CT_SRgbColor_DML()
			{
				Val = val
			};
		}
	
		/// <summary>
		/// Writes the attributes.
		/// </summary>
		/// <param name="partManager">The part manager to write to.</param>
		/// <param name="val">The color value.</param>
		private static void WriteAttributes(XmlPartManagerBase partManager, ST_HexColorRGB val)
		{
			string s;
			// val is always written, even when it was never read and still holds Empty.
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
			// The start element must be written before the attributes, because WriteAttributes
			// adds them to the currently open element.
			writer.WriteStartElement("http://purl.oclc.org/ooxml/drawingml/main/srgbClr", "a");

			WriteAttributes(partManager, this.Val);
			// Color transforms in Group are written as child elements after the attributes and
			// before the element is closed.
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
			// Property values are forwarded to Group, which holds the color transforms read from
			// child elements.
			if (this.Group != null)
				this.Group.SetProperty(propId, value);
		}
	} // class CT_SRgbColor_DML
} // ns XLSX.DML
