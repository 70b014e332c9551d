using System.Windows.Forms;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	/// <summary>Represents a check box that can be added to the ribbon explicitly.</summary>
	public sealed class RibbonCheckBox : RibbonButton
	{
		#region constructors

		/// <summary>Initializes a new instance of the <see cref="RibbonCheckBox" /> class.</summary>
		public RibbonCheckBox()
		{
			// Replaces the ButtonControl made by the base constructor with a CheckBoxItem, which
			// the NativeButton cast below requires.
			NativeButton = new CheckBoxItem { Tag = this };
		}

		internal RibbonCheckBox(string name)
			: this()
		{
			Name =name;
		}
		#endregion constructors

		/// <summary>
		/// Hooks only CheckedChanged, so unlike the base button a click alone raises nothing and
		/// DrawItem is never hooked.
		/// </summary>
		internal override void OnCommandNameSet()
		{
			NativeButton.CheckedChanged += OnNativeClick;
		}
		#region properties

		/// <summary>Gets or sets a value indicating whether the check box is selected.</summary>
		/// <value>A <b>bool</b> value.</value>
		[DefaultValue(false)]
		public bool Checked
		{
			get { return this.NativeButton.Checked; }
			set { this.NativeButton.Checked = value; }
		}
		#endregion properties
		/// <summary>
		/// The cast fails if a native button that is not a CheckBoxItem is assigned through the
		/// base property.
		/// </summary>
		internal new CheckBoxItem NativeButton { get => (CheckBoxItem)base.NativeButton; set => base.NativeButton = value; }

		internal override bool IsChecked { get => NativeButton.Checked; set => NativeButton.Checked = value; }
	}
}
