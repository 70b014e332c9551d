/*
 * Base for the rounding grab handles: it connects a glyph to the roundings controller and gives it
 * a drag behavior. Each handle subscribes to the controller's internal update and enable events,
 * and responds by repositioning itself or toggling its enabled flag. The nested behavior runs the
 * drag. A left press selects the handle and records its pointer offset. Each move repositions it
 * and raises RoundingChanging with the updated roundings. Releasing over the same handle raises
 * RoundingChanged and ends the drag.
 */
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

using System.Drawing;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
	internal abstract class GrabHandleGlyph : Glyph
	{
		public static readonly Color BackgroundColor = Color.Yellow;
		public static readonly Color BorderColor = Color.Black;

		protected readonly SmartPanelBehaviorService _behaviorService;
		protected readonly RectangleRoundingsController _roundingsController;
		private readonly CornerType _cornerType;
		private bool _enabled = true;

		#region Constructor

		protected GrabHandleGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController, CornerType cornerType) : base(new GrabHandleBehavior(roundingsController))
		{
			// With a null service or controller the constructor returns early, so the fields keep
			// their defaults and no events are subscribed.
			if (behaviorService == null) return;
			if (roundingsController == null) return;
			_behaviorService = behaviorService;
			_roundingsController = roundingsController;
			_cornerType = cornerType;

			_roundingsController.RoundingUpdatedInternal += RoundingUpdatedInternal;
			_roundingsController.RoundingEnabledChanged += RoundingEnabledChanged;
		}

		#endregion Constructor

		#region Private-and-protected methods

		public CornerType CornerType
		{
			get { return _cornerType; }
		}

		public bool Enabled
		{
			get
			{
				return _enabled;
			}
		}

		/// <summary>
		/// The base only reacts when the requested corner is exactly this handle's own corner, so a
		/// combined value does not match a single corner.
		/// </summary>
		protected virtual void EnableGlyphInternal(CornerType cornerType, bool enabled)
		{
			if (CornerType == cornerType) _enabled = enabled;
		}

		public void SetEnabled(bool enabled)
		{
			EnableGlyphInternal(CornerType, enabled);
		}

		#endregion Private and protected methods

		#region

		private sealed class GrabHandleBehavior : DdrDesigner.Behavior.Behavior
		{
			/// <summary>
			/// Handle being dragged, kept from press until a release over it.
			/// </summary>
			private GrabHandleGlyph _selectedHandle;
			private readonly RectangleRoundingsController _roundingsController;

			public GrabHandleBehavior(RectangleRoundingsController roundingsController)
			{
				_roundingsController = roundingsController;
			}

			public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLocation)
			{
				var grabHandleGlyph = glyph as GrabHandleGlyph;

				if (grabHandleGlyph != null && button == MouseButtons.Left)
				{
					_selectedHandle = grabHandleGlyph;
				}

				// Even when the press was not a left click on a handle, a handle still held from
				// an earlier press gets its offset recomputed.
				if (_selectedHandle != null)
				{
					_selectedHandle.CalulateMouseDelta(mouseLocation);
				}

				// Every mouse event returns true, whether or not a handle is selected.
				return true;
			}

			public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLocation)
			{
				if (_selectedHandle != null)
				{
					_selectedHandle.UpdateLocation(mouseLocation);
					
					_roundingsController.RaiseRoundingChanging(_selectedHandle.CornerType, _selectedHandle.GetUpdatedRoundings());
				}

				return true;
			}

			public override bool OnMouseUp(Glyph glyph, MouseButtons button)
			{
				// The drag only ends when the release lands on the held handle. Otherwise the
				// handle stays selected and later moves keep dragging it.
				if (_selectedHandle != null && _selectedHandle == glyph)
				{
					_roundingsController.RaiseRoundingChanged(_selectedHandle.CornerType, _selectedHandle.GetUpdatedRoundings());
					_selectedHandle = null;
				}

				return true;
			}
		}

		#region Abstract-members

		public abstract void UpdateLocation(Point mouseLocation);
		public abstract void CalulateMouseDelta(Point mouseLocation);
		public abstract int Radius { get; }

		#endregion Abstract-members

		#region Internal-members

		protected internal abstract void UpdateLocationInternal(RectangleRoundings roundings);

		private void RoundingUpdatedInternal(RoundingChangedEventArgs args)
		{
			if (args == null) return;
			UpdateLocationInternal(args.RectangleRoundings);
		}

		private void RoundingEnabledChanged(CornerRoundingHandlerEventArgs args)
		{
			if (args == null) return;
			EnableGlyphInternal(args.CornerType, args.Enabled);
		}

		#endregion

		#region Virtual-members

		/// <summary>
		/// Roundings returns a copy of the struct, so setting this handle's radius leaves the
		/// controller unchanged until RaiseRoundingChanging or RaiseRoundingChanged stores the
		/// result.
		/// </summary>
		protected virtual RectangleRoundings GetUpdatedRoundings()
		{
			var roundings = _roundingsController.Roundings;
			roundings.SetRounding(Radius, CornerType);

			return roundings;
		}

		#endregion

		#endregion
	}
}
