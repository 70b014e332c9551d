using System;
using System.Linq;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
using System.Globalization;
namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	/// <summary>
	/// CT_HslColor
	/// </summary>
	internal class CT_HslColor : CT_DMLColorBase, ISupportSetProperty
	{
		/// <summary>
		/// Gets or sets hue.
		/// </summary>
		public int H { get; set; }

		/// <summary>
		/// Gets or sets sat.
		/// </summary>
		public int S { get; set; }

		/// <summary>
		/// Gets or sets lum.
		/// </summary>
		public int L { get; set; }
		
		/// <summary>
		/// Reads from the specified part manager. 
		/// </summary>
		/// <param name="partManager">The part manager to read.</param>
		internal static CT_HslColor Read(XmlPartManagerBase partManager)
		{
			// Hue, saturation and luminance each default to 0 when their attribute is missing.
			int h = 0;
			int l = 0;
			int s = 0;
			
			foreach (AttributeValue attributeValue in partManager.XmlReadManager.CurrentElementAttributes)
			{
				QualifiedNameInfo attributeName = attributeValue.AttributeName;
				string strict = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
				switch (strict)
				{
					case "hue":
					    	// A value that is not an integer makes int.Parse throw, ending the
					    	// read of this element.
					    	h = int.Parse(attributeValue.Value, CultureInfo.InvariantCulture);
					break;
					case "sat":
					    	s = int.Parse(attributeValue.Value, CultureInfo.InvariantCulture);
					break;
					case "lum":
					    	l = int.Parse(attributeValue.Value, CultureInfo.InvariantCulture);
					break;
				}
			}
			return new CT_HslColor()
			{
				H = h,
				L = l,
				S = s
			};
		}
		
		/// <summary>
		/// Serializes the Part.
		/// </summary>
		/// <param name="partManager">The <see cref="XmlPartManagerBase"/> that owns the <see cref="Part"/>.</param>
		/// <param name="saveManager">.</param>
		/// <param name="writer">The <see cref="XmlWriteManager"/> to write information.</param>
		public override void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer)
		{
			// The element is opened first so the hue, sat and lum attributes land on it.
			writer.WriteStartElement("http://purl.oclc.org/ooxml/drawingml/main/hslClr", "a");

			// The argument order is hue, saturation, luminance, matching the parameters of
			// WriteAttributes.
			WriteAttributes(partManager, this.H, this.S, this.L);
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
			// Property values go to Group, which keeps the color transforms of this element.
			if (this.Group != null)
				this.Group.SetProperty(propId, value);
		}
		
		/// <summary>
		/// Writes the attributes.
		/// </summary>
		/// <param name="partManager">The part manager to write to.</param>
		/// <param name="hue">The hue.</param>
		/// <param name="sat">The saturation.</param>
		/// <param name="lum">The luminance.</param>
		private static void WriteAttributes(XmlPartManagerBase partManager, int hue, int sat, int lum)
		{
			string s;
			// The current culture is used here while reading uses the invariant culture, so round
			// trips rely on both producing the same integer text.
			s = hue.ToString(System.Globalization.CultureInfo.CurrentCulture);
			partManager.XmlWriteManager.WriteAttribute("hue", s);
			s = sat.ToString(System.Globalization.CultureInfo.CurrentCulture);
			partManager.XmlWriteManager.WriteAttribute("sat", s);
			s = lum.ToString(System.Globalization.CultureInfo.CurrentCulture);
			partManager.XmlWriteManager.WriteAttribute("lum", s);
		} // void ... WriteAttributes
	} // class CT_HslColor
} // ns XLSX.DML
