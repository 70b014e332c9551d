using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	[ToolboxItem(false)]
	internal class CustomLayoutPanel : UserControl
	{
		/// <summary>
		/// declaration of RightAnchorGroup group variable
		/// </summary>
		protected List<Control> RightAnchorGroup;
		/// <summary>
		/// declaration of LeftAnchorGroup group variable
		/// </summary>
		protected List<Control> LeftAnchorGroup;
		/// <summary>
		/// Associative array which holds Piority of individual header controls
		/// </summary>
		protected Dictionary<Control, int> Priorities;

		private IContainer components;

		/// <summary>
		/// constructor
		/// creating object for two group of header controls
		/// registering the event for size changed events of header
		/// </summary>
		public CustomLayoutPanel()
		{
			InitializeComponent();
			RightAnchorGroup = new List<Control>();
			LeftAnchorGroup = new List<Control>();
			Priorities = new Dictionary<Control, int>();
			SizeChanged += OnSizeChanged;
			// Visibility changes also run the layout, because size changes while hidden return
			// early.
			VisibleChanged += OnSizeChanged;
		}

		/// <summary>
		/// method is called on every size changed event of header
		/// method adjust the size of header controls
		/// </summary>
		/// <param name="sender">Control with changed size or visibility</param>
		/// <param name="eventArgs">argumanet passed by sender</param>
		private void OnSizeChanged(object sender, System.EventArgs eventArgs)
		{
			if (!Visible)
				return;
			bool isConflict;
			// While the innermost visible left and right controls overlap, hide the one with the
			// larger priority number, and the left one on ties. For example, with left 1 and right
			// 2, the right one is hidden. Every control in both groups needs a Priorities entry,
			// or the lookup throws.
			do
			{
				var l = GetFirstLeft(true);
				var r = GetFirstRight(true);
				isConflict = ((l != null && r != null) && (l.Right > r.Left));
				if (isConflict)
					if (Priorities[l] < Priorities[r])
						r.Visible = false;
					else
						l.Visible = false;
			} while (isConflict);

			// Once nothing overlaps, hidden controls whose kept bounds fit are shown again. The
			// lower priority number is shown first.
			do
			{
				var l = GetFirstLeft(false);
				var r = GetFirstRight(false);
				isConflict = ((l != null && r != null) && (l.Right < r.Left));
				if (isConflict)
					if (Priorities[l] < Priorities[r])
						l.Visible = true;
					else
						r.Visible = true;
			} while (isConflict);

			// When only the left side still has a hidden control, show it while it fits.
			do
			{
				var l = GetFirstLeft(false);
				var r = GetFirstRight(true);
				isConflict = ((l != null && r != null) && (l.Right < r.Left));
				if (isConflict)
					l.Visible = true;
			} while (isConflict);

			// The same for the right side.
			do
			{
				var l = GetFirstLeft(true);
				var r = GetFirstRight(false);
				isConflict = ((l != null && r != null) && (l.Right < r.Left));
				if (isConflict)
					r.Visible = true;
			} while (isConflict);
		}
		/// <summary>
		/// returns first control from right side of header
		/// </summary>
		/// <param name="visible">true if required control be visible else false</param>
		/// <returns>First visible control from right side of header</returns>
		protected Control GetFirstRight(bool visible)
		{
			if (!visible)
			{
				// Both groups are read in on-screen left-to-right order. Hidden controls sit next
				// to the middle, and this picks the hidden one nearest the visible ones.
				return RightAnchorGroup.LastOrDefault(c => CanChangeVisibility(c) && !c.Visible);
			}
			return RightAnchorGroup.FirstOrDefault(c => CanChangeVisibility(c) && c.Visible);
		}
		/// <summary>
		/// returns first control from left side of header
		/// </summary>
		/// <param name="visible">true if required control be visible else false</param>
		/// <returns>First visible control from left side of header</returns>
		protected Control GetFirstLeft(bool visible)
		{
			if (!visible)
			{
				return LeftAnchorGroup.FirstOrDefault(c => CanChangeVisibility(c) && !c.Visible);
			}
			return LeftAnchorGroup.LastOrDefault(c => CanChangeVisibility(c) && c.Visible);
		}

		/// <summary>
		/// Returning false pins a control: it is never hidden or reshown and is skipped in overlap
		/// checks.
		/// </summary>
		protected virtual bool CanChangeVisibility(Control c)
		{
			return true;
		}

		/// <summary>
		/// Release used resources
		/// </summary>
		/// <param name="disposing">Determines if managed resources will be released</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
