using System;
using System.Collections.Generic;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	/// <summary>
	/// A DrawingML element of fills, lines, effects and 3-D settings (as a theme's format scheme
	/// holds them), kept as it was read: its attributes and the objects of its child elements,
	/// which it writes back in their order.
	/// </summary>
	internal class CT_DMLElement : ISupportSetProperty, ISaveToXLSX
	{
		private const string DrawingMLNamespace = "http://purl.oclc.org/ooxml/drawingml/main/";

		private readonly List<KeyValuePair<string, string>> attributes = new List<KeyValuePair<string, string>>();
		private readonly List<object> children = new List<object>();

		public CT_DMLElement()
		{
		}

		protected CT_DMLElement(string localName)
		{
			this.ElementName = DrawingMLNamespace + localName;
		}

		/// <summary>The strict qualified name of the element.</summary>
		internal string ElementName { get; private set; }

		internal IList<object> Children { get { return this.children; } }

		/// <summary>Takes the name and the attributes of the element being read.</summary>
		internal void ReadElement(XmlPartManagerBase partManager)
		{
			this.ElementName = partManager.XmlReadManager.CurrentElementName.GetStrictQualifiedName(partManager.DocumentManager);
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
				this.SetAttribute(attribute.AttributeName.GetStrictQualifiedName(partManager.DocumentManager), attribute.Value);
		}

		internal string GetAttribute(string name)
		{
			foreach (KeyValuePair<string, string> attribute in this.attributes)
			{
				if (attribute.Key == name)
					return attribute.Value;
			}
			return null;
		}

		protected void SetAttribute(string name, string value)
		{
			this.attributes.RemoveAll(attribute => attribute.Key == name);
			if (value != null)
				this.attributes.Add(new KeyValuePair<string, string>(name, value));
		}

		/// <summary>Keeps the object of a child element.</summary>
		public virtual void SetProperty(ElementPropertyIds propId, object value)
		{
			if (value != null)
				this.children.Add(value);
		}

		public void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer, string elementName)
		{
			writer.WriteStartElement(elementName ?? this.ElementName, "a");
			foreach (KeyValuePair<string, string> attribute in this.attributes)
				writer.WriteAttribute(attribute.Key, attribute.Value);

			foreach (object child in this.children)
			{
				ISaveToXLSX element = child as ISaveToXLSX;
				CT_DMLColorBase color = child as CT_DMLColorBase;
				if (element != null)
					element.Save(partManager, saveManager, writer, null);
				else if (color != null)
					color.Save(partManager, saveManager, writer);
			}
			writer.WriteEndElement();
		}

		public override string ToString()
		{
			return this.GetType().Name;
		}
	}

	internal class CT_SolidColorFillProperties : CT_DMLElement
	{
		public CT_SolidColorFillProperties() : base("solidFill") { }
	}

	internal class CT_NoFillProperties : CT_DMLElement
	{
		public CT_NoFillProperties() : base("noFill") { }
	}

	internal class CT_GroupFillProperties : CT_DMLElement
	{
		public CT_GroupFillProperties() : base("grpFill") { }
	}

	internal class CT_GradientFillProperties : CT_DMLElement
	{
		private ST_TileFlipMode? flip;
		private bool? rotWithShape;

		public CT_GradientFillProperties() : base("gradFill") { }

		public ST_TileFlipMode? Flip
		{
			get { return this.flip; }
			set { this.flip = value; this.SetAttribute("flip", value == null ? null : value.Value.ToString()); }
		}

		public bool? RotWithShape
		{
			get { return this.rotWithShape; }
			set { this.rotWithShape = value; this.SetAttribute("rotWithShape", value == null ? null : value.Value ? "1" : "0"); }
		}

		internal static void Read(XmlPartManagerBase partManager, out ST_TileFlipMode? flip, out bool? rotWithShape)
		{
			flip = null;
			rotWithShape = null;
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				switch (attribute.AttributeName.GetStrictQualifiedName(partManager.DocumentManager))
				{
					case "flip":
						flip = (ST_TileFlipMode)Enum.Parse(typeof(ST_TileFlipMode), attribute.Value);
						break;
					case "rotWithShape":
						rotWithShape = attribute.Value == "1" || attribute.Value == "true";
						break;
				}
			}
		}
	}

	/// <summary>The preset patterns of a pattFill (ST_PresetPatternVal).</summary>
	internal enum ST_PresetPatternVal
	{
		pct5, pct10, pct20, pct25, pct30, pct40, pct50, pct60, pct70, pct75, pct80, pct90,
		horz, vert, ltHorz, ltVert, dkHorz, dkVert, narHorz, narVert, dashHorz, dashVert, cross,
		dnDiag, upDiag, ltDnDiag, ltUpDiag, dkDnDiag, dkUpDiag, wdDnDiag, wdUpDiag, dashDnDiag,
		dashUpDiag, diagCross, smCheck, lgCheck, smGrid, lgGrid, dotGrid, smConfetti, lgConfetti,
		horzBrick, diagBrick, solidDmnd, openDmnd, dotDmnd, plaid, sphere, weave, divot, shingle,
		wave, trellis, zigZag,
	}

	internal class CT_PatternFillProperties : CT_DMLElement
	{
		private ST_PresetPatternVal? prst;

		public CT_PatternFillProperties() : base("pattFill") { }

		public ST_PresetPatternVal? Prst
		{
			get { return this.prst; }
			set { this.prst = value; this.SetAttribute("prst", value == null ? null : value.Value.ToString()); }
		}

		internal static void Read(XmlPartManagerBase partManager, out ST_PresetPatternVal? prst)
		{
			prst = null;
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				if (attribute.AttributeName.GetStrictQualifiedName(partManager.DocumentManager) == "prst")
					prst = (ST_PresetPatternVal)Enum.Parse(typeof(ST_PresetPatternVal), attribute.Value);
			}
		}
	}

	/// <summary>A picture fill: its picture, the part of the picture shown, and how it is stretched or tiled.</summary>
	internal class CT_BlipFillProperties_DML : CT_DMLElement
	{
		private readonly EG_FillModeProperties group;
		private CT_Blip_DML blip;

		public CT_BlipFillProperties_DML() : base("blipFill")
		{
			this.group = new EG_FillModeProperties(this);
		}

		public CT_Blip_DML Blip
		{
			get { return this.blip; }
			set { this.blip = value; this.SetProperty(ElementPropertyIds.DrawingMLElement, value); }
		}

		public CT_RelativeRect SrcRect { get; set; }

		public EG_FillModeProperties Group { get { return this.group; } }

		internal static CT_BlipFillProperties_DML Read(XmlPartManagerBase partManager)
		{
			CT_BlipFillProperties_DML blipFill = new CT_BlipFillProperties_DML();
			blipFill.ReadElement(partManager);
			return blipFill;
		}
	}

	/// <summary>How a picture fills its shape: stretched or tiled.</summary>
	internal sealed class EG_FillModeProperties
	{
		private readonly CT_DMLElement owner;
		private CT_StretchInfoProperties stretch;

		internal EG_FillModeProperties(CT_DMLElement owner)
		{
			this.owner = owner;
		}

		public CT_StretchInfoProperties Stretch
		{
			get { return this.stretch; }
			set { this.stretch = value; this.owner.SetProperty(ElementPropertyIds.DrawingMLElement, value); }
		}

		public CT_TileInfoProperties Tile { get; set; }
	}

	internal class CT_StretchInfoProperties : CT_DMLElement
	{
		public CT_StretchInfoProperties() : base("stretch") { }
	}

	/// <summary>A picture: the relationship of its image part (r:embed or r:link) and its effects.</summary>
	internal class CT_Blip_DML : CT_DMLElement
	{
		public CT_Blip_DML() : base("blip") { }

		internal static CT_Blip_DML Read(XmlPartManagerBase partManager)
		{
			CT_Blip_DML blip = new CT_Blip_DML();
			blip.ReadElement(partManager);
			return blip;
		}
	}

	internal class CT_FillOverlayEffect : CT_DMLElement
	{
		public CT_FillOverlayEffect() : base("fillOverlay") { }
	}

	internal class CT_AlphaModulateEffect : CT_DMLElement
	{
		private CT_EffectContainer cont;

		public CT_AlphaModulateEffect() : base("alphaMod") { }

		public CT_EffectContainer Cont
		{
			get { return this.cont; }
			set { this.cont = value; this.SetProperty(ElementPropertyIds.DrawingMLElement, value); }
		}
	}

	/// <summary>How the effects of a container are applied (ST_EffectContainerType).</summary>
	internal enum ST_EffectContainerType
	{
		sib,
		tree,
	}

	internal class CT_EffectContainer : CT_DMLElement
	{
		private ST_EffectContainerType? type;
		private string name;

		public CT_EffectContainer() : base("cont") { }

		public ST_EffectContainerType? Type
		{
			get { return this.type; }
			set { this.type = value; this.SetAttribute("type", value == null ? null : value.Value.ToString()); }
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; this.SetAttribute("name", value); }
		}

		internal static void Read(XmlPartManagerBase partManager, out ST_EffectContainerType? type, out string name)
		{
			type = null;
			name = null;
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				switch (attribute.AttributeName.GetStrictQualifiedName(partManager.DocumentManager))
				{
					case "type":
						type = (ST_EffectContainerType)Enum.Parse(typeof(ST_EffectContainerType), attribute.Value);
						break;
					case "name":
						name = attribute.Value;
						break;
				}
			}
		}
	}

	internal class CT_EffectList : CT_DMLElement
	{
		public CT_EffectList() : base("effectLst") { }
	}

	/// <summary>The effects of an effect style: an effect list or container, and the 3-D scene and shape.</summary>
	internal sealed class EG_EffectProperties
	{
		private readonly CT_DMLElement owner;
		private CT_EffectList effectLst;

		internal EG_EffectProperties(CT_DMLElement owner)
		{
			this.owner = owner;
		}

		public CT_EffectList EffectLst
		{
			get { return this.effectLst; }
			set { this.effectLst = value; this.owner.SetProperty(ElementPropertyIds.DrawingMLElement, value); }
		}
	}

	internal class CT_Scene3D : CT_DMLElement
	{
		private CT_Backdrop backdrop;

		public CT_Scene3D() : base("scene3d") { }

		public CT_Backdrop Backdrop
		{
			get { return this.backdrop; }
			set { this.backdrop = value; this.SetProperty(ElementPropertyIds.DrawingMLElement, value); }
		}
	}

	internal class CT_Backdrop : CT_DMLElement
	{
		public CT_Backdrop() : base("backdrop") { }
	}

	internal class CT_Shape3D : CT_DMLElement
	{
		public CT_Shape3D() : base("sp3d") { }
	}

	internal class CT_LineProperties_DML : CT_DMLElement
	{
		public CT_LineProperties_DML() : base("ln") { }
	}
}
