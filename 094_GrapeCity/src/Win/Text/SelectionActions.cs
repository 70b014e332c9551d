namespace GrapeCity.Win.Text
{
    /// <summary>
    /// The caret and selection moves of Ctrl+Shift+Right, Home, End (with Ctrl: to the very first or
    /// last position) and the word and whole-text selections; the directory registers them by name.
    /// </summary>
    internal abstract class MoveCaretToAction : ISegmentsAction
    {
        private readonly bool _extendSelection;

        protected MoveCaretToAction(bool extendSelection)
        {
            _extendSelection = extendSelection;
        }

        protected abstract CharPosition GetTarget(ISegments segments);

        public void Execute(ISegments segments, OperationContext operationContext)
        {
            CharPosition target = GetTarget(segments);
            segments.Select(_extendSelection ? segments.SelectionStart : target, target);
        }
    }

    /// <summary>Home: the caret goes to the first editable position.</summary>
    internal class MoveToStartAction : MoveCaretToAction
    {
        public MoveToStartAction() : this(false) { }
        protected MoveToStartAction(bool extendSelection) : base(extendSelection) { }
        protected override CharPosition GetTarget(ISegments segments) => NavigateUtility.GetFirstPosition(segments, true, false);
    }

    /// <summary>Shift+Home: the selection extends to the first editable position.</summary>
    internal class SelectToStartAction : MoveToStartAction
    {
        public SelectToStartAction() : base(true) { }
    }

    /// <summary>Ctrl+Home: the caret goes to the very first position.</summary>
    internal class MoveToFirstAction : MoveCaretToAction
    {
        public MoveToFirstAction() : this(false) { }
        protected MoveToFirstAction(bool extendSelection) : base(extendSelection) { }
        protected override CharPosition GetTarget(ISegments segments) => NavigateUtility.GetFirstPosition(segments, false, true);
    }

    internal class SelectToFirstAction : MoveToFirstAction
    {
        public SelectToFirstAction() : base(true) { }
    }

    /// <summary>End: the caret goes to the last editable position.</summary>
    internal class MoveToEndAction : MoveCaretToAction
    {
        public MoveToEndAction() : this(false) { }
        protected MoveToEndAction(bool extendSelection) : base(extendSelection) { }
        protected override CharPosition GetTarget(ISegments segments) => NavigateUtility.GetLastPosition(segments, true, false);
    }

    internal class SelectToEndAction : MoveToEndAction
    {
        public SelectToEndAction() : base(true) { }
    }

    /// <summary>Ctrl+End: the caret goes to the very last position.</summary>
    internal class MoveToLastAction : MoveCaretToAction
    {
        public MoveToLastAction() : this(false) { }
        protected MoveToLastAction(bool extendSelection) : base(extendSelection) { }
        protected override CharPosition GetTarget(ISegments segments) => NavigateUtility.GetLastPosition(segments, false, true);
    }

    internal class SelectToLastAction : MoveToLastAction
    {
        public SelectToLastAction() : base(true) { }
    }

    /// <summary>Shift+Ctrl+Right extends the selection to the end of the segment reached by one Shift+Right step.</summary>
    internal class ShiftWordRightAction : ISegmentsAction
    {
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            CharPosition currentSelEnd = NavigateUtility.GetNextSelectablePosition(segments, segments.SelectionEnd);
            if (!segments.IsSimpleMode)
                currentSelEnd = new CharPosition(currentSelEnd.SegmentIndex, segments.Children[currentSelEnd.SegmentIndex].Length);
            segments.Select(segments.SelectionStart, currentSelEnd);
        }
    }

    /// <summary>Selects the segment (field) at the caret; in simple mode the whole text.</summary>
    internal class SelectWordAction : ISegmentsAction
    {
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            if (segments.IsSimpleMode)
            {
                segments.Select(NavigateUtility.GetFirstPosition(segments, false, true), NavigateUtility.GetLastPosition(segments, false, true));
                return;
            }
            int index = segments.SelectionEnd.SegmentIndex;
            segments.Select(new CharPosition(index, 0), new CharPosition(index, segments.Children[index].Length));
        }
    }

    /// <summary>Selects the whole text.</summary>
    internal class SelectAllAction : ISegmentsAction
    {
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            segments.Select(NavigateUtility.GetFirstPosition(segments, false, true), NavigateUtility.GetLastPosition(segments, false, true));
        }
    }
}
