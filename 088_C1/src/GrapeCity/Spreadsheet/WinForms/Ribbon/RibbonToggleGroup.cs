namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	using System.Windows.Forms;
	using System.ComponentModel;

	/// <summary>
	/// Represents a toggle group, which is a group of two or more <see cref="RibbonItem"/> objects
	/// that represent multi-state variable data. The objects in a toggle group maintain mutual exclusion,
	/// that is, when only one object is allowed to be active at a time, as determined by the
	/// <see cref="AllowAllButtonsUp"/> property.
	/// </summary>
	public sealed class RibbonToggleGroup : RibbonItemContainer
	{
		/// <summary>
		/// Creates a new instance of the <see cref="RibbonToggleGroup"/> class.
		/// </summary>
		public RibbonToggleGroup()
		{
			// The native group's Tag points back to this wrapper. AllowAllButtonsUp is passed
			// straight through to it.
			var group = new global::ToggleGroupItem();
			group.Tag = this;
			Core = group;
		}

		/// <summary>
		/// Gets or sets whether all members of the <see cref="RibbonToggleGroup"/> can be up at the same time.
		/// </summary>
		[DefaultValue(true)]
		public bool AllowAllButtonsUp {
			get { return Core.AllowAllButtonsUp; }
			set { Core.AllowAllButtonsUp = value; }
		}

		internal global::ToggleGroupItem Core { get; private set; }

		/// <summary>
		/// The native element that the base container class uses for this group.
		/// </summary>
		internal override global::RibbonElementBase ItemContainerCore { get { return Core; } }
	}
}
