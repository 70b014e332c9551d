#region Usings

using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Media = System.Windows.Media;

#endregion

namespace C1.WPF.SpreadSheet {
	#region Helpers
	/// <summary>
	/// Represents a plus-minus toggle button.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "False positive (Dispose is called).")]
	public class C1TreeViewExpandButton : ToggleButton {

		#region ** fields
		/// <summary>
		/// Internal only. The default of false selects the triangle icon.
		/// </summary>
		internal static readonly DependencyProperty ShowLinesProperty = DependencyProperty.Register(
			"ShowLines",
			typeof(bool),
			typeof(C1TreeViewExpandButton),
			new PropertyMetadata(false, new PropertyChangedCallback(ShowLinesChanged))
		);
		#endregion

		#region ** props
		internal bool ShowLines {
			get { return (bool)this.GetValue(ShowLinesProperty); }
			set { this.SetValue(ShowLinesProperty, value); }
		}

		private static void ShowLinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs args) {
			C1TreeViewExpandButton button = d as C1TreeViewExpandButton;
			// A runtime change uses transitions, so the switch between icons can animate.
			button.ChangeVisualStateShowIcon(true);
		}
		#endregion

		#region ** initializing and applying template

		/// <summary>
		/// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
		/// </summary>
		public override void OnApplyTemplate() {

			base.OnApplyTemplate();
			// On template application the icon jumps to its state without transitions, so the
			// initial look shows no animation.
			ChangeVisualStateShowIcon(false);
		}

		#endregion

		#region ** other stuff

		/// <summary>
		/// Handles all the work of changing between different visual states.
		/// </summary>
		/// <param name="useTransitions">True to use a state transition; else false.</param>
		protected void ChangeVisualStateShowIcon(bool useTransitions) {

			// The template must define the "ShowPlusIcon" and "ShowTriangleIcon" states for the
			// icon to switch.
			if (ShowLines) {
				VisualStateHelper.GoToState(this, "ShowPlusIcon", useTransitions);
			} else {
				VisualStateHelper.GoToState(this, "ShowTriangleIcon", useTransitions);
			}
		}
		#endregion
	}
	#endregion
}
