/*
 * Provides the smart-panel section for editing the corner roundings of a report rectangle. It
 * builds a pair of radio buttons, four corner check boxes and a white preview area, which is the
 * adorner window of a private SmartPanelBehaviorService. Grab-handle glyphs and border glyphs are
 * drawn in that preview and share a RectangleRoundingsController. Checking or unchecking a box
 * writes a radius to the designer through RectangleRoundingsEditorUtils and updates the
 * controller. When the controller raises RoundingChanged, the new values are written back for the
 * checked corners. Same-radius mode shows only the all-corners handle, and different-radius mode
 * shows the four single-corner handles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
	internal sealed class RectangleRoundingsEditor : DesignerActionContainer
	{
		private bool _isInitialized;
		private RadioButtonEx _sameRadiusButton;
		private RadioButtonEx _differentRadiusButton;
		private Panel _roundingsEditorPanel;
		private Panel _rectanglePanel;
		private Size _cachedLayoutSize;
		private const int RoundingsEditorIndent = 5;
		private const int RoundingsEditorPanelHeight = 150;
		private readonly SmartPanelBehaviorService _behaviorService;
		private readonly ReportControlDesigner _rectangleDesigner;
		private IComponentChangeService _componentChangeService;
		private LengthExpressionInfoConverter _lengthExpressionInfoConverter;
		private readonly RectangleRoundingsController _roundingsController;
		private readonly CornersRadius _cornersRadius;
		/// <summary>
		/// Holds five handles: the all-corners handle plus one per corner. ManageGlyphs and
		/// RemoveAdorners look them up by key.
		/// </summary>
		private readonly Dictionary<CornerType, GrabHandleGlyph> _grabHandles = new Dictionary<CornerType, GrabHandleGlyph>(5);
		/// <summary>
		/// Filled in InitializeComponent. Each box's Tag is later set to the matching glyph, which
		/// is how GetCornerType identifies a box.
		/// </summary>
		private readonly Dictionary<CornerType, CheckBoxEx> _cornerBoxes = new Dictionary<CornerType, CheckBoxEx>(4);
		/// <summary>
		/// The order here is used when counting enabled corners, when setting initial check states,
		/// and when removing corner handles.
		/// </summary>
		private readonly CornerType[] _corners = {CornerType.TopLeft, CornerType.TopRight, CornerType.BottomLeft, CornerType.BottomRight};

		public RectangleRoundingsEditor(IServiceProvider serviceProvider, ReportControlDesigner rectangleDesigner) : base(serviceProvider, true)
		{
			// With a null designer nothing is built, so _isInitialized stays false and DoLayout
			// returns an empty size.
			if (rectangleDesigner == null)
			{
				return;
			}
			_rectangleDesigner = rectangleDesigner;
			_cornersRadius = RectangleRoundingsEditorUtils.GetCornersRadius(rectangleDesigner);
			_behaviorService = new SmartPanelBehaviorService();
			_roundingsController = new RectangleRoundingsController(ServiceProvider, _behaviorService, _rectangleDesigner);
			_roundingsController.RoundingChanged += RoundingChanged;
			_grabHandles.Add(CornerType.All, new AllCornersHandleGlyph(_behaviorService, _roundingsController));
			_grabHandles.Add(CornerType.TopLeft, new SingleCornerHandleGlyph(_behaviorService, _roundingsController, CornerType.TopLeft));
			_grabHandles.Add(CornerType.TopRight, new SingleCornerHandleGlyph(_behaviorService, _roundingsController, CornerType.TopRight));
			_grabHandles.Add(CornerType.BottomLeft, new SingleCornerHandleGlyph(_behaviorService, _roundingsController, CornerType.BottomLeft));
			_grabHandles.Add(CornerType.BottomRight, new SingleCornerHandleGlyph(_behaviorService, _roundingsController, CornerType.BottomRight));
			// The two border glyphs are added once and stay. ManageGlyphs only removes and re-adds
			// the grab handles.
			_behaviorService.AddToDefaultAdorner(new RectangleDashedBorderGlyph(_behaviorService, _roundingsController));
			_behaviorService.AddToDefaultAdorner(new RectangleSolidBorderGlyph(_behaviorService, _roundingsController));
			InitializeComponent();
			// This must run after InitializeComponent fills _cornerBoxes and before
			// InitializeCornerBoxes, because GetCornerType casts Tag to a glyph.
			foreach (var keyValuePair in _cornerBoxes)
			{
				keyValuePair.Value.Tag = _grabHandles[keyValuePair.Key];
			}
			// The box states are set before CheckedChanged is subscribed, so the initial checks do
			// not trigger CornerBoxChanged and write radii back to the designer.
			InitializeCornerBoxes();
			foreach (CheckBoxEx box in _cornerBoxes.Values)
			{
				// Copies each box's initial state into the controller's enabled flags.
				_roundingsController.SetRoundingEnabled(GetCornerType(box), box.Checked);
				box.CheckedChanged += CornerBoxChanged;
			}
			// Only the same-radius button is subscribed. The handler runs whenever that button's
			// checked state changes.
			_sameRadiusButton.CheckedChanged += RadiusUsageChanged;
		}

		/// <summary>
		/// Swaps the visible handles first. When same-radius is chosen with two or more enabled
		/// corners, the radius of the first enabled corner (order TopLeft, TopRight, BottomLeft) is
		/// read from the designer and applied to that corner and the enabled corners after it.
		/// Example: TopLeft is off, TopRight is 10 and BottomRight is 20, so BottomRight becomes
		/// 10.
		/// </summary>
		private void RadiusUsageChanged(object sender, EventArgs e)
		{
			ManageGlyphs();
			if (_sameRadiusButton.Checked)
			{
				if (SelectedCornersCount >= 2)
				{
					CornersRadius cornersRadius = RectangleRoundingsEditorUtils.GetCornersRadius(_rectangleDesigner);
					if (_roundingsController.IsEnabledRounding(CornerType.TopLeft))
					{
						SetRoundings(RectangleRoundingsEditorUtils.GetRadius(cornersRadius, CornerType.TopLeft), new []{CornerType.TopLeft, CornerType.TopRight, CornerType.BottomLeft, CornerType.BottomRight});
					}
					else if (_roundingsController.IsEnabledRounding(CornerType.TopRight))
					{
						SetRoundings(RectangleRoundingsEditorUtils.GetRadius(cornersRadius, CornerType.TopRight), new[] { CornerType.TopRight, CornerType.BottomLeft, CornerType.BottomRight });
					}
					else if (_roundingsController.IsEnabledRounding(CornerType.BottomLeft))
					{
						SetRoundings(RectangleRoundingsEditorUtils.GetRadius(cornersRadius, CornerType.BottomLeft), new[] { CornerType.BottomLeft, CornerType.BottomRight});
					}
				}
				else
				{
					_roundingsController.UpdateRoundings();
				}
			}
			else
			{
				_roundingsController.UpdateRoundings();
			}
		}

		/// <summary>
		/// Writes the radius only to the given corners that are enabled, passing transform false.
		/// It then refreshes the controller and repaints the preview.
		/// </summary>
		private void SetRoundings(float radius, IEnumerable<CornerType> corners)
		{
			foreach (CornerType cornerType in corners.Where(cornerType => _roundingsController.IsEnabledRounding(cornerType)))
			{
				SetCornerValue(radius, cornerType, false);
			}
			_roundingsController.UpdateRoundings();
			_behaviorService.Invalidate();
		}

		private int SelectedCornersCount => _corners.Count(cornerType => _roundingsController.IsEnabledRounding(cornerType));

		/// <summary>
		/// Handles changes raised by the controller. Only checked corners receive the new rounding,
		/// so unchecked corners keep their value. Unlike the check-box paths, these writes pass
		/// transform true.
		/// </summary>
		private void RoundingChanged(RoundingChangedEventArgs args)
		{
			if (args == null)
			{
				return;
			}
			if (args.CornerType == CornerType.All)
			{
				foreach (CheckBoxEx box in _cornerBoxes.Values)
				{
					if (box.Checked)
					{
						int rounding = args.RectangleRoundings.GetRounding(GetCornerType(box));
						SetCornerValue(rounding, GetCornerType(box), true);
					}
				}
			}
			else
			{
				// The indexer throws if the corner is not one of the four keys. The All case is
				// handled above.
				CheckBoxEx box = _cornerBoxes[args.CornerType];
				if (box.Checked)
				{
					int rounding = args.RectangleRoundings.GetRounding(GetCornerType(box));
					SetCornerValue(rounding, GetCornerType(box), true);
				}
			}
		}

		/// <summary>
		/// Different-radius is checked first, then same-radius is checked only when GetEqualCorners
		/// returns exactly one group.
		/// </summary>
		private void InitializeCornerBoxes()
		{
			List<CornerType[]> equalCorners = RectangleRoundingsEditorUtils.GetEqualCorners(_corners, _rectangleDesigner);
			_differentRadiusButton.Checked = true;
			if (equalCorners.Count == 1)
			{
				_sameRadiusButton.Checked = true;
			}
			var corners = _corners;
			if (corners != null)
			{
				float indentedRadius = RectangleRoundingsEditorUtils.GetRadius(_cornersRadius, CornerType.All);
				foreach (CornerType cornerType in corners)
				{
					// A corner starts checked if its own radius or the all-corners radius is
					// positive. A positive all-corners radius therefore checks every box.
					if (RectangleRoundingsEditorUtils.GetRadius(_cornersRadius, cornerType) > 0f || indentedRadius > 0f)
					{
						SetCornerCheckBox(cornerType, true);
					}
				}
			}
			ManageGlyphs();
		}

		/// <summary>
		/// Removes all five handles before adding, so repeated calls never stack duplicates.
		/// </summary>
		private void ManageGlyphs()
		{
			RemoveAdorners();
			if (_sameRadiusButton.Checked)
			{
				_behaviorService.AddToDefaultAdorner(_grabHandles[CornerType.All]);
			}
			else
			{
				foreach (CornerType cornerType in _cornerBoxes.Keys)
				{
					_behaviorService.AddToDefaultAdorner(_grabHandles[cornerType]);
				}
			}
			_behaviorService.Invalidate();
		}

		private void SetCornerCheckBox(CornerType corner, bool value)
		{
			if (corner == CornerType.All)
			{
				foreach (CheckBoxEx checkBox in _cornerBoxes.Values)
				{
					checkBox.Checked = value;
				}
				return;
			}
			_cornerBoxes[corner].Checked = value;
		}

		/// <summary>
		/// Throws if the box's Tag has not been set to a GrabHandleGlyph.
		/// </summary>
		private static CornerType GetCornerType(CheckBoxEx box)
		{
			return ((GrabHandleGlyph) box.Tag).CornerType;
		}

		private void SetCornerValue(float radius, CornerType cornerType, bool transform)
		{
			RectangleRoundingsEditorUtils.SetCornersRadius(ServiceProvider, _behaviorService, _rectangleDesigner, cornerType, radius, transform);
			UpdatePropertyGrid();
		}

		/// <summary>
		/// Does nothing when no PropertyGrid service is available. Reassigning SelectedObject makes
		/// the grid show the values just written.
		/// </summary>
		private void UpdatePropertyGrid()
		{
			PropertyGrid propertyGrid = (ServiceProvider.GetService(typeof(PropertyGrid)) as PropertyGrid);
			if (propertyGrid == null)
			{
				return;
			}
			propertyGrid.SelectedObject = _rectangleDesigner.Control;
			propertyGrid.Update();
		}

		/// <summary>
		/// Keeps _isInitialized false while controls are created so DoLayout skips positioning.
		/// Layout of this editor and of the inner panel is suspended during the build, and the
		/// adorner window is docked to fill the rectangle panel as the preview area.
		/// </summary>
		private void InitializeComponent()
		{
			_isInitialized = false;
			ControlGroupHeadingLabel group = new ControlGroupHeadingLabel(ServiceProvider);
			_sameRadiusButton = new RadioButtonEx(ServiceProvider);
			_differentRadiusButton = new RadioButtonEx(ServiceProvider);
			_roundingsEditorPanel = new PanelEx();
			_rectanglePanel = new PanelEx();
			_cornerBoxes.Add(CornerType.TopLeft, new CheckBoxEx(ServiceProvider));
			_cornerBoxes.Add(CornerType.TopRight, new CheckBoxEx(ServiceProvider));
			_cornerBoxes.Add(CornerType.BottomLeft, new CheckBoxEx(ServiceProvider));
			_cornerBoxes.Add(CornerType.BottomRight, new CheckBoxEx(ServiceProvider));
			using (new SuspendLayoutTransaction(this))
			{
				using (new SuspendLayoutTransaction(_roundingsEditorPanel))
				{
					Controls.Clear();
					_roundingsEditorPanel.Controls.Clear();
					group.Text = CommonSmartPanel.RoundedRectangle;
					group.TabStop = false;
					_sameRadiusButton.Text = CommonSmartPanel.UseSameRadius;
					_sameRadiusButton.Indentions = 1;
					_differentRadiusButton.Text = CommonSmartPanel.UseDifferentRadius;
					_differentRadiusButton.Indentions = 1;
					_roundingsEditorPanel.Margin = new Padding(0);
					_roundingsEditorPanel.Padding = new Padding(0);
					_roundingsEditorPanel.Height = 150;
					_roundingsEditorPanel.Controls.Add(_rectanglePanel);
					_rectanglePanel.Controls.Add(_behaviorService.AdornerWindowControl);
					_behaviorService.AdornerWindowControl.Dock = DockStyle.Fill;
					_behaviorService.AdornerWindowControl.BackColor = Color.White;
					foreach (CheckBoxEx checkBox in _cornerBoxes.Values)
					{
						_roundingsEditorPanel.Controls.Add(checkBox);
						checkBox.Margin = new Padding(0);
						checkBox.Padding = new Padding(0);
					}
					Controls.Add(group);
					Controls.Add(_sameRadiusButton);
					Controls.Add(_differentRadiusButton);
					Controls.Add(_roundingsEditorPanel);
					ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
				}
			}
			_isInitialized = true;
		}

		/// <summary>
		/// Checking a box in same-radius mode copies the radius of another checked box, or the
		/// designer default when no other box is checked. Checking a box in different-radius mode
		/// keeps the designer's existing value. Unchecking a box writes 0.
		/// </summary>
		private void CornerBoxChanged(object sender, EventArgs e)
		{
			CheckBoxEx checkBoxEx = (CheckBoxEx) sender;
			if (checkBoxEx.Checked)
			{
				if (_sameRadiusButton.Checked)
				{
					float newRadius = GetSameCheckedRadius(checkBoxEx) ?? RectangleRoundingsEditorUtils.GetDefaultRadius(_rectangleDesigner);
					if (Math.Abs(newRadius - RectangleRoundingsEditorUtils.GetRadius(RectangleRoundingsEditorUtils.GetCornersRadius(_rectangleDesigner), GetCornerType(checkBoxEx))) > 0.001f) // Different radiuses are possible because of measure units
					{
						SetCornerValue(newRadius, GetCornerType(checkBoxEx), false);
					}
				}
			}
			else
			{
				SetCornerValue(0, GetCornerType(checkBoxEx), false);
			}
			// The controller's enabled flag is updated after the radius write, then the preview is
			// refreshed.
			_roundingsController.SetRoundingEnabled(GetCornerType(checkBoxEx), checkBoxEx.Checked);
			_roundingsController.UpdateRoundings();
			_behaviorService.Invalidate();
		}

		/// <summary>
		/// Searches the panel's check boxes in the order they were added and returns the designer
		/// radius of the first checked box other than the one passed in, or null when none is
		/// checked.
		/// </summary>
		private float? GetSameCheckedRadius(CheckBoxEx except)
		{
			var box = _roundingsEditorPanel.Controls.OfType<CheckBoxEx>().FirstOrDefault(x => x != except && x.Checked);
			return box == null ? default(float?) : RectangleRoundingsEditorUtils.GetRadius(RectangleRoundingsEditorUtils.GetCornersRadius(_rectangleDesigner), GetCornerType(box));
		}

		private void RemoveAdorners()
		{
			foreach (CornerType corner in _corners)
			{
				_behaviorService.RemoveFromDefaultAdorner(_grabHandles[corner]);
			}
			_behaviorService.RemoveFromDefaultAdorner(_grabHandles[CornerType.All]);
		}

		/// <summary>
		/// The behavior service is created by this editor, so it is disposed here.
		/// </summary>
		protected override void Dispose(bool isDisposing)
		{
			try
			{
				if (isDisposing)
				{
					if (_behaviorService != null)
					{
						_behaviorService.Dispose();
					}
				}
			}
			finally
			{
				base.Dispose(isDisposing);
			}
		}

		/// <summary>
		/// Clears the cache so that DoLayout recomputes positions for the new size.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			_cachedLayoutSize = Size.Empty;
			DoLayout();
		}

		/// <summary>
		/// Computes the layout once and reuses it until the next OnLayout. At 96 dpi with width W,
		/// the boxes are 15 by 15 and TopRight sits at x = W-20. The rectangle panel spans x 20 to
		/// W-20, with width W-40, and the bottom boxes sit at y = 150-15-5-12 = 118.
		/// </summary>
		private Size DoLayout()
		{
			if (_isInitialized && _cachedLayoutSize.IsEmpty)
			{
				CheckBoxEx topLeftBox = _cornerBoxes[CornerType.TopLeft];
				CheckBoxEx topRightBox = _cornerBoxes[CornerType.TopRight];
				CheckBoxEx bottomLeftBox = _cornerBoxes[CornerType.BottomLeft];
				CheckBoxEx bottomRightBox = _cornerBoxes[CornerType.BottomRight];
				using (new SuspendLayoutTransaction(this, true))
				{
					using (new SuspendLayoutTransaction(_roundingsEditorPanel, true))
					{
						_roundingsEditorPanel.Top = _differentRadiusButton.Bottom;
						_roundingsEditorPanel.Height = RoundingsEditorPanelHeight;
						_roundingsEditorPanel.Width = Width;
						// Scales the 15-pixel box size by DPI. For example, 144 dpi gives
						// 15*144/96 = 22.5, which is truncated to 22.
						topLeftBox.Size = topRightBox.Size = bottomLeftBox.Size = bottomRightBox.Size = new Size((int)(15 * Globals.dpiX / 96), (int)(15 * Globals.dpiY / 96));
						topLeftBox.Location = new Point(RoundingsEditorIndent, 21);
						topRightBox.Location = new Point(_roundingsEditorPanel.Width - RoundingsEditorIndent - topRightBox.Width, 21);
						bottomLeftBox.Location = new Point(RoundingsEditorIndent, _roundingsEditorPanel.Height - bottomLeftBox.Height - RoundingsEditorIndent - 12);
						bottomRightBox.Location = new Point(_roundingsEditorPanel.Width - RoundingsEditorIndent - bottomLeftBox.Width, _roundingsEditorPanel.Height - bottomLeftBox.Height - RoundingsEditorIndent - 12);
						_rectanglePanel.Location = new Point(RoundingsEditorIndent + topLeftBox.Size.Width, RoundingsEditorIndent);
						_rectanglePanel.Size = new Size(topRightBox.Left - topLeftBox.Right, _roundingsEditorPanel.Height - RoundingsEditorIndent);
						// The reported height ends at the bottom of the roundings panel.
						_cachedLayoutSize = new Size(Width, _roundingsEditorPanel.Bottom);
					}
				}
			}
			return _cachedLayoutSize;
		}

		/// <summary>
		/// Ignores availableSize and returns the cached or freshly computed layout size.
		/// </summary>
		public override Size GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}
	}
}
