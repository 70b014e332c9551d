using System;
using System.Linq;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
using System.Globalization;
namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	/// <summary>
	/// CT_ScRgbColor
	/// </summary>
	internal class CT_ScRgbColor : CT_DMLColorBase, ISupportSetProperty
	{
		/// <summary>
		/// Gets or sets r.
		/// </summary>
		public int R { get; set; }

		/// <summary>
		/// Gets or sets g.
		/// </summary>
		public int G { get; set; }

		/// <summary>
		/// Gets or sets b.
		/// </summary>
		public int B { get; set; }
		
		/// <summary>
		/// Reads from the specified part manager. 
		/// </summary>
		/// <param name="partManager">The part manager to read.</param>
		internal static CT_ScRgbColor Read(XmlPartManagerBase partManager)
		{
			// Each component stays 0 when its attribute is absent, so a bare element reads as
			// black.
			int r = 0;
			int g = 0;
			int b = 0;
			
			foreach (AttributeValue attributeValue in partManager.XmlReadManager.CurrentElementAttributes)
			{
				QualifiedNameInfo attributeName = attributeValue.AttributeName;
				string strict = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
				switch (strict)
				{
					case "r":
					    	// Parsing uses the invariant culture; a non-integer value throws a
					    	// FormatException and aborts the read.
					    	r = int.Parse(attributeValue.Value, CultureInfo.InvariantCulture);
					break;
					case "g":
					    	g = int.Parse(attributeValue.Value, CultureInfo.InvariantCulture);
					break;
					case "b":
					    	b = int.Parse(attributeValue.Value, CultureInfo.InvariantCulture);
					break;
				}
			}
			return new CT_ScRgbColor()
			{
				R = r,
				G = g,
				B = b
			};
		}
	
		/// <summary>
		/// Writes the attributes.
		/// </summary>
		/// <param name="partManager">The part manager to write to.</param>
		/// <param name="r">The red component.</param>
		/// <param name="g">The green component.</param>
		/// <param name="b">The blue component.</param>
		private static void WriteAttributes(XmlPartManagerBase partManager, int r, int g, int b)
		{
			string s;
			// Components are written with the current culture while they are read with the
			// invariant culture, so the two sides only match where the current culture formats
			// integers the invariant way.
			s = r.ToString(System.Globalization.CultureInfo.CurrentCulture);
			partManager.XmlWriteManager.WriteAttribute("r", s);
			s = g.ToString(System.Globalization.CultureInfo.CurrentCulture);
			partManager.XmlWriteManager.WriteAttribute("g", s);
			s = b.ToString(System.Globalization.CultureInfo.CurrentCulture);
			partManager.XmlWriteManager.WriteAttribute("b", s);
		} // void ... WriteAttributes
		
		/// <summary>
		/// Serializes the Part.
		/// </summary>
		/// <param name="partManager">The <see cref="XmlPartManagerBase"/> that owns the <see cref="Part"/>.</param>
		/// <param name="saveManager">.</param>
		/// <param name="writer">The <see cref="XmlWriteManager"/> to write information.</param>
		public override void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer)
		{
			// The start element must be open before WriteAttributes adds r, g and b to it.
			writer.WriteStartElement("http://purl.oclc.org/ooxml/drawingml/main/scrgbClr", "a");

			WriteAttributes(partManager, this.R, this.G, this.B);
			// Transforms held in Group are written as children after the attributes, before the
			// element is closed.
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
			// Values set on this color are passed on to Group, where the transform children live.
			if (this.Group != null)
				this.Group.SetProperty(propId, value);
		}
	} // class CT_ScRgbColor
} // ns XLSX.DML
