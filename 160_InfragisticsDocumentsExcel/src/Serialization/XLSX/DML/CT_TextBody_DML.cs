/*
 * Holds a DrawingML text body read from an Office Open XML part and writes it back out. While
 * reading, SetProperty receives each parsed child and stores the body properties or list style, or
 * appends a paragraph. Save then writes the element with bodyPr, lstStyle and every paragraph, in
 * that order, and closes it.
 */
using System;
using System.Xml.Schema;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	#region CT_TextBody_DML class

    internal class CT_TextBody_DML : ISupportSetProperty
	{
		#region Member Variables

		/// <summary>
		/// Created on the first read of P, so P never returns null.
		/// </summary>
		private List<CT_TextParagraph_DML> _p;

		#endregion Member Variables

		#region Constructor

		public CT_TextBody_DML()
		{
		} 

		#endregion Constructor

		#region Properties

		#region LstStyle

		public CT_TextListStyle_DML LstStyle 
		{ 
			get; set; 
		}

		#endregion LstStyle

		#region P

		public List<CT_TextParagraph_DML> P
		{
			get 
			{ 
				if (this._p == null)
				{
					this._p = new List<CT_TextParagraph_DML>();
				}
				return this._p;
			} 
		}
		#endregion P 

		#region BodyPr

		public CT_TextBodyProperties_DML BodyPr 
		{ 
			get; set; 
		}

		#endregion BodyPr

		#endregion Properties

		#region Methods

		#region ISupportSetProperty Members

        /// <summary>
        /// Children are written in the fixed order bodyPr, lstStyle, paragraphs. A null BodyPr or
        /// LstStyle is skipped, and with no paragraphs only the tags and any set properties are
        /// written.
        /// </summary>
        public void Save(XmlPartManagerBase partManager,
			WorkbookSaveManagerExcel2007 saveManager,
			XmlWriteManager writer, 
			String elementName)
		{
			writer.WriteStartElement(elementName, null);
			if (this.BodyPr != null)
			{
				this.BodyPr.Save(partManager, saveManager, writer, "http://purl.oclc.org/ooxml/drawingml/main/bodyPr");
			}
			if (this.LstStyle != null)
			{
				this.LstStyle.Save(partManager, saveManager, writer, "http://purl.oclc.org/ooxml/drawingml/main/lstStyle");
			}
			if (this.P != null)
			{
				foreach (CT_TextParagraph_DML textParagraph_DML in this.P)
				{
					textParagraph_DML.Save(partManager, saveManager, writer, "http://purl.oclc.org/ooxml/drawingml/main/p");
				}
			}
			writer.WriteEndElement();
		}
		public void SetProperty(ElementPropertyIds propId, Object value)
		{
			switch (propId)
			{
				case ElementPropertyIds.DrawingMLBodyPropertiesElement136:
					this.BodyPr = value as CT_TextBodyProperties_DML;
					break;
				case ElementPropertyIds.DrawingMLTextListStylesElement938:
					this.LstStyle = value as CT_TextListStyle_DML;
					break;
				case ElementPropertyIds.DrawingMLTextParagraphElement1152:
					// Each call appends, so repeated paragraph children accumulate in arrival
					// order, unlike BodyPr and LstStyle, which a later call replaces.
					this.P.Add(value as CT_TextParagraph_DML);
					break;
			}
		}
		#endregion ISupportSetProperty Members

		#endregion Methods
	} 

	#endregion CT_TextBody_DML class
}
