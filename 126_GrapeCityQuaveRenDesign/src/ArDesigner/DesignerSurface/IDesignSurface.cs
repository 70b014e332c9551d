/*
 * Contract for a surface that moves a group of control views. BeginMove opens a move from a
 * hit-test point, offsets then drive painting or moving, and EndMove finishes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface
{
    internal interface IDesignSurface : IDisposable
    {
        void BeginMove(IList<IControlItemView> controlViews, HitTestPoints hitTestPoints);
        void EndMove();
        void PaintDecoration(SizeF delta, MoveControlsOptions options);
        /// <summary>
        /// Takes a SizeF offset and returns a SizeF. It shares MoveControlsOptions with
        /// PaintDecoration and MoveByStep.
        /// </summary>
        SizeF MoveControls(SizeF delta, MoveControlsOptions options);
        SizeF MoveByStep(SizeF direction, MoveControlsOptions options);
    }
}
