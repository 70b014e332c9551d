/*
 * Represents DrawingML paragraph properties: the attributes inherited from the core
 * paragraph-properties type, plus spacing, tab stops, default run properties, an extension list
 * and four bullet groups. Reading starts with Read, which builds an instance from the current
 * element's attributes only. Each child element then reaches the instance through SetProperty,
 * which stores known children directly and hands other ids to the first bullet group that accepts
 * them. Save writes the start tag and attributes through Write, then the children in a fixed
 * order, and closes the element itself, since Write leaves it open.
 */
using System;
using System.Xml.Schema;
using System.Globalization;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	#region CT_TextParagraphProperties_DML class

    internal class CT_TextParagraphProperties_DML : Core.CT_TextParagraphProperties, ISupportSetProperty
	{
		#region Member Variables

		/// <summary>
		/// Each bullet group is created on first access by its property getter, so Group1 to Group4
		/// never return null and Save always calls each group's Save.
		/// </summary>
		private EG_TextBulletColor _group1;
		private EG_TextBulletSize _group2;
		private EG_TextBulletTypeface _group3;
		private EG_TextBullet _group4;

		#endregion Member Variables

		#region Constructor

		public CT_TextParagraphProperties_DML()
		{
		} 

		#endregion Constructor

		#region Properties

		#region LnSpc

		public CT_TextSpacing LnSpc 
		{ 
			get; set; 
		}

		#endregion LnSpc

		#region SpcBef

		public CT_TextSpacing SpcBef 
		{ 
			get; set; 
		}

		#endregion SpcBef

		#region SpcAft

		public CT_TextSpacing SpcAft 
		{ 
			get; set; 
		}

		#endregion SpcAft

		#region TabLst

		public List<CT_TextTabStop> TabLst 
		{ 
			get; set; 
		}

		#endregion TabLst

		#region ExtLst

		public CT_OfficeArtExtensionList ExtLst 
		{ 
			get; set; 
		}

		#endregion ExtLst

		#region Group1

		public EG_TextBulletColor Group1
		{
			get
			{
				if (_group1 == null)
				{
					_group1 = new EG_TextBulletColor();
				}
				return _group1;
			}
		}

		#endregion Group1

		#region Group2

		public EG_TextBulletSize Group2
		{
			get
			{
				if (_group2 == null)
				{
					_group2 = new EG_TextBulletSize();
				}
				return _group2;
			}
		}

		#endregion Group2

		#region Group3

		public EG_TextBulletTypeface Group3
		{
			get
			{
				if (_group3 == null)
				{
					_group3 = new EG_TextBulletTypeface();
				}
				return _group3;
			}
		}

		#endregion Group3

		#region Group4

		public EG_TextBullet Group4
		{
			get
			{
				if (_group4 == null)
				{
					_group4 = new EG_TextBullet();
				}
				return _group4;
			}
		}

		#endregion Group4 

		#endregion Properties

		#region Methods

		#region CT_TextParagraphProperties_DML

		/// <summary>
		/// Reads the current element's attributes and converts the integer ones to the typed
		/// properties by explicit casts. For example, marL="457200" is parsed to 457200 and stored
		/// as (ST_TextMargin)457200, while an absent attribute leaves its property null.
		/// </summary>
		internal static CT_TextParagraphProperties_DML Read(
			XmlPartManagerBase partManager)
		{
			int? __marL;
			int? __marR;
			int? __lvl;
			int? __indent;
			ST_TextAlignType? __algn;
			ST_Coordinate32? __defTabSz;
			bool? __rtl;
			bool? __eaLnBrk;
			ST_TextFontAlignType? __fontAlgn;
			bool? __latinLnBrk;
			bool? __hangingPunct;
			Read(partManager, out __marL, out __marR, out __lvl, out __indent,
				  out __algn, out __defTabSz, out __rtl, out __eaLnBrk,
				  out __fontAlgn, out __latinLnBrk, out __hangingPunct);
			CT_TextParagraphProperties_DML __result;
			__result = new CT_TextParagraphProperties_DML
			{
				Algn = __algn,
				DefTabSz = __defTabSz,
				EaLnBrk = __eaLnBrk,
				FontAlgn = __fontAlgn,
				HangingPunct = __hangingPunct,
				Indent = __indent == null ? (ST_TextIndent?)null : (ST_TextIndent)__indent,
				LatinLnBrk = __latinLnBrk,
				Lvl = __lvl == null ? (ST_TextIndentLevelType?)null : (ST_TextIndentLevelType)__lvl,
				MarL = __marL == null ? (ST_TextMargin?)null : (ST_TextMargin)__marL,
				MarR = __marR == null ? (ST_TextMargin?)null : (ST_TextMargin)__marR,
				Rtl = __rtl,
			};
			return __result;
		}

		private static void Read(
			XmlPartManagerBase partManager,
			out int? marL,
			out int? marR,
			out int? lvl,
			out int? indent,
			out ST_TextAlignType? algn,
			out ST_Coordinate32? defTabSz,
			out bool? rtl,
			out bool? eaLnBrk,
			out ST_TextFontAlignType? fontAlgn,
			out bool? latinLnBrk,
			out bool? hangingPunct)
		{
			// Every out value starts null, so an attribute missing from the element stays unset
			// rather than taking zero or a default enum value.
			marL = default(int?);
			marR = default(int?);
			lvl = default(int?);
			indent = default(int?);
			algn = default(ST_TextAlignType?);
			defTabSz = default(ST_Coordinate32?);
			rtl = default(bool?);
			eaLnBrk = default(bool?);
			fontAlgn = default(ST_TextFontAlignType?);
			latinLnBrk = default(bool?);
			hangingPunct = default(bool?);
			// Attribute names are matched by their strict qualified name, and any name not listed
			// below is ignored.
			foreach (AttributeValue attribute in
				partManager.XmlReadManager.CurrentElementAttributes)
			{
				QualifiedNameInfo attributeName = attribute.AttributeName;
				switch (attributeName.GetStrictQualifiedName(
					partManager.DocumentManager))
				{
					case "marL":
						// Integers parse with the invariant culture; a non-numeric or out-of-range
						// value makes int.Parse throw, which aborts the read.
						marL = int.Parse(attribute.Value, CultureInfo.InvariantCulture);
						break;
					case "marR":
						marR = int.Parse(attribute.Value, CultureInfo.InvariantCulture);
						break;
					case "lvl":
						lvl = int.Parse(attribute.Value, CultureInfo.InvariantCulture);
						break;
					case "indent":
						indent = int.Parse(attribute.Value, CultureInfo.InvariantCulture);
						break;
					case "algn":
						// The enum text goes through the shared attribute-enum parser with L
						// passed as the second argument; fontAlgn does the same with Auto.
						algn = 
							Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions
							.XmlNamespaceDefinitionBase.ParseAttributeEnumValue<ST_TextAlignType>(attribute.Value,
							ST_TextAlignType.L);
						break;
					case "defTabSz":
						defTabSz = ST_Coordinate32.Parse(attribute.Value);
						break;
					case "rtl":
						rtl = ST_OnOff.ParseBool(attribute.Value);
						break;
					case "eaLnBrk":
						eaLnBrk = ST_OnOff.ParseBool(attribute.Value);
						break;
					case "fontAlgn":
						fontAlgn = 
							Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions
							.XmlNamespaceDefinitionBase.ParseAttributeEnumValue<ST_TextFontAlignType>(attribute.Value,
							ST_TextFontAlignType.Auto);
						break;
					case "latinLnBrk":
						latinLnBrk = ST_OnOff.ParseBool(attribute.Value);
						break;
					case "hangingPunct":
						hangingPunct = ST_OnOff.ParseBool(attribute.Value);
						break;
				}
			}
		}

		/// <summary>
		/// Writes the start tag for elementName and one attribute for each non-null argument, in
		/// alphabetical order of attribute name, and leaves the element open so the caller can add
		/// children and close it. Every argument defaults to null, so a caller passes only the
		/// attributes it has.
		/// </summary>
		internal static void Write(XmlPartManagerBase partManager,
			string elementName,
			ST_TextAlignType? algn = default(ST_TextAlignType?),
			ST_Coordinate32? defTabSz = default(ST_Coordinate32?),
			bool? eaLnBrk = default(bool?),
			ST_TextFontAlignType? fontAlgn = default(ST_TextFontAlignType?),
			bool? hangingPunct = default(bool?),
			int? indent = default(int?),
			bool? latinLnBrk = default(bool?),
			int? lvl = default(int?),
			int? marL = default(int?),
			int? marR = default(int?),
			bool? rtl = default(bool?))
		{
			partManager.XmlWriteManager.WriteStartElement(elementName,
				"a");
			string value = null;
			string name = null;
			if (algn != null)
			{
				name = "algn";
				value =
					Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions
					.XmlNamespaceDefinitionBase.GetEnumAttributeString<ST_TextAlignType>(algn.Value);
				partManager.XmlWriteManager.WriteAttribute(name, value);
			}
			if (defTabSz != null)
			{
				name = "defTabSz";
				value = defTabSz.Value.ToString();
				partManager.XmlWriteManager.WriteAttribute(name, value);
			}
			if (eaLnBrk != null)
			{
				name = "eaLnBrk";
				value = ST_OnOff.ToString(eaLnBrk.Value);
				partManager.XmlWriteManager.WriteAttribute(name, value);
			}
			if (fontAlgn != null)
			{
				name = "fontAlgn";
				value =
					Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions
					.XmlNamespaceDefinitionBase.GetEnumAttributeString<ST_TextFontAlignType>(fontAlgn.Value);
				partManager.XmlWriteManager.WriteAttribute(name, value);
			}
			if (hangingPunct != null)
			{
				name = "hangingPunct";
				value = ST_OnOff.ToString(hangingPunct.Value);
				partManager.XmlWriteManager.WriteAttribute(name, value);
			}
			if (indent != null)
			{
				name = "indent";
				// Integer attributes are formatted with the invariant culture, matching the
				// invariant int.Parse calls in Read.
				value = indent.Value.ToString(CultureInfo.InvariantCulture);
				partManager.XmlWriteManager.WriteAttribute(name, value);
			}
			if (latinLnBrk != null)
			{
				name = "latinLnBrk";
				value = ST_OnOff.ToString(latinLnBrk.Value);
				partManager.XmlWriteManager.WriteAttribute(name, value);
			}
			if (lvl != null)
			{
				name = "lvl";
				value = lvl.Value.ToString(CultureInfo.InvariantCulture);
				partManager.XmlWriteManager.WriteAttribute(name, value);
			}
			if (marL != null)
			{
				name = "marL";
				value = marL.Value.ToString(CultureInfo.InvariantCulture);
				partManager.XmlWriteManager.WriteAttribute(name, value);
			}
			if (marR != null)
			{
				name = "marR";
				value = marR.Value.ToString(CultureInfo.InvariantCulture);
				partManager.XmlWriteManager.WriteAttribute(name, value);
			}
			if (rtl != null)
			{
				name = "rtl";
				value = ST_OnOff.ToString(rtl.Value);
				partManager.XmlWriteManager.WriteAttribute(name, value);
			}
		}

		#endregion CT_TextParagraphProperties_DML

		#region ISupportSetProperty Members

		/// <summary>
		/// Called once per parsed child element; a later call with the same id replaces the earlier
		/// value.
		/// </summary>
		public void SetProperty(ElementPropertyIds propId, Object value)
		{
			switch (propId)
			{
				case ElementPropertyIds.DrawingMLTextSpacingElement926:
					this.LnSpc = value as CT_TextSpacing;
					break;
				case ElementPropertyIds.DrawingMLTextSpacingElement1578:
					this.SpcBef = value as CT_TextSpacing;
					break;
				case ElementPropertyIds.DrawingMLTextSpacingElement1577:
					this.SpcAft = value as CT_TextSpacing;
					break;
				case ElementPropertyIds.DrawingMLTextTabStopListElement1658:
					this.TabLst = value as CT_TextTabStopList;
					break;
				case ElementPropertyIds.DrawingMLTextCharacterPropertiesElement455:
					// DefRPr lives on the base type; the as-cast stores null for a value of any
					// other type.
					this.DefRPr = value as CT_TextCharacterProperties_DML;
					break;
				case ElementPropertyIds.OfficeArtExtensionListElement601:
					this.ExtLst = value as CT_OfficeArtExtensionList;
					break;

				// Any other id is offered to the bullet groups in order, and the first group whose
				// HasProperty accepts it receives the value. An id that no group accepts is
				// dropped. Reaching a group through its getter creates it, so this path can create
				// all four groups.
				default:
					if (this.Group1.HasProperty(propId))
					{
						this.Group1.SetProperty(propId, value);
					}
					else if (this.Group2.HasProperty(propId))
					{
						this.Group2.SetProperty(propId, value);
					}
					else if (this.Group3.HasProperty(propId))
					{
						this.Group3.SetProperty(propId, value);
					}
					else if (this.Group4.HasProperty(propId))
					{
						this.Group4.SetProperty(propId, value);
					}
					break;
			}
		}

		#endregion ISupportSetProperty Members

		#region ToString

		/// <summary>
		/// Returns the short runtime class name, for example CT_TextParagraphProperties_DML,
		/// without the namespace.
		/// </summary>
		public override string ToString()
		{
			Type type = GetType();
			if (type == null)
				return base.ToString();

			return type.Name;
		}

		#endregion ToString

        /// <summary>
        /// Pairs with Write: the attributes go first because the start tag must carry them before
        /// any child is written. Indent, Lvl, MarL and MarR are cast back to int. The final
        /// WriteEndElement on writer closes the element Write opened through
        /// partManager.XmlWriteManager, so both must be the same writer.
        /// </summary>
        public void Save(XmlPartManagerBase partManager,
			WorkbookSaveManagerExcel2007 saveManager,
			XmlWriteManager writer,
			String elementName)
		{
			Write(partManager,
				elementName,
				this.Algn,
				this.DefTabSz,
				this.EaLnBrk,
				this.FontAlgn,
				this.HangingPunct,
				this.Indent == null ? (int?)null : (int)this.Indent,
				this.LatinLnBrk,
				this.Lvl == null ? (int?)null : (int)this.Lvl,
				this.MarL == null ? (int?)null : (int)this.MarL,
				this.MarR == null ? (int?)null : (int)this.MarR,
				this.Rtl);

			// Children are emitted in this fixed sequence: spacing, bullet groups, tab list,
			// default run properties, extension list. Moving a step changes the child order in the
			// saved XML.
			if (this.LnSpc != null)
				this.LnSpc.Save(partManager, saveManager, writer, "http://purl.oclc.org/ooxml/drawingml/main/lnSpc");
			if (this.SpcBef != null)
				this.SpcBef.Save(partManager, saveManager, writer, "http://purl.oclc.org/ooxml/drawingml/main/spcBef");
			if (this.SpcAft != null)
				this.SpcAft.Save(partManager, saveManager, writer, "http://purl.oclc.org/ooxml/drawingml/main/spcAft");
			if (this.Group1 != null)
				this.Group1.Save(partManager, saveManager, writer, null);
			if (this.Group2 != null)
				this.Group2.Save(partManager, saveManager, writer, null);
			if (this.Group3 != null)
				this.Group3.Save(partManager, saveManager, writer, null);
			if (this.Group4 != null)
				this.Group4.Save(partManager, saveManager, writer, null);
			if (this.TabLst != null)
			{
				// The tab stops are saved as tab children of one tabLst element; none is
				// written when the list is null.
				partManager.XmlWriteManager.WriteStartElement("http://purl.oclc.org/ooxml/drawingml/main/tabLst", "a");
				foreach (CT_TextTabStop textTabStop in this.TabLst)
				{
					textTabStop.Save(partManager, saveManager, writer, "http://purl.oclc.org/ooxml/drawingml/main/tab");
				}
				writer.WriteEndElement();
			}
			// DefRPr is typed by the base class, so only a DML character-properties instance is
			// saved here; any other object in DefRPr is left out of the output.
			CT_TextCharacterProperties_DML textCharacterProperties_DML = this.DefRPr as CT_TextCharacterProperties_DML;
			if (textCharacterProperties_DML != null)
			{
				textCharacterProperties_DML.Save(partManager, saveManager, writer, "http://purl.oclc.org/ooxml/drawingml/main/defRPr");
			}
			if (this.ExtLst != null)
				this.ExtLst.Save(partManager, saveManager, writer, "http://purl.oclc.org/ooxml/drawingml/main/extLst");
			writer.WriteEndElement();
		}

		#endregion Methods
	} 

	#endregion CT_TextParagraphProperties_DML class
}
