using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	/// <summary>
	/// The colour of an element that takes one DrawingML colour (the EG_ColorChoice group): the
	/// last colour element read is the one kept and written.
	/// </summary>
	internal sealed class EG_ColorChoice_DML : ISupportSetProperty
	{
		public CT_ScRgbColor ScrgbClr { get; set; }

		public CT_SRgbColor_DML SrgbClr { get; set; }

		public CT_HslColor HslClr { get; set; }

		public CT_SystemColor SysClr { get; set; }

		public CT_SchemeColor_DML SchemeClr { get; set; }

		public CT_PresetColor PrstClr { get; set; }

		/// <summary>Takes a colour element's object; the colour's own type decides where it goes.</summary>
		public void SetProperty(ElementPropertyIds propId, object value)
		{
			if (!(value is CT_DMLColorBase))
				return;

			this.ScrgbClr = value as CT_ScRgbColor;
			this.SrgbClr = value as CT_SRgbColor_DML;
			this.HslClr = value as CT_HslColor;
			this.SysClr = value as CT_SystemColor;
			this.SchemeClr = value as CT_SchemeColor_DML;
			this.PrstClr = value as CT_PresetColor;
		}

		public void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer, string elementName)
		{
			CT_DMLColorBase color = (CT_DMLColorBase)this.ScrgbClr ?? (CT_DMLColorBase)this.SrgbClr ?? (CT_DMLColorBase)this.HslClr
				?? (CT_DMLColorBase)this.SysClr ?? (CT_DMLColorBase)this.SchemeClr ?? this.PrstClr;
			if (color != null)
				color.Save(partManager, saveManager, writer);
		}
	}

	/// <summary>The preset shadows of a prstShdw element.</summary>
	internal enum ST_PresetShadowVal
	{
		shdw1, shdw2, shdw3, shdw4, shdw5, shdw6, shdw7, shdw8, shdw9, shdw10,
		shdw11, shdw12, shdw13, shdw14, shdw15, shdw16, shdw17, shdw18, shdw19, shdw20,
	}

	/// <summary>The line styles of a theme's format scheme (lnStyleLst).</summary>
	internal class CT_LineStyleList
	{
		private readonly System.Collections.Generic.List<CT_LineProperties_DML> ln = new System.Collections.Generic.List<CT_LineProperties_DML>();

		public System.Collections.Generic.List<CT_LineProperties_DML> Ln { get { return this.ln; } }
	}

	/// <summary>The effect styles of a theme's format scheme (effectStyleLst).</summary>
	internal class CT_EffectStyleList
	{
		public System.Collections.Generic.List<CT_EffectStyleItem> EffectStyle { get; set; }
	}

	/// <summary>An effect style of a theme's format scheme.</summary>
	internal class CT_EffectStyleItem : CT_DMLElement
	{
		private readonly EG_EffectProperties group;

		public CT_EffectStyleItem() : base("effectStyle")
		{
			this.group = new EG_EffectProperties(this);
		}

		public EG_EffectProperties Group { get { return this.group; } }
	}
}
