/*
 * Works out, page by page, the vertical segments that a control spanning from one report section
 * to another must draw. CreateDrawInstances walks the page's section draw contexts in log order. A
 * context of the start section opens a DrawInstance at the control's recorded position, a context
 * of the end section closes every open instance, and some contexts force running instances to
 * close early. Instances still open when the page ends are stretched to bounds taken from the
 * relevant sections. ClearDrawInstances then carries them into the next page as Continued and
 * drops the finished ones; subclasses supply Render.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using PointF = System.Drawing.PointF;
using Color = System.Drawing.Color;
using LineStyle = GrapeCity.QuaveRen.SectionReportModel.LineStyle;

namespace GrapeCity.QuaveRen.Controls
{
    internal abstract class CrossSectionControlBase
    {
        private readonly CrossSectionCoordinate _start;
        private readonly CrossSectionCoordinate _end;
        /// <summary>
        /// Section identities in layout order, reloaded on each CreateDrawInstances call; IndexOf
        /// searches it to tell which group footer comes later.
        /// </summary>
        private int[] _sectionsStructure;
        protected float _lineWeight;
        protected LineStyle _lineStyle;
        protected Color _color;
        /// <summary>
        /// Segments for the current page; running ones survive between page calls through
        /// ClearDrawInstances, so this list is state shared by successive pages.
        /// </summary>
        protected List<DrawInstance> _instances = new List<DrawInstance>();
        /// <summary>
        /// Top and bottom page coordinates of the sections that bound open segments, set by
        /// CalculateBounds.
        /// </summary>
        private float _upperBound;
        private float _bottomBound;
        private static int _controlsCount;
        private readonly int _identity;

        public CrossSectionControlBase(CrossSectionCoordinate start, CrossSectionCoordinate end, float lineWeight, LineStyle lineStyle, Color color)
        {
            // Each constructed control takes the current count as its identity, giving sequential
            // numbers 0, 1, 2 across all instances; GetPosition matches it against
            // ControlPosition.ControlIdentity.
            _identity = _controlsCount;
            _controlsCount++;
            _start = start;
            _end = end;
            _lineWeight = lineWeight;
            _lineStyle = lineStyle;
            _color = color;
        }
        public int Identity
        {
            get { return _identity; }
        }
        public CrossSectionCoordinate Start
        {
            get { return _start; }
        }
        public CrossSectionCoordinate End
        {
            get { return _end; }
        }
        /// <summary>
        /// Readies the list for the next page: running segments (Continued or UnFinished) become
        /// Continued and all others are removed. Without this step, segments finished on the
        /// previous page would stay in the list.
        /// </summary>
        protected void ClearDrawInstances()
        {
            for (int i = 0; i < _instances.Count; i++)
            {
                var instance = _instances[i];
                switch (instance.State)
                {
                    case DrawInstanceState.Continued:
                    case DrawInstanceState.UnFinished:
                        instance.State = DrawInstanceState.Continued;
                        break;
                    default:
                        _instances.Remove(instance);
                        // Step back so the element shifted into slot i by the removal is not
                        // skipped.
                        i--;
                        break;
                }
            }
        }
        /// <summary>
        /// Smallest PageOffset.Y among the contexts; contexts[0] seeds the minimum, so at least one
        /// context is required, which CalculateBounds checks.
        /// </summary>
        private static float CalcUpperBound(IList<SectionDrawContext> contexts)
        {
            float result = contexts[0].PageOffset.Y;
            foreach (var context in contexts)
            {
                var position = context.PageOffset.Y;
                result = result > position ? position : result;
            }
            return result;
        }
        /// <summary>
        /// Largest bottom edge, where a context's drawn height is DrawEndPosition minus
        /// DrawStartPosition; for example offset 3 drawn from 0.5 to 1.5 gives 4. The seed is 0, so
        /// the result is never below 0.
        /// </summary>
        private static float CalcBottomBound(IList<SectionDrawContext> contexts)
        {
            float result = 0f;
            foreach (var context in contexts)
            {
                var position = context.PageOffset.Y + (context.DrawEndPosition - context.DrawStartPosition);
                result = result < position ? position : result;
            }
            return result;
        }
        /// <summary>
        /// Chooses which sections bound a segment by the start section's kind: group header lines
        /// use group header, detail and group footer contexts, page header lines also add page
        /// header and footer, and report header lines use every context. With no contexts both
        /// bounds become 0.
        /// </summary>
        private void CalculateBounds(Page page, LayoutDrawingLog drawingLog)
        {
            List<SectionDrawContext> contexts = null;
            switch (Start.SectionType)
            {
                case SectionType.GroupHeader:
                    contexts = drawingLog.GetDrawContexts(page, SectionType.GroupHeader);
                    contexts.AddRange(drawingLog.GetDrawContexts(page, SectionType.Detail));
                    contexts.AddRange(drawingLog.GetDrawContexts(page, SectionType.GroupFooter));
                    break;
                case SectionType.PageHeader:
                    contexts = drawingLog.GetDrawContexts(page, SectionType.PageHeader);
                    contexts.AddRange(drawingLog.GetDrawContexts(page, SectionType.PageFooter));
                    contexts.AddRange(drawingLog.GetDrawContexts(page, SectionType.GroupHeader));
                    contexts.AddRange(drawingLog.GetDrawContexts(page, SectionType.Detail));
                    contexts.AddRange(drawingLog.GetDrawContexts(page, SectionType.GroupFooter));
                    break;
                case SectionType.ReportHeader:
                    contexts = drawingLog.GetDrawContexts(page);
                    break;
            }
            if (contexts.Count > 0)
            {
                _bottomBound = CalcBottomBound(contexts);
                _upperBound = CalcUpperBound(contexts);
            }
            else
            {
                _bottomBound = 0f;
                _upperBound = 0f;
            }
        }
        /// <summary>
        /// Order matters: forced endings run first so an instance opened by this same context is
        /// not closed at its top, and an instance both started and ended in one section becomes
        /// Complete.
        /// </summary>
        private void ProcessDrawContext(SectionDrawContext context)
        {
            if (IfForcedEnding(context))
                EndRunningInstances(context);
            if (context.SectionIdentity == Start.SectionIdentity)
                ProcessStartContext(context);
            if (context.SectionIdentity == End.SectionIdentity)
                ProcessEndContext(context);
        }
        /// <summary>
        /// Linear search giving the index of a section identity in layout order, or -1 if it is
        /// absent.
        /// </summary>
        private int IndexOf(int value)
        {
            for (int i = 0; i < _sectionsStructure.Length; i++)
            {
                if (_sectionsStructure[i] == value)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// True when this context cuts off running segments: either it is a start-section context
        /// whose drawn range contains the control's position, so a new segment begins here, or the
        /// end lies in a group footer and this group footer comes later in layout order than the
        /// end's.
        /// </summary>
        private bool IfForcedEnding(SectionDrawContext context)
        {
            var startContext = false;
            if (context.SectionIdentity == Start.SectionIdentity)
            {
                var position = GetPosition(context);
                startContext = position.Y >= context.DrawStartPosition && position.Y <= context.DrawEndPosition;
            }

            var endContext = false;
            if (End.SectionType == SectionType.GroupFooter && context.SectionType == SectionType.GroupFooter)
                endContext = IndexOf(End.SectionIdentity) < IndexOf(context.SectionIdentity);
            return startContext || endContext;
        }
        /// <summary>
        /// The last matching entry wins and its Y is clamped to the section height. With no match
        /// (-1, -1) is returned, which the callers' range checks reject whenever DrawStartPosition
        /// is not negative.
        /// </summary>
        private PointF GetPosition(SectionDrawContext context)
        {
            var position = new PointF(-1, -1);
            foreach (ControlPosition controlInfo in context.ControlPositions)
            {
                if (controlInfo.ControlIdentity == Identity)
                {
                    position = controlInfo.Location;
                    if (position.Y > context.SectionHeight)
                        position.Y = context.SectionHeight;
                }
            }
            return position;
        }
        /// <summary>
        /// Opens a segment only if the control's Y lies in the part of the section drawn on this
        /// page. Page Y is PageOffset.Y plus Y minus DrawStartPosition, so offset 2, Y 1.5 and a
        /// drawn start of 1 give 2.5.
        /// </summary>
        private void ProcessStartContext(SectionDrawContext start)
        {
            var position = GetPosition(start);
            if (position.Y >= start.DrawStartPosition && position.Y <= start.DrawEndPosition)
            {
                var instance = new DrawInstance();
                instance.State = DrawInstanceState.Started;
                instance.Start = start.PageOffset.Y + position.Y - start.DrawStartPosition;
                instance.X = start.PageOffset.X + position.X;
                _instances.Add(instance);
            }
        }
        /// <summary>
        /// Started becomes Complete and Continued becomes JustFinished; any other state is left as
        /// it is.
        /// </summary>
        private static void EndInstance(DrawInstance instance, float endPosition)
        {
            switch (instance.State)
            {
                case DrawInstanceState.Started:
                    instance.End = endPosition;
                    instance.State = DrawInstanceState.Complete;
                    break;
                case DrawInstanceState.Continued:
                    instance.End = endPosition;
                    instance.State = DrawInstanceState.JustFinished;
                    break;
            }
        }
        /// <summary>
        /// Closes every open instance at the end position, converted to page Y the same way as a
        /// start.
        /// </summary>
        private void ProcessEndContext(SectionDrawContext end)
        {
            var position = GetPosition(end);
            if (position.Y >= end.DrawStartPosition && position.Y <= end.DrawEndPosition)
            {
                var endPosition = end.PageOffset.Y + position.Y - end.DrawStartPosition;
                foreach (var instance in _instances)
                    EndInstance(instance, endPosition);
            }
        }
        /// <summary>
        /// Closes running segments at the top edge of the context, except that Continued segments
        /// are dropped when the context is repeated. A copy is iterated because the loop removes
        /// from the list.
        /// </summary>
        private void EndRunningInstances(SectionDrawContext context)
        {
            var endPosition = context.PageOffset.Y;
            var instances = _instances.ToArray();
            foreach (var instance in instances)
            {
                if (instance.State == DrawInstanceState.Continued && context.IsRepeated)
                    _instances.Remove(instance);
                else EndInstance(instance, endPosition);
            }
        }

        /// <summary>
        /// Replays the page's contexts, then fixes open ends if any segments exist: a Continued
        /// segment spans the whole bounded range, a Started one is marked UnFinished and runs to
        /// the bottom bound, and a JustFinished one starts at the upper bound. Complete segments
        /// keep their own ends.
        /// </summary>
        protected void CreateDrawInstances(Page page, LayoutDrawingLog drawingLog)
        {
            var contexts = drawingLog.GetDrawContexts(page);
            _sectionsStructure = drawingLog.GetSectionsStructure();
            foreach (var context in contexts)
                ProcessDrawContext(context);
            if (_instances.Count == 0) return;
            CalculateBounds(page, drawingLog);
            foreach (var instance in _instances)
            {
                switch (instance.State)
                {
                    case DrawInstanceState.Continued:
                        instance.End = _bottomBound;
                        instance.Start = _upperBound;
                        break;
                    case DrawInstanceState.Started:
                        instance.State = DrawInstanceState.UnFinished;
                        instance.End = _bottomBound;
                        break;
                    case DrawInstanceState.JustFinished:
                        instance.Start = _upperBound;
                        break;
                }
            }
        }

        /// <summary>
        /// Implemented by subclasses to add this page's canvas items to backitems.
        /// </summary>
        public abstract void Render(Page page, LayoutDrawingLog drawingLog, ICollection<CanvasItem> backitems);
    }
    /// <summary>
    /// One vertical segment on a page: Start and End are page Y values, X is the horizontal page
    /// position, and State records whether it opened, closed or ran through on this page.
    /// </summary>
    internal sealed class DrawInstance
    {
        private float _start;
        private float _end;
        private float _x;
        private bool _started;
        private bool _finished;
        private DrawInstanceState _drawState;

        public float Start
        {
            get { return _start; }
            set { _start = value; }
        }
        public float End
        {
            get { return _end; }
            set { _end = value; }
        }
        public float X
        {
            get { return _x; }
            set { _x = value; }
        }
        public DrawInstanceState State
        {
            get { return _drawState; }
            set { _drawState = value; }
        }
    }
    /// <summary>
    /// Identifies a section by identity and type; From copies both values from a report model
    /// section.
    /// </summary>
    internal sealed class CrossSectionCoordinate
    {
        private readonly SectionType _sectionType;
        private readonly int _sectionIdentity;

        public CrossSectionCoordinate(int sectionIdentity, SectionType sectionType)
        {
            _sectionIdentity = sectionIdentity;
            _sectionType = sectionType;
        }
        public static CrossSectionCoordinate From(SectionReportModel.Section section)
        {
            return new CrossSectionCoordinate(section.Identity, section.Type);
        }
        public int SectionIdentity
        {
            get { return _sectionIdentity; }
        }

        public SectionType SectionType
        {
            get { return _sectionType; }
        }
    }
}
