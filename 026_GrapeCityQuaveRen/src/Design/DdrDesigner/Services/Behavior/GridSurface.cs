/*
 * Implements IDesignSurface by snapping a moved or resized control to the report designer's grid.
 * BeginMove stores the first control's snap provider and the grip being dragged. MoveControls
 * rounds that provider's moving point plus the proposed delta to the nearest grid multiple and
 * returns the corrected delta. EndMove clears the state again, and both MoveControls and EndMove
 * throw unless BeginMove came first. The grid step is read once, in twips, at construction.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SizeMove;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior
{
    internal sealed class GridSurface : IDesignSurface
    {
        /// <summary>
        /// Only the first control passed to BeginMove drives snapping; the others follow its
        /// corrected delta.
        /// </summary>
        private GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines.ISnapPointProvider _movingControl;
        private HitTestPoints _hitTestPoints;
        /// <summary>
        /// Both steps are taken from the same GridSpacing, so the grid is square.
        /// </summary>
        private readonly float _stepX;
        private readonly float _stepY;

        internal const int GridConstraintStep = 1000;
        private const int PointsPerInch = 72;

        /// <summary>
        /// Used only by PixelStep.
        /// </summary>
        private static readonly float TwipsPerPoint = new Length("1pt").ToTwips();

        private IServiceProvider ServiceProvider { get; set; }

        private ConversionService ConversionService { get; set; }

        private IDesignerHost DesignerHost { get; set; }

        /// <summary>
        /// Returns null when the root component is not a PageReport.
        /// </summary>
        private ReportDesigner ReportDesigner
        {
            get
            {
                var pageReport = DesignerHost.RootComponent as PageReport;
                if (pageReport == null)
                {
                    return null;
                }
                return DesignerHost.GetDesigner(pageReport.Report) as ReportDesigner;
            }
        }

        public GridSurface(IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
            ConversionService = Utils.GetService<ConversionService>(ServiceProvider, "ConversionService");
            DesignerHost = Utils.GetService<IDesignerHost>(ServiceProvider, "IDesignerHost");

            _stepX = ReportDesigner.GridSpacing.ToTwips();
            _stepY = ReportDesigner.GridSpacing.ToTwips();
        }

        /// <summary>
        /// Moves the point into the container's coordinate space so that the grid is anchored to
        /// the container origin. An EmptySnapPointProvider uses its container's child offset. A
        /// ControlBodyGlyph uses its designer's own report offset. Any other provider keeps the
        /// point as it is.
        /// </summary>
        private PointF RecalcCoordinates(PointF point)
        {
            var snapPointProvider = _movingControl as GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SizeMove.DesignSurfaceConstraintsService.EmptySnapPointProvider;
            ReportComponentDesigner containerDesigner = snapPointProvider != null ? snapPointProvider.ContainerDesigner : null;
            var offset = containerDesigner != null ? containerDesigner.GetReportOffsetForChild(null) : SizeF.Empty;

            if (containerDesigner == null)
            {
                var controlBodyGlyph = _movingControl as ControlBodyGlyph;
                containerDesigner = controlBodyGlyph != null ? controlBodyGlyph.ComponentDesigner as ReportComponentDesigner : null;
                offset = containerDesigner != null ? containerDesigner.GetReportOffset() : SizeF.Empty;
            }

            return point - offset;
        }

        /// <summary>
        /// Throws on null or empty input; only the first control and the grip are stored.
        /// </summary>
        void IDesignSurface.BeginMove(IList<GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines.ISnapPointProvider> controlViews, HitTestPoints hitTestPoints)
        {
            if (controlViews == null)
            {
                throw new ArgumentNullException("controlViews");
            }
            if (controlViews.Count == 0)
            {
                throw new ArgumentException("Expected at least one control", "controlViews");
            }
            if (controlViews.Count > 0)
            {
                _movingControl = controlViews[0];
                _hitTestPoints = hitTestPoints;
            }
        }

        /// <summary>
        /// Clearing the control makes a later MoveControls throw until BeginMove is called again.
        /// </summary>
        void IDesignSurface.EndMove()
        {
            if (_movingControl == null)
            {
                throw new InvalidOperationException("EndMove call without prior BeginMove");
            }

            _movingControl = null;
            _hitTestPoints = HitTestPoints.HitNull;
        }

        /// <summary>
        /// Grid snapping draws no decoration.
        /// </summary>
        void IDesignSurface.PaintDecoration(SizeF delta, MoveControlsOptions options)
        {
        }

        SizeF IDesignSurface.MoveControls(SizeF delta, MoveControlsOptions options)
        {
            if (_movingControl == null)
            {
                throw new InvalidOperationException("No beginMove call was made");
            }

            // NoSnap passes the delta through unchanged. With no grip (HitNull) the move is
            // cancelled by returning zero.
            if ((options & MoveControlsOptions.NoSnap) != 0)
            {
                return delta;
            }

            if (_hitTestPoints == HitTestPoints.HitNull)
            {
                return SizeF.Empty;
            }

            var movingControlOriginal = RecalcCoordinates(_movingControl.GetMovingPoint(_hitTestPoints));
            var movingControl = movingControlOriginal + delta;
            PointF snapped = movingControl;

            bool needSnapHorizontally = true;
            bool needSnapVertically = true;

            // Top and bottom grips snap only Y, and left and right grips snap only X. Corners and
            // whole moves snap both axes.
            if (_hitTestPoints == HitTestPoints.HitTop || _hitTestPoints == HitTestPoints.HitBottom)
            {
                needSnapHorizontally = false;
            }
            else if (_hitTestPoints == HitTestPoints.HitRight || _hitTestPoints == HitTestPoints.HitLeft)
            {
                needSnapVertically = false;
            }

            if (needSnapHorizontally)
            {
                // With a step of 144, an original X of 1000 and a delta of 50: 1050/144 rounds to
                // 7, which gives 1008. The returned width is therefore 8.
                snapped.X = (float)Math.Round(movingControl.X / _stepX) * _stepX;
            }
            if (needSnapVertically)
            {
                snapped.Y = (float)Math.Round(movingControl.Y / _stepY) * _stepY;
            }

            // The result is relative to the original point, so an axis that was not snapped keeps
            // its delta unchanged.
            return new SizeF(snapped) - new SizeF(movingControlOriginal);
        }

        /// <summary>
        /// Direction is reduced to signs. Without snapping, the move is one PixelStep per axis.
        /// With snapping, MoveControls is asked for one grid step, and the result is corrected to
        /// end on the next grid line.
        /// </summary>
        SizeF IDesignSurface.MoveByStep(SizeF direction, MoveControlsOptions options, SnapLineType restrictedTypes)
        {
            direction = new SizeF(Math.Sign(direction.Width), Math.Sign(direction.Height));

            SizeF step = PixelStep;
            step.Width *= direction.Width;
            step.Height *= direction.Height;

            if ((options & MoveControlsOptions.NoSnap) == 0)
            {
                step = ((IDesignSurface)this).MoveControls(new SizeF(_stepX * direction.Width, _stepY * direction.Height), MoveControlsOptions.None);

                // With step 144 at X 1000 moving right, MoveControls gives 152, which is above
                // 144.001, so it becomes 8 and lands on 1008. From 1008 it stays 144. A zero or
                // opposite-signed result gets one step added in the direction of travel.
                if (Math.Sign(step.Width) != (int)direction.Width)
                {
                    step.Width += direction.Width * _stepX;
                }
                else if (Math.Abs(step.Width) > _stepX + 0.001f)
                {
                    step.Width -= _stepX * direction.Width;
                }

                if (Math.Sign(step.Height) != (int)direction.Height)
                {
                    step.Height += direction.Height * _stepY;
                }
                else if (Math.Abs(step.Height) > _stepY + 0.001f)
                {
                    step.Height -= _stepY * direction.Height;
                }

                // do not adjust item in direction where it should not be moved
                if (direction.Width == 0)
                {
                    step.Width = 0;
                }
                if (direction.Height == 0)
                {
                    step.Height = 0;
                }
            }

            return step;
        }

        /// <summary>
        /// Computed from the screen DPI; at 96 dpi with 20 twips per point each axis is about
        /// 26.67.
        /// </summary>
        public static SizeF PixelStep
        {
            get
            {
                return new SizeF(Globals.dpiX * TwipsPerPoint / PointsPerInch, Globals.dpiY * TwipsPerPoint / PointsPerInch);
            }
        }
    }
}
