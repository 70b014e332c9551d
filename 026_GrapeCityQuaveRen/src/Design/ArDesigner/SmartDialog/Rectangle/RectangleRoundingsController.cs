/*
 * Holds the four corner radii of a rounded rectangle being edited and tells the grab handles when
 * they change. UpdateRoundings reads the radii through the shape's designer and uses the shared
 * radius for any corner without its own value. It runs again whenever the adorner window is
 * resized, then raises RoundingUpdatedInternal so the handles reposition. During a drag,
 * RaiseRoundingChanging and RaiseRoundingChanged store the new radii before notifying listeners. A
 * separate flag set records which corners may be rounded, and changing it raises
 * RoundingEnabledChanged.
 */
using System;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
	/// <summary>
	/// A value type, so copies returned from properties are independent, and edits must be handed
	/// back to the controller to take effect.
	/// </summary>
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

		public int GetRounding(CornerType cornerType)
		{
			if (cornerType == CornerType.TopLeft) return _topLeft;
			if (cornerType == CornerType.TopRight) return _topRight;
			if (cornerType == CornerType.BottomLeft) return _bottomLeft;
			if (cornerType == CornerType.BottomRight) return _bottomRight;
			// Any value other than the four single corners, All included, reads as 0.
			return 0;
		}

		public void SetRounding(int radius, CornerType cornerType)
		{
			if (cornerType == CornerType.TopLeft) _topLeft = radius;
			if (cornerType == CornerType.TopRight) _topRight = radius;
			if (cornerType == CornerType.BottomLeft) _bottomLeft = radius;
			if (cornerType == CornerType.BottomRight) _bottomRight = radius;
			// All writes the same radius to every corner; the other values change only their own
			// field.
			if (cornerType == CornerType.All) _topLeft = _topRight = _bottomLeft = _bottomRight = radius;
		}
	}

	internal sealed class RectangleRoundingsController
	{
		public delegate void CornerRoundingHandler(CornerRoundingHandlerEventArgs sender);
		public delegate void RoundingChangedHandler(RoundingChangedEventArgs sender);
		public delegate void RoundingChangedInternalHandler(RoundingChangedEventArgs sender);

		/// <summary>
		/// Every radius is 0 until UpdateRoundings or one of the Raise methods stores values.
		/// </summary>
		private RectangleRoundings _rectangleRoundings;

		private readonly System.IServiceProvider _serviceProvider;
		private readonly DdrDesigner.Designers.SmartPanelBehaviorService _behaviorService;
		private readonly ArDesigner.Designers.ReportControlDesigner _roundedShapeDesigner;
		/// <summary>
		/// CornerType is treated as bit flags here, and all corners start enabled.
		/// </summary>
		private CornerType _enabledCorners = CornerType.All;

		#region Constructor

		public RectangleRoundingsController(System.IServiceProvider serviceProvider, 
			DdrDesigner.Designers.SmartPanelBehaviorService behaviorService,
			ArDesigner.Designers.ReportControlDesigner roundedShapeDesigner)
		{
			_serviceProvider = serviceProvider;
			_behaviorService = behaviorService;
			_roundedShapeDesigner = roundedShapeDesigner;

			// Without a behavior service or adorner control there is no resize subscription, so
			// the radii only refresh on explicit UpdateRoundings calls.
			if (_behaviorService != null && _behaviorService.AdornerWindowControl != null)
			{
				_behaviorService.AdornerWindowControl.SizeChanged += AdornerSizeChanged;
			}
		}

		#endregion Constructor

		#region Events

		public event RoundingChangedHandler RoundingChanging;
		public event RoundingChangedHandler RoundingChanged;
		public event RoundingChangedInternalHandler RoundingUpdatedInternal;
		public event CornerRoundingHandler RoundingEnabledChanged;

		#endregion

		#region Read-only-properties

		public RectangleRoundings Roundings
		{
			get { return _rectangleRoundings; }
		}

		#endregion

		#region Methods

		public void SetRoundingEnabled(CornerType cornerType, bool enabled)
		{
			OnEnableRounding(cornerType, enabled);
		}

		#endregion

		#region Event-Handling

		private void AdornerSizeChanged(object sender, EventArgs e)
		{
			UpdateRoundings();
		}

		#endregion Event-Handling

		#region Utilites

		public void UpdateRoundings()
		{
			var defaultRadius = RectangleRoundingsEditorUtils.GetCornerRadius(_serviceProvider, _behaviorService, _roundedShapeDesigner, CornerType.All);
			var roundingValues = RectangleRoundingsEditorUtils.GetCornersRadius(_roundedShapeDesigner);

			// A corner whose own value is null takes the shared radius; otherwise its radius is
			// computed for that corner.
			var topLeftRadius = roundingValues.TopLeft == null ? defaultRadius : RectangleRoundingsEditorUtils.GetCornerRadius(_serviceProvider, _behaviorService, _roundedShapeDesigner, CornerType.TopLeft);
			var topRightRadius = roundingValues.TopRight == null ? defaultRadius : RectangleRoundingsEditorUtils.GetCornerRadius(_serviceProvider, _behaviorService, _roundedShapeDesigner, CornerType.TopRight);
			var bottomLeftRadius = roundingValues.BottomLeft == null ? defaultRadius : RectangleRoundingsEditorUtils.GetCornerRadius(_serviceProvider, _behaviorService, _roundedShapeDesigner, CornerType.BottomLeft);
			var bottomRightRadius = roundingValues.BottomRight == null ? defaultRadius : RectangleRoundingsEditorUtils.GetCornerRadius(_serviceProvider, _behaviorService, _roundedShapeDesigner, CornerType.BottomRight);

			_rectangleRoundings.SetRounding(topLeftRadius, CornerType.TopLeft);
			_rectangleRoundings.SetRounding(topRightRadius, CornerType.TopRight);
			_rectangleRoundings.SetRounding(bottomLeftRadius, CornerType.BottomLeft);
			_rectangleRoundings.SetRounding(bottomRightRadius, CornerType.BottomRight);

			// The event carries CornerType.All, since any corner may have changed.
			OnRoundingUpdatedInternal();
		}

		private void OnRoundingUpdatedInternal()
		{
			if (RoundingUpdatedInternal != null) RoundingUpdatedInternal(new RoundingChangedEventArgs(_rectangleRoundings));
		}

		private void OnEnableRounding(CornerType cornerType, bool enabled)
		{
			if (enabled)
			{
				// Bits are added or removed without touching the others. The event reports the
				// corner and state exactly as passed in, even when the set did not change.
				_enabledCorners |= cornerType;
			}
			else
			{
				_enabledCorners &= ~cornerType;
			}

			if (RoundingEnabledChanged != null) RoundingEnabledChanged(new CornerRoundingHandlerEventArgs(cornerType, enabled));
		}

		public void RaiseRoundingChanging(CornerType cornerType, RectangleRoundings roundings)
		{
			// Stored before the event fires, so handlers that read Roundings see the new radii.
			_rectangleRoundings = roundings;
			if (RoundingChanging != null) RoundingChanging(new RoundingChangedEventArgs(cornerType, roundings));
		}

		public void RaiseRoundingChanged(CornerType cornerType, RectangleRoundings roundings)
		{
			_rectangleRoundings = roundings;
			if (RoundingChanged != null) RoundingChanged(new RoundingChangedEventArgs(cornerType, roundings));
		}

		public bool IsEnabledRounding(CornerType cornerType)
		{
			// True only when every bit of cornerType is in the enabled set, so a combined value
			// counts as enabled only when all of its corners are.
			return (cornerType & _enabledCorners) == cornerType;
		}

		#endregion Utilites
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
		/// Used for controller-wide updates, which are tagged with CornerType.All.
		/// </summary>
		public RoundingChangedEventArgs(RectangleRoundings rectangleRoundings) : this(CornerType.All, rectangleRoundings)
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
