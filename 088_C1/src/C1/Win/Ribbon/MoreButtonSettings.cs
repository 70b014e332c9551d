/*
 * Holds a tooltip string and saves and loads it as XML. SaveToXml writes it as the toolTip value
 * of a moreButton element, LoadFromXml reads that value back, and ResetToolTip restores the
 * empty-string default.
 */
using System.ComponentModel;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <include file='Common-Ribbon.xml' path='docs/RibbonBar/class[@name="C1MoreButtonSettings"]/*' />
	[TypeConverter(typeof(GenericExpandableConverter))]
	public class MoreButtonSettings
	{
		internal void LoadFromXml(System.Xml.XmlNode node)
		{
			// The empty fallback matches the property's DefaultValue and ResetToolTip, so loading,
			// resetting and the designer all treat an empty tooltip as the default.
			ToolTip = XmlUtil.Read(node, "toolTip", "");
		}

		internal void SaveToXml(System.Xml.XmlTextWriter w)
		{
			w.WriteStartElement("moreButton");
			XmlUtil.Write(w, "toolTip", ToolTip, "");
			w.WriteEndElement();
		}

		internal void ResetToolTip()
		{
			ToolTip = string.Empty;
		}

		/// <include file='Common-Ribbon.xml' path='docs/RibbonBar/class[@name="C1MoreButtonSettings"]/member[@name="ToolTip"]/*' />
		[C1Category("Behavior")]
		[C1Description("MoreButtonSettings.ToolTip", "The ToolTip string of more button for simplified view.")]
		[DefaultValue("")]
		public string ToolTip { get; set; } = string.Empty;


	} // end of MoreButtonSettings.
} // end of namespace.
