/*
 * Reasons a layout operation can fail, each a distinct value counting up from None at 0. The
 * members cover frozen hosts, views and rects, objects from different hosts or views, contour
 * misuse, wrong or negative values, duplicated, cycled or conflicting constraints, and parameters
 * left unresolved.
 */
namespace GrapeCity.Documents.Layout
{
    internal enum FaultReason
    {
        None,
        LayoutHostIsFrozen,
        LayoutViewIsFrozen,
        LayoutRectIsFrozen,
        IncompatibleParameters,
        TargetAndAnchorRectsBelongToDifferentViews,
        AnchorPointInConstraintForItsOwnerRect,
        AnchorPointBelongsToDifferentHost,
        ContourInConstraintForItsOwnerRect,
        ContourReferencedTwiceForTheSameRect,
        ContourBelongsToDifferentHost,
        ContourPositionUndefined,
        ContourBasedOnUnresolvedRect,
        ContourContainsNoPoints,
        ContourIsDetached,
        TargetRectIsNotResolved,
        TargetRectIsDetached,
        AnchorPointRectIsDetached,
        BaseViewBelongsToDifferentHost,
        LayoutViewTransformIsBasedOnItself,
        CannotOffsetLayoutViewWithRelativeTransform,
        MoreThanOneRectParamAttachedToContour,
        MoreThanOneContourPositionForSameRect,
        NullAnchorPointAddedToContour,
        AnchorPointDoesNotBelongToContourView,
        StepForRotationAngleIs90Degrees,
        WrongParameterValue,
        NegativeViewWidth,
        NegativeViewHeight,
        ViewTransformIsNotInvertible,
        DuplicatedConstraint,
        CycledAngleConstraints,
        NonCollinearSidesInPositionConstraint,
        UnexpectedParameter,
        /// <summary>
        /// Conflicts among star sizes, explicit sizes and aspect ratio set on the same rect.
        /// </summary>
        StarWidthAndWidthBothSet,
        StarWidthAspectRatioHeightAllSet,
        StarHeightAndHeightBothSet,
        StarHeightAspectRatioWidthAllSet,
        AspectRatioAndWidthHeightAllSet,
        HorizontalPositionNotSet,
        VerticalPositionNotSet,
        NegativeRectWidth,
        NegativeRectHeight,
        RequiredPairOfChainedConstraints,
        CycledStarChain,
        WidthConflictsWithLeftAndRight,
        HeightConflictsWithTopAndBottom,
        HorizontalCenterConflictsWithLeftAndRight,
        VerticalCenterConflictsWithTopAndBottom,
        /// <summary>
        /// A general UnresolvedConstraint, then one value per AnchorParam member other than None.
        /// </summary>
        UnresolvedConstraint,
        UnresolvedWidth,
        UnresolvedHeight,
        UnresolvedLeft,
        UnresolvedRight,
        UnresolvedTop,
        UnresolvedBottom,
        UnresolvedHorizontalCenter,
        UnresolvedVerticalCenter,
        /// <summary>
        /// Values are implicit, so inserting a member shifts every later value; UnexpectedError is
        /// currently 58.
        /// </summary>
        UnexpectedError,
    }
}
