/*
 * Holds the four corner radii of a rounded rectangle, and the controller that keeps the current
 * radii, the set of enabled corners and the events that glyphs and the designer follow.
 * UpdateRoundings rebuilds the radii from the designer's rounding expressions and raises
 * RoundingUpdatedInternal so handles reposition. Drag code calls RaiseRoundingChanging and
 * RaiseRoundingChanged, which store the new radii before notifying listeners. Because
 * RectangleRoundings is a struct, the Roundings property and the event arguments hand out copies.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.XPath;

using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal struct RectangleRoundings
	{
		private int _topLeft;
		private int _topRight;
		private int _bottomLeft;
		private int _bottomRight;

		public RectangleRoundings(int topLeft, int topRight, int bottomLeft, int bottomRight)
		{
			_topLeft = topLeft;
			_topRight = topRight;
			_bottomLeft = bottomLeft;
			_bottomRight = bottomRight;
		}

		/// <summary>
		/// Any value other than the four single corners, including CornerType.All, yields 0.
		/// </summary>
		public int GetRounding(CornerType cornerType)
		{
			switch (cornerType)
			{
				case CornerType.TopLeft: return _topLeft;
				case CornerType.TopRight: return _topRight;
				case CornerType.BottomLeft: return _bottomLeft;
				case CornerType.BottomRight: return _bottomRight;
				default: return 0;
			}
		}

		/// <summary>
		/// CornerType.All sets all four radii; a value equal to none of the five tested values
		/// changes nothing.
		/// </summary>
		public void SetRounding(int radius, CornerType cornerType)
		{
			if (cornerType == CornerType.TopLeft)
			{
				_topLeft = radius;
			}

			if (cornerType == CornerType.TopRight)
			{
				_topRight = radius;
			}

			if (cornerType == CornerType.BottomLeft)
			{
				_bottomLeft = radius;
			}
			
			if(cornerType == CornerType.BottomRight)
			{
				_bottomRight = radius;
			}

			if (cornerType == CornerType.All)
			{
				_topLeft = _topRight = _bottomLeft = _bottomRight = radius;
			}
		}
	}

	internal sealed class RectangleRoundingsController
	{
		private RectangleRoundings _rectangleRoundings;
		private readonly SmartPanelBehaviorService _behaviorService;
		private readonly ReportItemDesigner _roundedShapeDesigner;

		/// <summary>
		/// Bit set of corners whose rounding is enabled; it starts with every corner enabled.
		/// </summary>
		private CornerType _enabledCorners = CornerType.All;

		public RectangleRoundingsController(SmartPanelBehaviorService behaviorService, ReportItemDesigner roundedShapeDesigner)
		{
			_behaviorService = behaviorService;
			_roundedShapeDesigner = roundedShapeDesigner;
			if (_behaviorService != null && _behaviorService.AdornerWindowControl != null)
			{
				// Resizing the adorner window recomputes the radii, so the handles follow the new
				// pixel positions.
				_behaviorService.AdornerWindowControl.SizeChanged += AdornerSizeChanged;
			}
		}

		public delegate void CornerRoundingHandler(CornerRoundingHandlerEventArgs sender);
		public delegate void RoundingChangedHandler(RoundingChangedEventArgs sender);
		public delegate void RoundingChangedInternalHandler(RoundingChangedEventArgs sender);

		public event RoundingChangedHandler RoundingChanging;
		public event RoundingChangedHandler RoundingChanged;

		public event RoundingChangedInternalHandler RoundingUpdatedInternal;
		public event CornerRoundingHandler RoundingEnabledChanged;

		public RectangleRoundings Roundings
		{
			
			get { return _rectangleRoundings; }
		}

		public void SetRoundingEnabled(CornerType cornerType, bool enabled)
		{
			OnEnableRounding(cornerType, enabled);
		}

		private void AdornerSizeChanged(object sender, EventArgs e)
		{
			UpdateRoundings();
		}

		public void UpdateRoundings()
		{
			// The radius for CornerType.All is the fallback for any corner whose own expression
			// does not evaluate to a valid length.
			int radius = RectangleRoundingsEditorUtils.GetCornerRadius(_behaviorService, _roundedShapeDesigner, CornerType.All);
			ExpressionEvaluator evaluator = _roundedShapeDesigner.Evaluator;
			DesignRoundingRadius roundingValues = ((IRoundedShapeDesigner)(_roundedShapeDesigner)).RoundingRadius;
			int topLeftRadius = evaluator.EvaluateAsLength(roundingValues.TopLeft).IsValid ? RectangleRoundingsEditorUtils.GetCornerRadius(_behaviorService, _roundedShapeDesigner, CornerType.TopLeft) : radius;
			int topRightRadius = evaluator.EvaluateAsLength(roundingValues.TopRight).IsValid ? RectangleRoundingsEditorUtils.GetCornerRadius(_behaviorService, _roundedShapeDesigner, CornerType.TopRight) : radius;
			int bottomLeftRadius = evaluator.EvaluateAsLength(roundingValues.BottomLeft).IsValid ? RectangleRoundingsEditorUtils.GetCornerRadius(_behaviorService, _roundedShapeDesigner, CornerType.BottomLeft) : radius;
			int bottomRightRadius = evaluator.EvaluateAsLength(roundingValues.BottomRight).IsValid ? RectangleRoundingsEditorUtils.GetCornerRadius(_behaviorService, _roundedShapeDesigner, CornerType.BottomRight) : radius;
			// The corners are written into the stored struct field itself, not into a copy taken
			// from the Roundings property.
			_rectangleRoundings.SetRounding(topLeftRadius, CornerType.TopLeft);
			_rectangleRoundings.SetRounding(topRightRadius, CornerType.TopRight);
			_rectangleRoundings.SetRounding(bottomLeftRadius, CornerType.BottomLeft);
			_rectangleRoundings.SetRounding(bottomRightRadius, CornerType.BottomRight);

			// Listeners receive the arguments with CornerType.All, because every corner may have
			// changed.
			OnRoundingUpdatedInternal();
		}

		private void OnRoundingUpdatedInternal()
		{
			if (RoundingUpdatedInternal != null)
			{
				RoundingUpdatedInternal.Invoke(new RoundingChangedEventArgs(_rectangleRoundings));
			}
		}

		private void OnEnableRounding(CornerType cornerType, bool enabled)
		{
			// Enabling ORs the corner's bits into the set and disabling clears them, so enabling
			// or disabling the same corner twice leaves the set the same.
			if (enabled)
			{
				_enabledCorners |= cornerType;
			}
			else
			{
				_enabledCorners &= ~(cornerType);
			}

			if (RoundingEnabledChanged != null)
			{
				RoundingEnabledChanged.Invoke(new CornerRoundingHandlerEventArgs(cornerType, enabled));
			}
		}

		public void RaiseRoundingChanging(CornerType cornerType, RectangleRoundings roundings)
		{
			// The roundings are stored before the event fires, so handlers that read Roundings
			// already see the new values.
			_rectangleRoundings = roundings;

			if (RoundingChanging != null)
			{
				RoundingChanging.Invoke(new RoundingChangedEventArgs(cornerType, roundings));
			}
		}

		/// <summary>
		/// Same as RaiseRoundingChanging, but for the final value when the drag ends rather than
		/// while it moves.
		/// </summary>
		public void RaiseRoundingChanged(CornerType cornerType, RectangleRoundings roundings)
		{
			_rectangleRoundings = roundings;

			if (RoundingChanged != null)
			{
				RoundingChanged.Invoke(new RoundingChangedEventArgs(cornerType, roundings));
			}
		}

		public bool IsEnabledRounding(CornerType cornerType)
		{
			// True only when every bit of cornerType is enabled, so asking for a combined value
			// fails if any one of its corners is disabled.
			return (cornerType & _enabledCorners) == cornerType;
		}
	}

	internal sealed class RoundingChangedEventArgs : EventArgs
	{
		private readonly RectangleRoundings _rectangleRoundings;
		private readonly CornerType _cornerType;

		public RoundingChangedEventArgs(CornerType cornerType, RectangleRoundings rectangleRoundings)
		{
			_rectangleRoundings = rectangleRoundings;
			_cornerType = cornerType;
		}

		/// <summary>
		/// Used for whole-shape updates, where no single corner caused the change.
		/// </summary>
		public RoundingChangedEventArgs(RectangleRoundings rectangleRoundings)
			: this(CornerType.All, rectangleRoundings)
		{
			_rectangleRoundings = rectangleRoundings;
		}

		public RectangleRoundings RectangleRoundings
		{
			get { return _rectangleRoundings; }
		}

		public CornerType CornerType
		{
			get { return _cornerType; }
		}
	}

	internal sealed class CornerRoundingHandlerEventArgs : EventArgs
	{
		private readonly CornerType _cornerType;
		private readonly bool _enabled;

		public CornerRoundingHandlerEventArgs(CornerType cornerType, bool enabled)
		{
			_cornerType = cornerType;
			_enabled = enabled;
		}

		public CornerType CornerType
		{
			get { return _cornerType; }
		}

		public bool Enabled
		{
			get { return _enabled; }
		}
	}
}
