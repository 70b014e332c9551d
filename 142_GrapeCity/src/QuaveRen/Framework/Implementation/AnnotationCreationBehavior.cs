/*
 * Turns a finished mouse selection into a new annotation of the kind chosen in the viewer model.
 * The behavior activates only in text-select, hand or edit mouse mode while a kind other than None
 * is chosen. When the selection ends, the frame is fitted into a page rectangle and the new item
 * is added to that page's annotation list.
 */
using System;
using System.Windows.Input;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.Presenters;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
    /// <summary>
    /// Handles mouse clicks with enabled core annotations and performs annotation creation operation.
    /// </summary>
    internal class AnnotationCreationBehavior : SelectionBehaviorBase
    {
        /// <summary>
        /// Intermediate frame changes are ignored; only the finished frame is used.
        /// </summary>
        protected override void OnSelectionFrameChanged(Frame selectionFrame, MouseEventArgs mouseEventArgs)
        {
        }

        protected override void OnSelectionFinished(Frame currentSelectionFrame, MouseButtonEventArgs mouseButtonEventArgs)
        {
            var kind = ViewerModel.AnnotationKind;
            var annotationBook = ViewerModel.Annotations;
            if (!annotationBook.CanCreate(kind))
                return;
            try
            {
                // The page area is a fixed 1000 by 1000 rectangle. If the annotation cannot fit,
                // InvalidOperationException is thrown, the catch below swallows it, and nothing is
                // added.
                var item = annotationBook.Create(kind,
                    CreateAnnotationRect(currentSelectionFrame.Bounds, new Rect(Point.Empty, new Size(1000, 1000))));

                annotationBook.GetPageSafe(currentSelectionFrame.PageIndex).Items.Add(item);

                // Holding either Ctrl key keeps the chosen kind, so several annotations can be
                // placed one after another.
                if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    ViewerModel.AnnotationKind = AnnotationKind.None;
                }
            }
            catch (InvalidOperationException) { }
            
        }

        protected override bool CanActivate()
        {
            switch (Model?.MouseMode)
            {
                case MouseMode.TextSelect:
                case  MouseMode.Hand:
                case  MouseMode.Edit:
                    return (Model.AnnotationKind != AnnotationKind.None);
            }
            return false;
        }

        /// <summary>
        /// Clamps the origin to zero, cuts the size down to the page, then raises each side to at
        /// least MinSize. For example, a frame at (-5, 10) of size 20x4 becomes x 0, width 15,
        /// height 4 before that growth. A result that is not wholly inside the page throws.
        /// </summary>
        private static Rect CreateAnnotationRect(Rect candidate, Rect pageRect)
        {
            var left = Math.Max(candidate.Left, 0);
            var top = Math.Max(candidate.Top, 0);
            candidate = new Rect(left, top, Math.Min(pageRect.Width - left, candidate.Right - left),
                Math.Min(pageRect.Height - top, candidate.Bottom - top));
            var result = new Rect(candidate.Left, candidate.Y, Math.Max(candidate.Width, AnnotationItem.MinSize.Width),
                Math.Max(candidate.Height, AnnotationItem.MinSize.Height));
            if (pageRect.Contains(result))
                return result;
            throw new InvalidOperationException("can't create annotation: not enough space");
        }

        protected override void OnInitilalize(ViewTypeViewModel viewModel)
        {
        }
    }
}
