using System;
using System.Linq;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;
using System.Globalization;

namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	internal class CT_PresetShadowEffect : CT_ColorEffectBase, Infragistics.Documents.OfficeOpenXml.Core.ISupportSetProperty
	{
		/// <summary>
		/// dir and dist are omitted on write when null, so these defaults describe what an absent
		/// attribute means.
		/// </summary>
		internal const int DefaultDir = 0;
		internal const long DefaultDist = 0;

		#region Member Variables

		private ST_PresetShadowVal prstField;

		private Nullable<long> distField;

		private Nullable<int> dirField;

		#endregion // Member Variables

		#region Constructor
	
		/// <summary>
		/// Initializes a new instance of the <see cref="CT_PresetShadowEffect"/> class.
		/// </summary>
		public CT_PresetShadowEffect()
		{
		}
		
		#endregion // Constructor
	
		#region Properties
		
		/// <summary>
		/// Gets or sets prst.
		/// </summary>
		public ST_PresetShadowVal Prst
		{
			get { return this.prstField; }
			set { this.prstField = value; }
		}
	
		/// <summary>
		/// Gets or sets dist.
		/// </summary>
		public Nullable<long> Dist
		{
			get { return this.distField; }
			set { this.distField = value; }
		}
	
		/// <summary>
		/// Gets or sets dir.
		/// </summary>
		public Nullable<int> Dir
		{
			get { return this.dirField; }
			set { this.dirField = value; }
		}
		
		/// <summary>
		/// Write opens the element, Group adds its color children, and then the element is closed
		/// here; the order must stay the same for the XML to nest correctly.
		/// </summary>
		public void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer, string elementName)
		{
			Write(partManager, elementName, this.Dir, this.Dist, this.Prst);
			// Group is created on first access and is never null here.
			if (Group != null)
				Group.Save(partManager, saveManager, writer, null);

			writer.WriteEndElement();
		}


		#region ISupportSetProperty Members

		public void SetProperty(ElementPropertyIds propId, object value)
		{
			if (Group != null)
				Group.SetProperty(propId, value);
		}

		#endregion
		#endregion // Properties

		#region ReadWrite
	
		/// <summary>
		/// Reads from the specified part manager. 
		/// </summary>
		/// <param name="partManager">The part manager to read.</param>
		/// <param name="prst">.</param>
		/// <param name="dist">.</param>
		/// <param name="dir">.</param>
		internal static void Read(XmlPartManagerBase partManager, out ST_PresetShadowVal prst, out Nullable<long> dist, out Nullable<int> dir)
		{			
			// Without a prst attribute the preset falls back to shdw1, and dist and dir stay null.
			prst = ST_PresetShadowVal.shdw1;
			dist = null;
			dir = null;
			foreach (AttributeValue attributeValue in partManager.XmlReadManager.CurrentElementAttributes)
			{
				QualifiedNameInfo attributeName = attributeValue.AttributeName;
				string strict = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
				switch (strict)
				{
					case "prst":
					    	// An unrecognised preset name also falls back to shdw1.
					    	prst = XmlNamespaceDefinitionBase.ParseAttributeEnumValue<ST_PresetShadowVal>( attributeValue.Value, ST_PresetShadowVal.shdw1 );
					break;
					case "dist":
					    	// dist is parsed as a long and dir as an int; a malformed number
					    	// throws.
					    	dist = long.Parse(attributeValue.Value, CultureInfo.InvariantCulture);
					break;
					case "dir":
					    	dir = int.Parse(attributeValue.Value, CultureInfo.InvariantCulture);
					break;
				}
			}
		}
	
		/// <summary>
		/// Writes the start element and its attributes.
		/// </summary>
		/// <param name="partManager">The part manager to write to.</param>
		/// <param name="elementName">.</param>
		/// <param name="dir">.</param>
		/// <param name="dist">.</param>
		/// <param name="prst">.</param>
		internal static void Write(XmlPartManagerBase partManager, string elementName, Nullable<int> dir, Nullable<long> dist, ST_PresetShadowVal prst)
		{
			// Only the start element is written here; the caller must close it after writing any
			// children.
			partManager.XmlWriteManager.WriteStartElement( elementName, "a" );

			string s = null;
			string qualifiedName = null;
			// dir and dist are written only when set, so an unspecified value stays absent on
			// save.
			if (dir != null)
			{
				qualifiedName = "dir";
				s = dir.Value.ToString(CultureInfo.InvariantCulture);
				partManager.XmlWriteManager.WriteAttribute(qualifiedName, s);
			}
			if (dist != null)
			{
				qualifiedName = "dist";
				s = dist.Value.ToString(CultureInfo.InvariantCulture);
				partManager.XmlWriteManager.WriteAttribute(qualifiedName, s);
			}
			// prst is always written, since Read supplies shdw1 when the attribute is absent.
			qualifiedName = "prst";
			s = XmlNamespaceDefinitionBase.GetEnumAttributeString<ST_PresetShadowVal>(prst);
			partManager.XmlWriteManager.WriteAttribute(qualifiedName, s);
		}
		#endregion // ReadWrite

		#region Overriden Methods

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			Type type = this.GetType();
			if (type == null)
				return base.ToString();
			return type.Name;
		}

		#endregion // Overriden Methods
	} // CT_PresetShadowEffect
}
