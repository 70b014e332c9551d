using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Web.Controls
{
	/// <summary>
	/// Provides base implementation for all the tools present in <see cref="ToolBar"/>
	/// </summary>
	public abstract class ToolBase
	{
		/// <summary>
		/// The order and names of these values identify properties in the change list;
		/// GetPropertyValue here handles only Name and Visible, so derived tools must cover the
		/// rest.
		/// </summary>
		internal enum ToolProperties
		{
			Name,
			Visible,
			Enabled,
			Caption,
			ToolTip,
			ClickNavigateTo,
		}

		private readonly string _classTag;
		private string _name;
		private bool _visible;
		private readonly List<ToolProperties> _changedProps;

		/// <summary>
		/// Initializes a new instance of the <see cref="ToolBase"/> class.
		/// </summary>
		/// <param name="tag">The class tag used to determine a type of the tool.</param>
		/// <param name="name">The name of the tool.</param>
		protected ToolBase(string tag, string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new System.ArgumentNullException("name");
			}

			_classTag = tag;
			_visible = true;
			_changedProps = new List<ToolProperties>();
			// Setting Name through the property records it as changed, so every tool starts with
			// Name in its change list.
			Name = name;
		}

		internal string ClassTag { get { return _classTag; } }

		/// <summary>
		/// Gets a tool name.
		/// </summary>
		public string Name
		{
			get { return _name; }
			private set
			{
				_name = value;
				UpdateChangedProperties(Controls.ToolBase.ToolProperties.Name);
			}
		}

		/// <summary>
		/// Gets or sets a flag indicating if the tool will be rendered on WebViewer UI.
		/// </summary>
		public bool Visible
		{
			get { return _visible; }
			// The property is recorded as changed on any assignment, even when the value stays the
			// same.
			set
			{
				_visible = value;
				UpdateChangedProperties(Controls.ToolBase.ToolProperties.Visible);
			}
		}

		internal virtual IList<ToolProperties> ChangedProperties
		{
			get { return _changedProps.AsReadOnly(); }
		}

		internal virtual string GetPropertyValue(ToolProperties property)
		{
			switch (property)
			{
				case ToolProperties.Name:
					return Name;
				case ToolProperties.Visible:
					return Visible.ToString();
				default:
					// Thrown for properties this base does not handle; derived tools override to
					// supply Caption, ToolTip and the others.
					throw new System.IndexOutOfRangeException("propertyName");
			}
		}

		internal void UpdateChangedProperties(ToolProperties propertyName)
		{
			// Keeps each property at most once, in the order it was first changed.
			if (!_changedProps.Contains(propertyName))
			{
				_changedProps.Add(propertyName);
			}
		}
	}
}
