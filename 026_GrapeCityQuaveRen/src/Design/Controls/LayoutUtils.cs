using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	/// <summary>
	/// Used to compute control spacing and indention.
	/// </summary>
	public static class LayoutUtils
	{
		/// <summary>
		/// The amount of space to show underneath a Control Group to
		/// separate it from the control above it.
		/// </summary>
		internal const int SpaceUnderControlGroup = 6;

		/// <summary>
		/// Gets the top most <see cref="Control"/> of a control that implements <see cref="ILayoutContainer"/>
		/// </summary>
		private static Control GetTopMostControl(Control control)
		{
			// A control that is not a layout container is its own top-most control.
			var layoutContainer = control as ILayoutContainer;
			if (layoutContainer == null)
			{
				return control;
			}

			// Descend through nested containers so spacing is decided by the innermost edge
			// control and not by its wrapper. The walk stops at the first TopControl that is not a
			// container.
			var c = layoutContainer.TopControl;
			while (c is ILayoutContainer)
			{
				c = ((ILayoutContainer)c).TopControl;
			}

			return c;
		}

		/// <summary>
		/// Gets the bottom most <see cref="Control"/> of a control that implements <see cref="ILayoutContainer"/>
		/// </summary>
		private static Control GetBottomMostControl(Control control)
		{
			var layoutContainer = control as ILayoutContainer;
			if (layoutContainer == null)
			{
				return control;
			}

			var c = layoutContainer.BottomControl;
			while (c is ILayoutContainer)
			{
				c = ((ILayoutContainer)c).BottomControl;
			}

			return c;
		}

		/// <summary>
		/// Determines if the bottom most control is an <see cref="AssociatedControlGroup"/>
		/// </summary>
		private static bool IsBottomControlAnAssociatedControlGroup(Control control)
		{
			var layoutContainer = control as ILayoutContainer;
			if (layoutContainer == null) return false;

			// A group counts as associated itself, even when its own top child is not a group.
			if (layoutContainer is AssociatedControlGroup) return true;

			// Only containers along the bottom chain are tested. The leaf control that ends the
			// walk is never checked.
			for (var c = layoutContainer.BottomControl; c is ILayoutContainer; c = ((ILayoutContainer)c).BottomControl)
			{
				if (c is AssociatedControlGroup) return true;
			}

			return false;
		}

		/// <summary>
		/// Determines if the top most control is an <see cref="AssociatedControlGroup"/>
		/// </summary>
		private static bool IsTopControlAnAssociatedControlGroup(Control control)
		{
			var layoutContainer = control as ILayoutContainer;
			if (layoutContainer == null) return false;

			if (layoutContainer is AssociatedControlGroup) return true;

			// Only containers along the top chain are tested. The leaf control that ends the walk
			// is never checked.
			for (var c = layoutContainer.TopControl; c is ILayoutContainer; c = ((ILayoutContainer)c).TopControl)
			{
				if (c is AssociatedControlGroup) return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the <see cref="ControlInfo"/> of a control.
		/// </summary>
		private static ControlInfo GetControlInfo(IControlRendering controlRendering, Control control)
		{
			// Layout controls carry their own spacing info. Any other control is looked up by its
			// runtime type.
			if (control is ILayoutControl)
				return ((ILayoutControl)control).ControlInfo;

			return controlRendering.ControlInfo(control.GetType());
		}

		/// <summary>
		/// Gets the <see cref="ControlInfo"/> for the top most control that implements
		/// <see cref="ILayoutContainer"/>
		/// </summary>
		private static ControlInfo GetTopMostControlInfo(IControlRendering controlRendering, Control control)
		{
			var c = GetTopMostControl(control);
			return GetControlInfo(controlRendering, c);
		}

		/// <summary>
		/// Gets the <see cref="ControlInfo"/> for the bottom most control that implements
		/// <see cref="ILayoutContainer"/>
		/// </summary>
		public static ControlInfo GetBottomMostControlInfo(IControlRendering controlRendering, Control control)
		{
			var c = GetBottomMostControl(control);
			return GetControlInfo(controlRendering, c);
		}

		/// <summary>
		/// Gets the vertical space between two controls.
		/// </summary>
		public static int GetGap(IControlRendering controlRendering, Control previousControl, Control currentControl)
		{
			// The first control in the stack gets no space above it.
			if (previousControl == null)
			{
				return 0;
			}

			var topIsAssociatedControlGroup = IsTopControlAnAssociatedControlGroup(currentControl);
			var bottomIsAssociatedControlGroup = IsBottomControlAnAssociatedControlGroup(previousControl);

			var currentControlInfo = GetTopMostControlInfo(controlRendering, currentControl);
			var previousControlInfo = GetBottomMostControlInfo(controlRendering, previousControl);

			var lastControl = GetBottomMostControl(previousControl);
			var currentControlTopMost = GetTopMostControl(currentControl);

			// Heading rules are checked before the associated-group rule, so a heading next to a
			// group still uses the heading spacing. The smaller of the two values wins, e.g. 4 and
			// 8 give 4.
			if (lastControl is ChildPanelHeadingLabel || currentControlTopMost is ChildPanelHeadingLabel ||
				currentControlTopMost is ControlGroupHeadingLabel)
			{
				return Math.Min(
					currentControlInfo.ControlSpacingInfo.BetweenHeaderLabel,
					previousControlInfo.ControlSpacingInfo.BetweenHeaderLabel);
			}

			// Groups take the larger spacing so their separation is never reduced by a neighbour,
			// e.g. 6 and 10 give 10.
			if (topIsAssociatedControlGroup || bottomIsAssociatedControlGroup)
			{
				return Math.Max(currentControlInfo.ControlSpacingInfo.BetweenAssociatedControlGroups,
					previousControlInfo.ControlSpacingInfo.BetweenAssociatedControlGroups);
			}

			// Two standard controls use the smaller of their spacings.
			return Math.Min(
				currentControlInfo.ControlSpacingInfo.BetweenStandardControls,
				previousControlInfo.ControlSpacingInfo.BetweenStandardControls);
		}

		/// <summary>
		/// Gets a control's indention.  Returns 0 if there is no indention.
		/// </summary>
		public static int GetIndention(IControlRendering controlRendering, Control control)
		{
			var indentions = 0;
			var layoutControl = control as ILayoutControl;

			// ILayoutControl is checked first, so a control implementing both interfaces uses its
			// ILayoutControl indentions.
			if (layoutControl == null)
			{
				var layoutContainer = control as ILayoutContainer;
				if (layoutContainer == null) return 0;
				indentions = layoutContainer.Indentions;
			}
			else
			{
				indentions = layoutControl.Indentions;
			}

			// Zero or negative indentions give no indent, and no spacing info is looked up.
			if (indentions <= 0) return 0;

			var controlInfo = GetControlInfo(controlRendering, control);
			// For example, 2 indentions with an Indention of 12 give 24 pixels.
			return indentions * controlInfo.ControlSpacingInfo.Indention;
		}

		/// <summary>
		/// Gets the maximum gutter between two controls.
		/// </summary>
		public static int GetGutter(IControlRendering controlRendering, Control leftControl, Control rightControl)
		{
			var leftControlInfo = GetControlInfo(controlRendering, leftControl);
			var rightControlInfo = GetControlInfo(controlRendering, rightControl);

			// The wider gutter wins, so neither control is crowded by the other.
			return Math.Max(leftControlInfo.ControlSpacingInfo.Gutter, rightControlInfo.ControlSpacingInfo.Gutter);
		}

		/// <summary>
		/// Gets a controls gutter.
		/// </summary>
		public static int GetGutter(IControlRendering controlRendering, Control control)
		{
			var controlInfo = GetControlInfo(controlRendering, control);
			return controlInfo.ControlSpacingInfo.Gutter;
		}
	}
}
