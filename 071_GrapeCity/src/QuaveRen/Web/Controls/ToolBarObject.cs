using System;
using System.Xml;

namespace GrapeCity.QuaveRen.Web.Controls
{
	/// <summary>
	/// Defines the WebViewer toolbar.
	/// </summary>
	public sealed class ToolBarObject
	{
		private readonly ToolsCollection _tools;
		private bool _visible = true;

		/// <summary>
		/// Gets a collection of tools appearing on the current toolbar.
		/// </summary>
		public ToolsCollection Tools
		{
			get { return _tools; }
		}

		/// <summary>
		/// Gets or sets a value that determines whether the toolbar is visible on the client.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if the toolbar is visible on the client; otherwise, <see langword="false" />. The default is <see langword="true" />.
		/// </value>
		public bool Visible
		{
			get { return _visible; }
			set
			{
				// This setter records no change, since Serialize always writes Visible.
				_visible = value;
			}
		}

		internal void Serialize(XmlWriter writer)
		{
			// Passing false writes standalone="no" in the XML declaration.
			writer.WriteStartDocument(false);
			writer.WriteStartElement("Tools");

			// Toolbar visibility is always written, whether or not it was changed.
			WriteAttribute(writer, "Visible", Visible.ToString());

			//write collection of tools
			foreach (ToolBase tool in _tools)
			{
				writer.WriteStartElement(tool.ClassTag);

				//write collection of properties of a tool
				foreach (Tool.ToolProperties property in tool.ChangedProperties)
				{
					WriteAttribute(writer, property.ToString(), tool.GetPropertyValue(property));
				}

				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			writer.WriteEndDocument();
		}

		#region Constructor, Initialization

		/// <summary>
		/// Initializes an instance of the <see cref="ToolBarObject"/> class.
		/// </summary>
		public ToolBarObject()
		{
			// Created once and readonly, so Tools never returns null.
			_tools = new ToolsCollection();
		}

		#endregion

		#region Helper Method

		private static void WriteAttribute(XmlWriter writer, string attrName, string value)
		{
			writer.WriteStartAttribute(attrName);
			// XmlWriter escapes markup characters in the attribute value, including script text
			// from ClickNavigateTo.
			writer.WriteString(value);
			writer.WriteEndAttribute();
		}

		#endregion
	}

	/// <summary>
	/// Represents a tool button that can invoke arbitrary JavaScript code when it's clicked on the client.
	/// </summary>
	public sealed class ToolButton : Tool
	{
		private string _clickNavigateTo = string.Empty;
		private string _caption = string.Empty;

		/// <summary>
		/// Gets or sets the JavaScript code that is executed when the button is clicked.
		/// </summary>
		/// <value>A String with JavaScript code.</value>
		public string ClickNavigateTo
		{
			get { return _clickNavigateTo; }
			set
			{
				_clickNavigateTo = value;
				UpdateChangedProperties(ToolProperties.ClickNavigateTo);
			}
		}

		/// <summary>
		/// Gets or sets the text displayed on the tool.
		/// </summary>
		/// <value>
		/// The display text. The default is an empty string ("").
		/// </value>
		public string Caption
		{
			get { return _caption; }
			set
			{
				_caption = value;
				UpdateChangedProperties(ToolProperties.Caption);
			}
		}

		/// <summary>
		/// Caption and ClickNavigateTo are resolved here, and everything else goes to Tool.
		/// </summary>
		internal override string GetPropertyValue(ToolProperties property)
		{
			switch (property)
			{
				case ToolProperties.Caption:
					return Caption;
				case ToolProperties.ClickNavigateTo:
					return ClickNavigateTo;
				default:
					return base.GetPropertyValue(property);
			}
		}

		#region Constructor, Initialization

		/// <summary>
		/// Internal, so outside code gets buttons only through the Tool factory methods.
		/// </summary>
		internal ToolButton(string name) : base(name)
		{
		}

		#endregion
	}

}
