using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace C1.WPF.SpreadSheet.Toolbar
{
	/// <summary>
	/// Defines the element size.
	/// </summary>
	public enum C1ToolbarControlSize
	{
		/// <summary>
		/// Large size.
		/// </summary>
		Large,
		/// <summary>
		/// Medium size.
		/// </summary>
		Medium,
		/// <summary>
		/// Small size.
		/// </summary>
		Small,
	}

	/// <summary>
	/// Lets toolbar containers raise a click and switch a control's display state without knowing
	/// its concrete type.
	/// </summary>
	internal interface IC1ToolbarControl
	{
		void FireClick();
		/// <summary>
		/// The state string is mapped by each control, and the control then re-measures.
		/// </summary>
		void ChangeState(string state);
	}

	#region Overflow enum

	/// <summary>
	/// Represents the valid overflow options.
	/// </summary>
	public enum ToolbarOverflow
	{
		/// <summary>
		/// Defines that control shouldn't be clipped until there's free space.
		/// </summary>
		None,
		/// <summary>
		/// Defines that popup menu should be dropped down.
		/// </summary>
		Menu,
		/// <summary>
		/// Defines that control shouldn't be visible.
		/// </summary>
		Panel
	}
	#endregion Overflow enum
}
