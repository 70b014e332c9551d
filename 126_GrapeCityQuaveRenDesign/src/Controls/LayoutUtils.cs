using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
	using System;

	/// <summary>
	/// Defines utilities to use with <see cref="ILayoutElement"/> implementors</summary>
	[CLSCompliant(true)]
	public static class LayoutUtils
	{
		/// <summary>
		/// Space under a control group</summary>
		internal const int SpaceUnderControlGroup = 6;

		/// <summary>
		/// Follows TopControl through nested layout containers until a plain control is reached; a
		/// control that is not a container is returned as is.
		/// </summary>
		private static Control GetTopMostControl(Control control)
		{
			if (control is ILayoutContainer container)
			{
				control = container.TopControl;

				while (control is ILayoutContainer)
				{
					control = ((ILayoutContainer)control).TopControl;
				}
			}

			return control;
		}

		/// <summary>
		/// Same descent as GetTopMostControl but along BottomControl, so the result is the control
		/// whose spacing meets the next sibling.
		/// </summary>
		private static Control GetBottomMostControl(Control control)
		{
			if (control is ILayoutContainer container)
			{
				control = container.BottomControl;

				while (control is ILayoutContainer)
				{
					control = ((ILayoutContainer)control).BottomControl;
				}
			}

			return control;
		}

		/// <summary>
		/// True when the control itself, or any container met while descending along BottomControl,
		/// is an AssociatedControlGroup; the final non-container control is not tested.
		/// </summary>
		private static bool IsBottomControlAnAssociatedControlGroup(Control control)
		{
			if (control is ILayoutContainer container)
			{
				if (container is AssociatedControlGroup)
				{
					return true;
				}

				control = container.BottomControl;

				while (control is ILayoutContainer)
				{
					if (control is AssociatedControlGroup)
					{
						return true;
					}

					control = ((ILayoutContainer)control).BottomControl;
				}
			}

			return false;
		}

		/// <summary>
		/// Top-edge counterpart of IsBottomControlAnAssociatedControlGroup, descending along
		/// TopControl.
		/// </summary>
		private static bool IsTopControlAnAssociatedControlGroup(Control control)
		{
			if (control is ILayoutContainer container)
			{
				if (container is AssociatedControlGroup)
				{
					return true;
				}

				control = container.TopControl;

				while (control is ILayoutContainer)
				{
					if (control is AssociatedControlGroup)
					{
						return true;
					}

					control = ((ILayoutContainer)control).TopControl;
				}
			}

			return false;
		}

		/// <summary>
		/// A control that carries its own ControlInfo wins over the per-type info from the
		/// rendering service.
		/// </summary>
		private static ControlInfo GetControlInfo(IControlRendering controlRendering, Control control)
		{
			return control is ILayoutControl layoutControl
				? layoutControl.ControlInfo
				: controlRendering.ControlInfo(control.GetType());
		}

		private static ControlInfo GetTopMostControlInfo(IControlRendering controlRendering, Control control)
		{
			var topMostControl = GetTopMostControl(control);
			return GetControlInfo(controlRendering, topMostControl);
		}

		/// <summary>
		/// Get the bottommost control info of a control</summary>
		/// <param name="controlRendering">The <see cref="IControlRendering"/> interface</param>
		/// <param name="control">The child control of the control group</param>
		/// <returns>The control info of the bottom most control</returns>
		public static ControlInfo GetBottomMostControlInfo(IControlRendering controlRendering, Control control)
		{
			var bottomMostControl = GetBottomMostControl(control);
			return GetControlInfo(controlRendering, bottomMostControl);
		}

		/// <summary>
		/// Returns the gap between a child in a control group and a control
		/// If the control is null, the function returns 0</summary>
		/// <param name="controlRendering">The <see cref="IControlRendering"/> interface</param>
		/// <param name="previousControl">The previous control</param>
		/// <param name="currentControl">The current control</param>
		/// <returns> The gap between the child and the control</returns>
		public static int GetGap(IControlRendering controlRendering, Control previousControl, Control currentControl)
		{
			if (previousControl == null)
			{
				return 0;
			}

			// Both checks look through nested containers, so a group buried inside another
			// container still counts as adjacent.
			var isTopControlAnAssociatedControlGroup = IsTopControlAnAssociatedControlGroup(currentControl);
			var isBottomControlAnAssociatedControlGroup = IsBottomControlAnAssociatedControlGroup(previousControl);

			var currentControlInfo = GetTopMostControlInfo(controlRendering, currentControl);
			var previousControlInfo = GetBottomMostControlInfo(controlRendering, previousControl);

			var bottomMostControl = GetBottomMostControl(previousControl);
			var topMostControl = GetTopMostControl(currentControl);

			// Heading labels take priority over associated groups: a heading next to a group gets
			// the header spacing, not the group spacing.
			if (bottomMostControl is ChildPanelHeadingLabel || topMostControl is ChildPanelHeadingLabel || topMostControl is ControlGroupHeadingLabel)
			{
				// The smaller header spacing of the two sides wins, e.g. 4 and 8 give 4.
				return Math.Min(currentControlInfo.ControlSpacingInfo.BetweenHeaderLabel,
					previousControlInfo.ControlSpacingInfo.BetweenHeaderLabel);
			}

			// Associated groups use the larger of the two values, unlike the other cases, so the
			// wider side sets the gap, e.g. 4 and 8 give 8.
			if (isTopControlAnAssociatedControlGroup || isBottomControlAnAssociatedControlGroup)
			{
				return Math.Max(currentControlInfo.ControlSpacingInfo.BetweenAssociatedControlGroups,
					previousControlInfo.ControlSpacingInfo.BetweenAssociatedControlGroups);
			}

			// Plain neighbours use the smaller of the two standard spacings.
			return Math.Min(currentControlInfo.ControlSpacingInfo.BetweenStandardControls,
				previousControlInfo.ControlSpacingInfo.BetweenStandardControls);
		}

		/// <summary>
		/// Returns the indent of a control
		/// If the control is null, the function returns 0</summary>
		/// <param name="controlRendering">The <see cref="IControlRendering"/> interface</param>
		/// <param name="control">The child control of the control group</param>
		/// <returns>The inden of the control</returns>
		public static int GetIndention(IControlRendering controlRendering, Control control)
		{
			// Indentions is a level count, not pixels; containers that are not layout controls
			// also supply one, anything else has none.
			var indentions = control is ILayoutControl layoutControl
				? layoutControl.Indentions
				: control is ILayoutContainer container
					? container?.Indentions ?? 0
					: 0;

			// Zero or negative levels give no indent, so the spacing info is not even looked up.
			if (indentions <= 0)
			{
				return 0;
			}

			var controlInfo = GetControlInfo(controlRendering, control);
			// For example 2 levels with an Indention of 12 give 24 pixels.
			return indentions * controlInfo.ControlSpacingInfo.Indention;
		}

		/// <summary>
		/// Returns the gutter between a child in a control group and a control</summary>
		/// <param name="controlRendering">The <see cref="IControlRendering"/> interface</param>
		/// <param name="leftControl">The child control of the control group</param>
		/// <param name="rightControl">The control</param>
		/// <returns>The gutter between the controls</returns>
		public static int GetGutter(IControlRendering controlRendering, Control leftControl, Control rightControl)
		{
			var leftControlInfo = GetControlInfo(controlRendering, leftControl);
			var rightControlInfo = GetControlInfo(controlRendering, rightControl);
			// The wider gutter of the two neighbours is used so neither side gets less than it
			// asks for.
			return Math.Max(leftControlInfo.ControlSpacingInfo.Gutter, rightControlInfo.ControlSpacingInfo.Gutter);
		}

		/// <summary>
		/// Returns the gutter of a control</summary>
		/// <param name="controlRendering">The <see cref="IControlRendering"/> interface</param>
		/// <param name="control">The child control of the control group</param>
		/// <returns>The gutter of the control</returns>
		public static int GetGutter(IControlRendering controlRendering, Control control)
		{
			var controlInfo = GetControlInfo(controlRendering, control);
			return controlInfo.ControlSpacingInfo.Gutter;
		}
	}
}
