using System;

namespace GrapeCity.QuaveRen.Web.Controls
{
	/// <summary>
	/// A base class that should be inherited by all entities that can appear in the Tools collection.
	/// </summary>
	public abstract class Tool : ToolBase
	{
		private string _toolTip = string.Empty;
		private bool _enabled = true;

		#region Properties

		/// <summary>
		/// Gets or sets a value that determines whether the Tool can be interacted with.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if the tool is enabled; otherwise, <see langword="false" />.
		/// </value>
		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				// Records Enabled as changed so ToolBarObject.Serialize writes it, even when the
				// new value equals the old one.
				UpdateChangedProperties(ToolProperties.Enabled);
			}
		}

		/// <summary>
		/// Gets or sets the a string displayed when the cursor idles over the Tool.
		/// </summary>
		/// <value>A String value representing the tool tip.</value>
		public string ToolTip
		{
			get { return _toolTip; }
			set
			{
				_toolTip = value;
				// Records ToolTip as changed so it is serialized, even when set to the current
				// value.
				UpdateChangedProperties(ToolProperties.ToolTip);
			}
		}

		#endregion

		#region Methods from parent

		/// <summary>
		/// Returns each property as the string written into the toolbar XML attribute of the same
		/// name.
		/// </summary>
		internal override string GetPropertyValue(ToolProperties property)
		{
			switch (property)
			{
				case ToolProperties.Enabled:
					// Boolean.ToString gives "True" or "False", capitalized.
					return Enabled.ToString();
				case ToolProperties.ToolTip:
					return ToolTip;
				default:
					// Properties not handled here fall through to ToolBase.
					return base.GetPropertyValue(property);
			}
		}

		#endregion

		#region Constructor, Initialization

		/// <summary>
		/// Initializes an instance of the <see cref="Tool" /> class.
		/// </summary>
		/// <param name="name">Unique name of the new tool. If not specified, a unique name is automatically assigned to the new tool.</param>
		protected Tool(string name) : base("Tool", name)
		{
		}

		/// <summary>
		/// Initializes an instance of the <see cref="Tool" /> class.
		/// </summary>
		/// <param name="command">A command for running built-in code of WebViewer to be bound to the tool.</param>
		protected Tool(ToolsCollection.ToolCommands command) : this(command.ToString())
		{
		}

		#endregion

		#region Factories
		/// <summary>
		/// Instantiates a standard WebViewer tool.
		/// </summary>
		/// <param name="command">A command for running built-in code of WebViewer to be bound to the tool.</param>
		/// <returns>A <see cref="ToolButton" /> instance representing a standard WebViwer tool.</returns>
		public static Tool Create(ToolsCollection.ToolCommands command)
		{
			// The command's enum member name becomes the tool name, so the result matches a tool
			// built with the command constructor.
			return new ToolButton(command.ToString());
		}

		/// <summary>
		/// Instantiates a custom tool that can execute JavaScript code.
		/// </summary>
		/// <param name="name">Unique name of the new tool. If not specified, a unique name is automatically assigned to the new tool.</param>
		/// <returns>A <see cref="ToolButton" /> instance.</returns>
		public static ToolButton CreateButton(string name)
		{
			// Setting the defaults through the setters records Enabled and ToolTip as changed, so
			// both are always serialized for new custom buttons.
			return new ToolButton(name) { Enabled = true, ToolTip = "", Visible = true };
		}

		/// <summary>
		/// Instantiates a separator tool. The tool is rendered as a vertical line.
		/// </summary>
		/// <returns>A <see cref="ToolSeparator" /> instance.</returns>
		public static ToolSeparator CreateSeparator()
		{
			return new ToolSeparator();
		}
		/// <summary>
		/// Instantiates a separator tool. The tool is rendered as a vertical line.
		/// </summary>
		/// <param name="name">Unique name of the new tool. If not specified, a unique name is automatically assigned to the new tool.</param>
		/// <returns>A <see cref="ToolSeparator" /> instance.</returns>
		public static ToolSeparator CreateSeparator(string name)
		{
			return new ToolSeparator(name);
		}

		#endregion
	}
}
