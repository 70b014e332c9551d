/*
 * Models one DrawingML text paragraph: optional paragraph properties, an ordered list of runs, and
 * end-of-paragraph run properties. SetProperty collects these as children are parsed and wraps
 * each run-type child in a new EG_TextRun. Save writes them back as pPr, then the runs, then
 * endParaRPr.
 */
using System;
using System.Xml.Schema;
using Infragistics.Documents.OfficeOpenXml.Core;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	#region CT_TextParagraph_DML class

    internal class CT_TextParagraph_DML : ISupportSetProperty
	{
		#region Member Variables

		private CT_TextParagraphProperties_DML pPrField;

		private CT_TextCharacterProperties_DML endParaRPrField;

		/// <summary>
		/// Created lazily by Runs. Save reads this field directly, so saving a paragraph never
		/// creates an empty list.
		/// </summary>
		private List<EG_TextRun> _runs;

		#endregion Member Variables

		#region Constructor

		public CT_TextParagraph_DML()
		{
		} 

		#endregion Constructor

		#region Properties

		#region PPr

		public CT_TextParagraphProperties_DML PPr
		{
			get { return this.pPrField; }
			set { this.pPrField = value; }
		}

		#endregion PPr

		#region EndParaRPr

		public CT_TextCharacterProperties_DML EndParaRPr
		{
			get { return this.endParaRPrField; }
			set { this.endParaRPrField = value; }
		}

		#endregion EndParaRPr

		#region Runs

		public List<EG_TextRun> Runs
		{
			get
			{
				if (_runs == null)
				{
					_runs = new List<EG_TextRun>();
				}
				return _runs;
			}
		}
		#endregion Runs 

		#endregion Properties

		#region ISupportSetProperty Members

		public void SetProperty(ElementPropertyIds propId, Object value)
		{
			switch (propId)
			{
				// Properties replace any earlier value, and ids not listed here are ignored.
				case ElementPropertyIds.DrawingMLTextParagraphPropertiesElement1154:
					this.PPr = value as CT_TextParagraphProperties_DML;
					break;
				case ElementPropertyIds.DrawingMLTextCharacterPropertiesElement577:
					this.EndParaRPr = value as CT_TextCharacterProperties_DML;
					break;

				// These three ids are all handled as runs. Each call wraps the value in its own
				// EG_TextRun and appends it, so runs keep the order the calls arrive in and no
				// earlier run is replaced.
				case ElementPropertyIds.DrawingMLDurationElement164:
				case ElementPropertyIds.DrawingMLShapePropertiesElement651:
				case ElementPropertyIds.DrawingMLTextRunElement1297:
				{
					EG_TextRun runable = new EG_TextRun();
					runable.SetProperty(propId, value);
					this.Runs.Add(runable);
					break;
				}

			}
		}

		#endregion ISupportSetProperty Members

		#region ToString

		/// <summary>
		/// Returns the short class name instead of the namespace-qualified default.
		/// </summary>
		public override string ToString()
		{
			Type type = this.GetType();
			if (type == null)
				return base.ToString();

			return type.Name;
		}

		#endregion ToString

		#region Save

		/// <summary>Writes the paragraph: its properties, its runs in order, then the end paragraph run properties.</summary>
		public void Save(Infragistics.Documents.OfficeOpenXml.Core.PartManagers.XmlPartManagerBase partManager,
			WorkbookSaveManagerExcel2007 saveManager,
			XmlWriteManager writer,
			String elementName)
		{
			writer.WriteStartElement(elementName, "a");
			if (this.PPr != null)
				this.PPr.Save(partManager, saveManager, writer, "http://purl.oclc.org/ooxml/drawingml/main/pPr");
			// A paragraph with no runs writes only pPr and endParaRPr, where they are set, inside
			// its tags.
			if (this._runs != null)
			{
				foreach (EG_TextRun run in this._runs)
					run.Save(partManager, saveManager, writer, null);
			}
			if (this.EndParaRPr != null)
				this.EndParaRPr.Save(partManager, saveManager, writer, "http://purl.oclc.org/ooxml/drawingml/main/endParaRPr");
			writer.WriteEndElement();
		}

		#endregion Save
	} 

	#endregion CT_TextParagraph_DML class
}
