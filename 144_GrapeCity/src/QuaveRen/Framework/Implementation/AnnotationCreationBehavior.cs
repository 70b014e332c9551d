/*
 * Creates an annotation of the viewer's current annotation kind when a rectangle selection from
 * the base class is released; frame changes during the drag are ignored. The frame bounds are
 * fitted into a 1000 x 1000 area at the origin and grown to the annotation minimum size. The new
 * item is then added to the annotation page for the frame's page index. Unless Ctrl is held, the
 * kind is reset to None afterwards, which makes CanActivate false.
 */
using System.Windows.Input;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
    internal class AnnotationCreationBehavior : SelectionBehaviorBase
    {
        protected override void OnSelectionFrameChanged(Frame selectionFrame, MouseEventArgs mouseEventArgs)
        {
        }

        protected override void OnSelectionFinished(Frame currentSelectionFrame, MouseButtonEventArgs mouseButtonEventArgs)
        {
            AnnotationKind kind = ViewerModel.AnnotationKind;
            GrapeCity.Viewer.Common.Model.Annotations.AnnotationBook book = ViewerModel.Annotations;

            if (!book.CanCreate(kind))
            {
                return;
            }

            try
            {
                GrapeCity.Viewer.Common.Model.Annotations.AnnotationItem newAnnotation = book.Create(
                    kind,
                    CreateAnnotationRect(
                        currentSelectionFrame.Bounds,
                        new Rect(Point.Empty, new Size(1000, 1000))
                        ));

                book
                    .GetPageSafe(currentSelectionFrame.PageIndex)
                    .Items
                    .Add(newAnnotation);
                // Holding either Ctrl key keeps the kind selected, so several annotations can be
                // drawn in a row.
                if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
                {
                ViewerModel.AnnotationKind = AnnotationKind.None;
                }
            }
            catch (System.InvalidOperationException)
            {
            }
        }

        protected override bool CanActivate()
        {
            if(Model == null)
                return false;
            return (
                    Model.MouseMode == MouseMode.Pan ||
                    Model.MouseMode == MouseMode.CopySelect ||
                    Model.MouseMode == MouseMode.Snapshot
                )
                &&
                Model.AnnotationKind != AnnotationKind.None;
        }

        /// <summary>
        /// Clamps the top-left corner to at least 0 and the far edges to the page, then enlarges
        /// the box to MinSize. For example, Left -2, Top 3, Right 10, Bottom 8 becomes (0, 3, 10,
        /// 5) before enlarging. If the enlarged box no longer fits, the exception thrown here is
        /// caught in OnSelectionFinished and no annotation is made.
        /// </summary>
        private static Rect CreateAnnotationRect(Rect candidate, Rect pageRect)
        {
            double x = System.Math.Max(candidate.Left, 0);
            double y = System.Math.Max(candidate.Top, 0);
            candidate = new Rect(
                x,
                y,
                System.Math.Min(pageRect.Width - x, candidate.Right - x),
                System.Math.Min(pageRect.Height - y, candidate.Bottom - y)
                );

            var arBounds = new Rect(
                candidate.Left,
                candidate.Y,
                System.Math.Max(candidate.Width, GrapeCity.Viewer.Common.Model.Annotations.AnnotationItem.MinSize.Width),
                System.Math.Max(candidate.Height, GrapeCity.Viewer.Common.Model.Annotations.AnnotationItem.MinSize.Height)
                );
            if (pageRect.Contains(arBounds))
            {
                return arBounds;
            }
            throw new System.InvalidOperationException("can't create annotation: not enough space");
        }

        protected override void OnInitilalize(ViewTypeViewModel viewModel)
        {
        }
    }
}
