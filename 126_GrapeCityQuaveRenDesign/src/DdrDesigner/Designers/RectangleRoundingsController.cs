/*
 * Keeps the per-corner rounding radii and the enabled-corner flags of a report item being
 * designed, and tells listeners when either changes. Callers push new radii through
 * RaiseRoundingChanging and RaiseRoundingChanged, which store the value that UpdateRoundings later
 * rewrites in place. UpdateRoundings recomputes each corner from the designer's rounding
 * expressions and runs on its own whenever the adorner window is resized. SetRoundingEnabled edits
 * a bit mask that IsEnabledRounding reads.
 */
using System;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal sealed class RectangleRoundingsController
    {
        public delegate void RoundingChangedHandler(RoundingChangedEventArgs sender);

        public delegate void RoundingChangedInternalHandler(RoundingChangedEventArgs sender);

        public delegate void CornerRoundingHandler(CornerRoundingHandlerEventArgs sender);

        public event RoundingChangedHandler RoundingChanging;

        public event RoundingChangedHandler RoundingChanged;

        public event RoundingChangedInternalHandler RoundingUpdatedInternal;

        public event CornerRoundingHandler RoundingEnabledChanged;

        /// <summary>
        /// Starts unset and is assigned only by RaiseRoundingChanging or RaiseRoundingChanged, so
        /// UpdateRoundings expects one of them to have run first.
        /// </summary>
        private RectangleRoundings _rectangleRoundings;

        private readonly SmartPanelBehaviorService _behaviorService;

        private readonly ReportItemDesigner _roundedShapeDesigner;

        /// <summary>
        /// Bit mask of corners that may be rounded; every corner starts enabled.
        /// </summary>
        private CornerType _enabledCorners = CornerType.All;

        public RectangleRoundingsController(SmartPanelBehaviorService behaviorService, ReportItemDesigner roundedShapeDesigner)
        {
            _behaviorService = behaviorService;
            _roundedShapeDesigner = roundedShapeDesigner;

            // The resize hook is attached only when both the behavior service and its adorner
            // control exist; otherwise radii refresh only through explicit UpdateRoundings calls.
            if (_behaviorService != null && _behaviorService.AdornerWindowControl != null)
                _behaviorService.AdornerWindowControl.SizeChanged += AdornerSizeChanged;
        }

        public RectangleRoundings Roundings => _rectangleRoundings;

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
            var defaultRadius = RectangleRoundingsEditorUtils.GetCornerRadius(_behaviorService, _roundedShapeDesigner, CornerType.All);

            var r = _roundedShapeDesigner.Evaluator;
            var roundings = ((IReportItemDesigner)_roundedShapeDesigner).RoundingRadius;

            var topLeftLength = r.EvaluateAsLength(roundings.TopLeft);

            // For example, if TopLeft evaluates as valid but TopRight does not, TopLeft gets its
            // own radius and TopRight gets defaultRadius.
            int topLeft = topLeftLength.IsValid
                              ? RectangleRoundingsEditorUtils.GetCornerRadius(
                                  _behaviorService, _roundedShapeDesigner, CornerType.TopLeft)
                              : defaultRadius;

            var topRightLength = r.EvaluateAsLength(roundings.TopRight);

            int topRight = topRightLength.IsValid
                               ? RectangleRoundingsEditorUtils.GetCornerRadius(
                                   _behaviorService, _roundedShapeDesigner, CornerType.TopRight)
                               : defaultRadius;

            var bottomLeftLength = r.EvaluateAsLength(roundings.BottomLeft);

            int bottomLeft = bottomLeftLength.IsValid
                                 ? RectangleRoundingsEditorUtils.GetCornerRadius(
                                     _behaviorService, _roundedShapeDesigner, CornerType.BottomLeft)
                                 : defaultRadius;

            var bottomRightLength = r.EvaluateAsLength(roundings.BottomRight);

            int bottomRight = bottomRightLength.IsValid
                                  ? RectangleRoundingsEditorUtils.GetCornerRadius(
                                      _behaviorService, _roundedShapeDesigner, CornerType.BottomRight)
                                  : defaultRadius;

            // Writes into the stored roundings value instead of replacing it, so listeners holding
            // that value see the new radii.
            _rectangleRoundings.SetRounding(topLeft, CornerType.TopLeft);
            _rectangleRoundings.SetRounding(topRight, CornerType.TopRight);
            _rectangleRoundings.SetRounding(bottomLeft, CornerType.BottomLeft);
            _rectangleRoundings.SetRounding(bottomRight, CornerType.BottomRight);

            // Listeners are notified only after all four corners have been written.
            OnRoundingUpdatedInternal();
        }

        private void OnRoundingUpdatedInternal()
        {
            if (RoundingUpdatedInternal != null)
            {
                // Uses the constructor without a corner type, because every corner may have
                // changed.
                RoundingUpdatedInternal(new RoundingChangedEventArgs(_rectangleRoundings));
            }
        }

        private void OnEnableRounding(CornerType cornerType, bool enabled)
        {
            // OR adds the given corner bits; AND with the complement clears only those bits and
            // keeps the rest.
            if (enabled)
                _enabledCorners |= cornerType;
            else
                _enabledCorners = (_enabledCorners & ~cornerType);

            // The event fires even if the mask did not change, such as when an already enabled
            // corner is enabled again.
            if (RoundingEnabledChanged != null)
            {
                RoundingEnabledChanged(new CornerRoundingHandlerEventArgs(cornerType, enabled));
            }
        }

        public void RaiseRoundingChanging(CornerType cornerType, RectangleRoundings roundings)
        {
            // The value is stored before the event fires, so handlers that read Roundings see the
            // new value.
            _rectangleRoundings = roundings;

            if (RoundingChanging != null)
            {
                RoundingChanging(new RoundingChangedEventArgs(cornerType, roundings));
            }
        }

        public void RaiseRoundingChanged(CornerType cornerType, RectangleRoundings roundings)
        {
            _rectangleRoundings = roundings;

            if (RoundingChanged != null)
            {
                RoundingChanged(new RoundingChangedEventArgs(cornerType, roundings));
            }
        }

        public bool IsEnabledRounding(CornerType cornerType)
        {
            // True only when every bit in cornerType is enabled; after TopLeft is disabled, a
            // query for TopLeft or for any set that includes it returns false.
            return (cornerType & _enabledCorners) == cornerType;
        }
    }
}
