/*
 * Brackets the drawing of a chart element with calls to a DrawingDevice. The constructor calls
 * RegisteredDrawStart, and Dispose calls the RegisteredDrawEnd overload that matches the
 * constructor used: with DrawParams, with a point index, or with neither. Both calls pass through
 * only when both the handler and the device are non-null; otherwise the helper does nothing. It is
 * meant for a using statement, so the end call also runs when drawing throws.
 */
using System;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    internal sealed class RegisteredDrawHelper : IDisposable
    {
        private readonly IMouseHandler handler;

        private readonly DrawingDevice device;

        private readonly DrawParams drawParams;

        private readonly int pointIndex;

        /// <summary>
        /// Marks that a point index was given, so index 0 is passed on rather than mistaken for the
        /// field's default of 0.
        /// </summary>
        private readonly bool isItemCountSpecified;

        public RegisteredDrawHelper(IMouseHandler handler, DrawingDevice device)
        {
            this.handler = handler;
            this.device = device;
            // Dispose checks the same two references, so a start call is always matched by exactly
            // one end overload per disposal.
            if (this.handler != null && this.device != null)
                device.RegisteredDrawStart();
        }

        public RegisteredDrawHelper(IMouseHandler handler, DrawingDevice device, int pointIndex)
            : this(handler, device)
        {
            this.pointIndex = pointIndex;
            this.isItemCountSpecified = true;
        }

        public RegisteredDrawHelper(IMouseHandler handler, DrawingDevice device, DrawParams drawParams)
            : this(handler, device)
        {
            this.drawParams = drawParams;
        }

        /// <summary>
        /// A null drawnObject yields a null handler, which turns both calls into no-ops.
        /// </summary>
        public RegisteredDrawHelper(ControlDrawAndMouseCallback drawnObject, DrawingDevice device)
            : this(drawnObject?.ControlMouseHandler, device)
        {}

        public RegisteredDrawHelper(ControlDrawAndMouseCallback drawnObject, DrawingDevice device, DrawParams drawParams)
            : this(drawnObject, device)
        {
            this.drawParams = drawParams;
        }

        public RegisteredDrawHelper(ControlDrawAndMouseCallback drawnObject, DrawingDevice device, int pointIndex)
            : this(drawnObject, device)
        {
            this.pointIndex = pointIndex;
            this.isItemCountSpecified = true;
        }

        public void Dispose()
        {
            if (this.handler != null && this.device != null)
            {
                // DrawParams is checked first. No constructor sets both DrawParams and a point
                // index, so at most one applies.
                if (this.drawParams != null)
                    this.device.RegisteredDrawEnd(this.handler, this.drawParams);
                else if (this.isItemCountSpecified)
                    this.device.RegisteredDrawEnd(this.handler, this.pointIndex);
                else
                    this.device.RegisteredDrawEnd(this.handler);
            }
        }
    }
}
