using System;
using System.Collections.Generic;
using System.Linq;

using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	/// <summary>
	/// DML Style.
	/// </summary>
	internal class CT_StyleMatrix
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CT_StyleMatrix"/> class.
		/// </summary>
		public CT_StyleMatrix()
		{
		}

		/// <summary>
		/// Gets or sets fillStyleLst.
		/// </summary>
		public CT_FillStyleList FillStyleLst { get; set; }

		/// <summary>
		/// Gets or sets lnStyleLst.
		/// </summary>
		public CT_LineStyleList LnStyleLst { get; set; }

		/// <summary>
		/// Gets or sets effectStyleLst.
		/// </summary>
		public CT_EffectStyleList EffectStyleLst { get; set; }

		/// <summary>
		/// Gets or sets bgFillStyleLst.
		/// </summary>
		public CT_BackgroundFillStyleList BgFillStyleLst { get; set; }

		/// <summary>
		/// Gets or sets name.
		/// </summary>
		public string Name { get; set; }
		
		/// <summary>
		/// Reads from the specified part manager. 
		/// </summary>
		/// <param name="partManager">The part manager to read.</param>
		/// <param name="name">The name read from the element.</param>
		internal static void Read(XmlPartManagerBase partManager, out string name)
		{			
			// name stays null when the element has no name attribute.
			name = null;
			foreach (AttributeValue attributeValue in partManager.XmlReadManager.CurrentElementAttributes)
			{
				QualifiedNameInfo attributeName = attributeValue.AttributeName;
				string strict = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
				switch (strict)
				{
					case "name":
					    	name = attributeValue.Value;
					break;
				}
			}
		}
	
		/// <summary>
		/// Writes the start element and its attributes.
		/// </summary>
		/// <param name="partManager">The part manager to write to.</param>
		/// <param name="elementName">The name of the element.</param>
		/// <param name="name">The optional name.</param>
		internal static void Write(XmlPartManagerBase partManager, string elementName, string name = null)
		{
			// Only the start element is written; the caller writes the children and closes the
			// element.
			partManager.XmlWriteManager.WriteStartElement( elementName, "a" );

			string s = null;
			string qualifiedName = null;
			// The name attribute is optional and is omitted when name is null.
			if (name != null)
			{
				qualifiedName = "name";
				s = name;
				partManager.XmlWriteManager.WriteAttribute(qualifiedName, s);
			}
		}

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
	} // class CT_StyleMatrix
	
	internal class CT_FillStyleList : Infragistics.Documents.OfficeOpenXml.Core.ISupportSetProperty
	{
		List<Infragistics.Documents.OfficeOpenXml.Core.ISaveToXLSX> _list;

		/// <summary>
		/// Converts a 1-based theme style index into a 0-based list index. For example 3 gives 2 in
		/// the regular list, and 1003 gives 2 in the background list. A value of 0 would wrap to
		/// uint.MaxValue and then cast to -1.
		/// </summary>
		public static int AdjustIndex( uint value, out bool isBackground )
		{
			// Indexes 1 to 1000 refer to the regular style list, indexes from 1001 on refer to the background style list.
			isBackground = (value > 1000);
			if (!isBackground)
				return (int)(value - 1);

			return (int)(value - 1001);
		}

		public List<Infragistics.Documents.OfficeOpenXml.Core.ISaveToXLSX> List
		{
			get
			{
				// The list is created on first access, so readers never see null.
				if (this._list == null)
					this._list = new List<Infragistics.Documents.OfficeOpenXml.Core.ISaveToXLSX>();
				return this._list;
			}
		}
		#region ISupportSetProperty Members

		public void SetProperty(ElementPropertyIds propId, object value)
		{
			// Only values implementing ISaveToXLSX are added; any other value is silently ignored.
			Infragistics.Documents.OfficeOpenXml.Core.ISaveToXLSX serializable = value as Infragistics.Documents.OfficeOpenXml.Core.ISaveToXLSX;
			if (serializable != null)
				this.List.Add( serializable );
		}

		#endregion // ISupportSetProperty Members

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
	} // class CT_FillStyleList

	/// <summary>
	/// Shares the list behaviour of CT_FillStyleList and is kept distinct only by its type.
	/// </summary>
	internal class CT_BackgroundFillStyleList : CT_FillStyleList
	{
	}
	
	/// <summary>
	/// CT_ColorEffectBase
	/// </summary>
	internal class CT_ColorEffectBase
	{
		/// <summary>
		/// Group is created lazily on first access, so the Group property never returns null.
		/// </summary>
		EG_ColorChoice_DML _group;
		/// <summary>
		/// Gets the group that stores the element properties.
		/// </summary>
		public EG_ColorChoice_DML Group { get { if ( _group == null ) _group = new EG_ColorChoice_DML(); return _group; } }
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

	} // class CT_ColorEffectBase
} // ns XLSX.DML
