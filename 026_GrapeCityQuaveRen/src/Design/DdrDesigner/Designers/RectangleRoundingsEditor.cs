/*
 * Edits the corner radii of a rounded report shape in a smart panel. It shows a small preview
 * inside the behavior service's adorner window with grab-handle glyphs, four corner check boxes,
 * and two radio buttons that choose one shared radius or separate radii per corner. Edits travel
 * two ways: when the controller raises RoundingChanged, the new radius is written back into the
 * designer's radius expressions; check box and radio button changes write expressions first, then
 * ask the controller to refresh and the adorner to repaint. Construction order matters: the
 * controller and glyphs must exist before InitializeComponent builds the boxes, and each box's Tag
 * must hold its glyph before GetCornerType is called. Layout is computed once and cached until the
 * next OnLayout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Size = System.Drawing.Size;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class RectangleRoundingsEditor : DesignerActionContainer
	{
		/// <summary>
		/// Stays false while InitializeComponent builds the controls, so DoLayout does not position
		/// controls that do not exist yet.
		/// </summary>
		private bool _isInitialized;
		private RadioButtonEx _sameRadiusButton;
		private RadioButtonEx _differentRadiusButton;
		private Panel _roundingsEditorPanel;
		private Panel _rectanglePanel;
		/// <summary>
		/// Size.Empty means the layout is stale; OnLayout resets it and DoLayout fills it.
		/// </summary>
		private Size _cachedLayoutSize;

		private const int RoundingsEditorIndent = 5;
		private const int RoundingsEditorPanelHeight = 150;

		/// <summary>
		/// Holds one glyph per real corner plus one for CornerType.All, which is why the capacity
		/// is five.
		/// </summary>
		private readonly Dictionary<CornerType, GrabHandleGlyph> _grabHandles = new Dictionary<CornerType, GrabHandleGlyph>(5);
		private readonly SmartPanelBehaviorService _behaviorService;
		private readonly ReportItemDesigner _rectangleDesigner;
		private IComponentChangeService _componentChangeService;
		private readonly Dictionary<CornerType, CheckBoxEx> _cornerBoxes = new Dictionary<CornerType, CheckBoxEx>(4);
		private readonly Dictionary<CornerType, ComponentProperty> _properties = new Dictionary<CornerType, ComponentProperty>(5);
		private LengthExpressionInfoConverter _lengthExpressionInfoConverter;
		private readonly RectangleRoundingsController _roundingsController;
		private readonly IRoundedShapeDesigner _roundedShapeDesigner;
		/// <summary>
		/// Fixed iteration order. RadiusUsageChanged also uses it as the precedence order for
		/// choosing a reference radius.
		/// </summary>
		private readonly CornerType[] _corners = new[] { CornerType.TopLeft, CornerType.TopRight, CornerType.BottomLeft, CornerType.BottomRight };

		public RectangleRoundingsEditor(IServiceProvider serviceProvider, ReportItemDesigner rectangleDesigner) : base(serviceProvider, true)
		{
			if (rectangleDesigner == null)
				return;

			_rectangleDesigner = rectangleDesigner;
			// The designer must also implement IRoundedShapeDesigner; otherwise this cast throws
			// InvalidCastException.
			_roundedShapeDesigner = (IRoundedShapeDesigner)rectangleDesigner;
			_behaviorService = new SmartPanelBehaviorService();
			_roundingsController = new RectangleRoundingsController(_behaviorService, _rectangleDesigner);
			_roundingsController.RoundingChanged += RoundingChanged;

			_grabHandles.Add(CornerType.All, new AllCornersHandleGlyph(_behaviorService, _roundingsController));
			_grabHandles.Add(CornerType.TopLeft, new SingleCornerHandleGlyph(_behaviorService, _roundingsController, CornerType.TopLeft));
			_grabHandles.Add(CornerType.TopRight, new SingleCornerHandleGlyph(_behaviorService, _roundingsController, CornerType.TopRight));
			_grabHandles.Add(CornerType.BottomLeft, new SingleCornerHandleGlyph(_behaviorService, _roundingsController, CornerType.BottomLeft));
			_grabHandles.Add(CornerType.BottomRight, new SingleCornerHandleGlyph(_behaviorService, _roundingsController, CornerType.BottomRight));

			_behaviorService.AddToDefaultAdorner(new RectangleDashedBorderGlyph(_behaviorService, _roundingsController));
			_behaviorService.AddToDefaultAdorner(new RectangleSolidBorderGlyph(_behaviorService, _roundingsController));
			// Clamps any stored radius before the check boxes read the radii to decide their
			// initial state.
			AdjustRoundings();
			InitializeComponent();

			// The Tag ties each box to its glyph; GetCornerType reads the corner back from it, so
			// this must run before the loop below and before any handler fires.
			foreach (var cornerBox in _cornerBoxes)
			{
				cornerBox.Value.Tag = _grabHandles[cornerBox.Key];
			}

			InitializeCornerBoxes();
			// Handlers are attached only after InitializeCornerBoxes has set the initial check
			// states, so that setup does not run CornerBoxChanged and write radius values.
			foreach (var cornerBox in _cornerBoxes.Values)
			{
				_roundingsController.SetRoundingEnabled(GetCornerType(cornerBox), cornerBox.Checked);
				cornerBox.CheckedChanged += CornerBoxChanged;
			}

			// Attached after InitializeCornerBoxes has chosen a radio button, so the initial
			// choice does not trigger a re-sync.
			_sameRadiusButton.CheckedChanged += RadiusUsageChanged;
		}

		/// <summary>
		/// Clamps the shared radius and each corner radius to half of the shape's smaller side.
		/// Example: a 2in by 1in shape gives a limit of 0.5in, so a stored 0.8in radius is
		/// rewritten as 0.5in.
		/// </summary>
		private void AdjustRoundings()
		{
			var maxRadius = _rectangleDesigner.ComponentWidth;
			if (maxRadius > _rectangleDesigner.ComponentHeight)
				maxRadius = _rectangleDesigner.ComponentHeight;
			var halfOfRectangleSize = Length.FromTwips(maxRadius.ToTwips() / 2, RectangleRoundingsEditorUtils.GetOriginalUnit());
			var allRadius = RectangleRoundingsEditorUtils.GetRadiusExpression(_roundedShapeDesigner, CornerType.All);
			var pp = _rectangleDesigner.Evaluator.EvaluateAsLength(allRadius);
			if (pp > halfOfRectangleSize)
				SetCornerValue(halfOfRectangleSize, CornerType.All);
			foreach (var corner in _corners)
			{
				var radiusExpression = RectangleRoundingsEditorUtils.GetRadiusExpression(_roundedShapeDesigner, corner);
				var designRadius = _rectangleDesigner.Evaluator.EvaluateAsLength(radiusExpression);
				if (designRadius > halfOfRectangleSize)
					SetCornerValue(halfOfRectangleSize, corner);

			}
		}

		/// <summary>
		/// Rebuilds the visible glyph set first. When switching to a shared radius with at least
		/// two enabled corners, it copies the first enabled corner's radius, in _corners order, to
		/// the later enabled corners. Example: if only TopRight and BottomRight are enabled,
		/// BottomRight takes TopRight's radius. Two or more enabled corners guarantee one of the
		/// first three is enabled, so the three branches cover every case.
		/// </summary>
		private void RadiusUsageChanged(object sender, EventArgs e)
		{
			ManageGlyphs();
			if (_sameRadiusButton.Checked)
			{
				if (SelectedCornersCount >= 2)
				{
					//Order of presedence: TopLeft, TopRight, BottomLeft, BottomRight
					if (_roundingsController.IsEnabledRounding(CornerType.TopLeft))
					{
						var refRadius = GetRoundingRadius(CornerType.TopLeft);
						SetRoundings(refRadius, new[] { CornerType.TopRight, CornerType.BottomLeft, CornerType.BottomRight });
					}
					else if (_roundingsController.IsEnabledRounding(CornerType.TopRight))
					{
						var refRadius = GetRoundingRadius(CornerType.TopRight);
						SetRoundings(refRadius, new[] { CornerType.BottomLeft, CornerType.BottomRight });
					}
					else if (_roundingsController.IsEnabledRounding(CornerType.BottomLeft))
					{
						var refRadius = GetRoundingRadius(CornerType.BottomLeft);
						SetRoundings(refRadius, new[] { CornerType.BottomRight });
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
		/// Corners that are not enabled are filtered out and keep their current value.
		/// </summary>
		private void SetRoundings(Length radius, IEnumerable<CornerType> corners)
		{
			var cornersToSet = corners.Where(cornerType => _roundingsController.IsEnabledRounding(cornerType));
			foreach (var corner in cornersToSet)
			{
				SetCornerValue(radius, corner);
			}
			_roundingsController.UpdateRoundings();
			_behaviorService.Invalidate();
		}

		/// <summary>
		/// An empty corner expression falls back to the shared All radius. If that is also empty,
		/// the result is zero in the original unit.
		/// </summary>
		private Length GetRoundingRadius(CornerType cornerType)
		{
			var originalUnit = RectangleRoundingsEditorUtils.GetOriginalUnit();
			var zero = Length.FromTwips(0, originalUnit);
			var radiusExpression = RectangleRoundingsEditorUtils.GetRadiusExpression(_roundedShapeDesigner, cornerType);

			if (cornerType == CornerType.All)
				return Utils.IsEmptyExpression(radiusExpression) ? zero : _rectangleDesigner.Evaluator.EvaluateAsLength(radiusExpression);

			if (Utils.IsEmptyExpression(radiusExpression))
				//Fall back to the common radius
				radiusExpression = RectangleRoundingsEditorUtils.GetRadiusExpression(_roundedShapeDesigner, CornerType.All);
			return Utils.IsEmptyExpression(radiusExpression) ? zero : _rectangleDesigner.Evaluator.EvaluateAsLength(radiusExpression);
		}

		/// <summary>
		/// Counts only the four real corners enabled in the controller, so the result ranges from 0
		/// to 4.
		/// </summary>
		private int SelectedCornersCount
		{
			get
			{
				var result = 0;
				foreach (var corner in _corners)
				{
					if (_roundingsController.IsEnabledRounding(corner))
						result++;
				}

				return result;
			}
		}

		/// <summary>
		/// Converts the controller's rounding to a design length and writes it back. A shared (All)
		/// change updates every checked box; a single-corner change is ignored when that corner's
		/// box is unchecked.
		/// </summary>
		private void RoundingChanged(RoundingChangedEventArgs args)
		{
			if (args == null)
				return;

			if (args.CornerType == CornerType.All)
			{
				foreach (var cornerBox in _cornerBoxes.Values)
				{
					if (!cornerBox.Checked)
						continue;

					var value = args.RectangleRoundings.GetRounding(GetCornerType(cornerBox));
					var length = RectangleRoundingsEditorUtils.ToDesignCornerRadius(_behaviorService, _rectangleDesigner, value);
					SetCornerValue(length, GetCornerType(cornerBox));
				}
			}
			else
			{
				var cornerBox = _cornerBoxes[args.CornerType];
				if (!cornerBox.Checked)
					return;

				var value = args.RectangleRoundings.GetRounding(GetCornerType(cornerBox));
				var length = RectangleRoundingsEditorUtils.ToDesignCornerRadius(_behaviorService, _rectangleDesigner, value);
				SetCornerValue(length, GetCornerType(cornerBox));
			}
		}

		/// <summary>
		/// Selects "different radius" first and switches to "same radius" only when GetEqualCorners
		/// returns exactly one entry. A corner is checked when its own radius or the shared radius
		/// is positive, so a positive shared radius checks all four corners. This method never
		/// unchecks a box.
		/// </summary>
		private void InitializeCornerBoxes()
		{
			var equalCorners = RectangleRoundingsEditorUtils.GetEqualCorners(_corners, _rectangleDesigner);
			_differentRadiusButton.Checked = true;
			if (equalCorners.Count == 1)
			{
				_sameRadiusButton.Checked = true;
			}
			var corners = _corners;
			if (corners != null)
			{
				var zeroRadiusLength = Length.FromTwips(0, RectangleRoundingsEditorUtils.GetOriginalUnit());
				var defaultRadius = _rectangleDesigner.Evaluator.EvaluateAsLength(
					RectangleRoundingsEditorUtils.GetRadiusExpression(_roundedShapeDesigner, CornerType.All));
				foreach (CornerType cornerType in corners)
				{
					var cornerRadius = _rectangleDesigner.Evaluator.EvaluateAsLength(RectangleRoundingsEditorUtils.GetRadiusExpression(_roundedShapeDesigner, cornerType));
					if (cornerRadius > Length.FromTwips(0, RectangleRoundingsEditorUtils.GetOriginalUnit()) ||
					    defaultRadius > zeroRadiusLength)
						SetCornerCheckBox(cornerType, true);
				}
			}

			ManageGlyphs();
		}

		/// <summary>
		/// Removes all five glyphs before adding the new ones, so repeated calls do not stack
		/// duplicates. Shared mode shows only the All handle; otherwise the four corner handles are
		/// shown.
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
				foreach (var cornerType in _cornerBoxes.Keys)
				{
					_behaviorService.AddToDefaultAdorner(_grabHandles[cornerType]);
				}
			}
			_behaviorService.Invalidate();
		}

		/// <summary>
		/// CornerType.All applies the value to every box.
		/// </summary>
		private void SetCornerCheckBox(CornerType corner, bool value)
		{
			if (corner == CornerType.All)
			{
				foreach (var cornerBox in _cornerBoxes.Values)
				{
					cornerBox.Checked = value;
				}
			}
			else
			{
				_cornerBoxes[corner].Checked = value;
			}
		}

		/// <summary>
		/// Depends on the Tag assigned in the constructor; the cast throws if the Tag is not a
		/// GrabHandleGlyph.
		/// </summary>
		private static CornerType GetCornerType(CheckBoxEx box)
		{
			return ((GrabHandleGlyph)box.Tag).CornerType;
		}

		/// <summary>
		/// Formats the length as text and parses it back through the converter to get an
		/// ExpressionInfo.
		/// </summary>
		private void SetCornerValue(Length length, CornerType cornerType)
		{
			var expressionInfo = (ExpressionInfo)LengthConverter.ConvertFromString(length.ToString());
			SetCornerValue(expressionInfo, cornerType);
		}

		private void SetCornerValue(ExpressionInfo expressionInfo, CornerType cornerType)
		{
			RectangleRoundingsEditorUtils.SetCornersRadius(ServiceProvider, _behaviorService,
				_rectangleDesigner, cornerType, expressionInfo);
		}

		/// <summary>
		/// Returns a cached property when one exists; otherwise creates one from the corner's
		/// property name on RoundingRadiusDefinition.
		/// </summary>
		private ComponentProperty GetCornerProperty(CornerType cornerType)
		{
			ComponentProperty result;
			if (!_properties.TryGetValue(cornerType, out result))
			{
				var propertyName = RectangleRoundingsEditorUtils.GetCornerPropertyName(cornerType);
				result = ComponentProperty.Create(_roundedShapeDesigner.RoundingRadiusDefinition, propertyName);
			}

			return result;
		}

		/// <summary>
		/// Created lazily on first use and reused by every SetCornerValue call.
		/// </summary>
		private LengthExpressionInfoConverter LengthConverter => _lengthExpressionInfoConverter ??
		                                                         (_lengthExpressionInfoConverter = new LengthExpressionInfoConverter());

		/// <summary>
		/// Builds every child control while layout is suspended on the editor and on the inner
		/// panel. The adorner window fills the rectangle panel on a white background and shows the
		/// preview. The StackLayoutManager is added to ComponentsToDispose so it is disposed along
		/// with the editor.
		/// </summary>
		private void InitializeComponent()
		{
			_isInitialized = false;
			var labelRounding = new ControlGroupHeadingLabel(ServiceProvider);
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
					labelRounding.Text = Resources.CommonSmartPanel.RoundedRectangle;
					labelRounding.TabStop = false;
					_sameRadiusButton.Text = Resources.CommonSmartPanel.UseSameRadius;
					_sameRadiusButton.Indentions = 1;
					_differentRadiusButton.Text = Resources.CommonSmartPanel.UseDifferentRadius;
					_differentRadiusButton.Indentions = 1;
					_roundingsEditorPanel.Margin = new System.Windows.Forms.Padding(0);
					_roundingsEditorPanel.Padding = new System.Windows.Forms.Padding(0);
					_roundingsEditorPanel.Height = RoundingsEditorPanelHeight;
					_roundingsEditorPanel.Controls.Add(_rectanglePanel);
					_rectanglePanel.Controls.Add(_behaviorService.AdornerWindowControl);
					_behaviorService.AdornerWindowControl.Dock = System.Windows.Forms.DockStyle.Fill;
					_behaviorService.AdornerWindowControl.BackColor = System.Drawing.Color.White;
					foreach (var cornerBox in _cornerBoxes.Values)
					{
						_roundingsEditorPanel.Controls.Add(cornerBox);
						cornerBox.Margin = new System.Windows.Forms.Padding(0);
						cornerBox.Padding = new System.Windows.Forms.Padding(0);
					}

					Controls.Add(labelRounding);
					Controls.Add(_sameRadiusButton);
					Controls.Add(_differentRadiusButton);
					Controls.Add(_roundingsEditorPanel);
					ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
				}
			}
			_isInitialized = true;
		}

		/// <summary>
		/// Does nothing when the report item has no site or no change service; otherwise it reports
		/// a change with no member and no old or new values.
		/// </summary>
		private void RaiseComponentChanged()
		{
			if (_rectangleDesigner?.ReportItem?.Site != null)
			{
				var cs = _rectangleDesigner.ReportItem.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				cs?.OnComponentChanged(_rectangleDesigner.ReportItem, null, null, null);
			}
		}

		/// <summary>
		/// Checking a box in shared mode gives the corner the default radius, unless its expression
		/// already equals it; unchecking writes zero. In both cases the controller's enabled state
		/// is then updated, the roundings are refreshed, and the preview is repainted.
		/// </summary>
		private void CornerBoxChanged(object sender, EventArgs e)
		{
			var cornerBox = (CheckBoxEx)sender;
			if (cornerBox.Checked)
			{
				if (_sameRadiusButton.Checked)
				{
					var defaultRadius = RectangleRoundingsEditorUtils.GetDefaultRadius(_rectangleDesigner);
					if (defaultRadius != RectangleRoundingsEditorUtils.GetRadiusExpression(_roundedShapeDesigner, GetCornerType(cornerBox)))
						SetCornerValue(defaultRadius, GetCornerType(cornerBox));
				}
			}
			else
			{
				var originalUnit = RectangleRoundingsEditorUtils.GetOriginalUnit();
				SetCornerValue(Length.FromTwips(0, originalUnit), GetCornerType(cornerBox));
			}
			_roundingsController.SetRoundingEnabled(GetCornerType(cornerBox), cornerBox.Checked);
			_roundingsController.UpdateRoundings();
			_behaviorService.Invalidate();
		}

		/// <summary>
		/// Removes all five glyphs whether or not they are currently shown.
		/// </summary>
		private void RemoveAdorners()
		{
			foreach (var cornerType in _corners)
			{
				_behaviorService.RemoveFromDefaultAdorner(_grabHandles[cornerType]);
			}
			_behaviorService.RemoveFromDefaultAdorner(_grabHandles[CornerType.All]);
		}

		/// <summary>
		/// The behavior service is disposed only on explicit disposal; the finally block makes sure
		/// the base cleanup still runs if that throws.
		/// </summary>
		protected override void Dispose(bool isDisposing)
		{
			try
			{
				if (isDisposing && _behaviorService != null)
				{
					_behaviorService.Dispose();
				}
			}
			finally
			{
				base.Dispose(isDisposing);
			}
		}

		/// <summary>
		/// Clearing the cache forces DoLayout to recompute positions for the new size.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			_cachedLayoutSize = Size.Empty;
			DoLayout();
		}

		/// <summary>
		/// Corner boxes are 15 pixels, scaled by DPI (22 at 144 dpi). Example at 96 dpi with width
		/// 200: the top boxes sit at y 21, the top-right box at x 180, the bottom boxes at y 118
		/// (150-15-5-12), and the rectangle panel at x 20, 160 wide and 145 high.
		/// </summary>
		private Size DoLayout()
		{
			if (_isInitialized && _cachedLayoutSize.IsEmpty)
			{
				var boxTopLeft = _cornerBoxes[CornerType.TopLeft];
				var boxTopRight = _cornerBoxes[CornerType.TopRight];
				var boxBottomLeft = _cornerBoxes[CornerType.BottomLeft];
				var boxBottomRight = _cornerBoxes[CornerType.BottomRight];
				using (new SuspendLayoutTransaction(this, true))
				{
					using (new SuspendLayoutTransaction(_roundingsEditorPanel, true))
					{
						_roundingsEditorPanel.Top = _differentRadiusButton.Bottom;
						_roundingsEditorPanel.Height = RoundingsEditorPanelHeight;
						_roundingsEditorPanel.Width = Width;
						boxTopLeft.Size = boxTopRight.Size = boxBottomLeft.Size = boxBottomRight.Size =
							new Size((int)(15 * Globals.dpiX / 96f), (int)(15 * Globals.dpiY / 96f));
						boxTopLeft.Location = new Point(RoundingsEditorIndent, 21);
						boxTopRight.Location = new Point(_roundingsEditorPanel.Width - RoundingsEditorIndent - boxTopRight.Width, 21);
						boxBottomLeft.Location = new Point(RoundingsEditorIndent, _roundingsEditorPanel.Height - boxBottomLeft.Height - RoundingsEditorIndent - 12);
						boxBottomRight.Location = new Point(_roundingsEditorPanel.Width - RoundingsEditorIndent - boxBottomLeft.Width, _roundingsEditorPanel.Height - boxBottomLeft.Height - RoundingsEditorIndent - 12);
						_rectanglePanel.Location = new Point(RoundingsEditorIndent + boxTopLeft.Size.Width, RoundingsEditorIndent);
						_rectanglePanel.Size = new Size(boxTopRight.Left - boxTopLeft.Right, _roundingsEditorPanel.Height - RoundingsEditorIndent);
						_cachedLayoutSize = new Size(Width, _roundingsEditorPanel.Bottom);
					}
				}
			}

			return _cachedLayoutSize;
		}

		/// <summary>
		/// Ignores availableSize. Before initialization it returns Size.Empty, because the cache
		/// starts empty and DoLayout skips the work.
		/// </summary>
		public override Size GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}

	}
}
