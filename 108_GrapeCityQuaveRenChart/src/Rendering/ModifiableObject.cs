/*
 * Base for drawable objects, carrying Drawing and Drawn events and an anti-alias mode. OnBeginDraw
 * pushes the mode onto the renderer and raises Drawing. OnEndDraw raises Drawn and then pops the
 * mode, so callers must pair the two around their drawing, as ChartElement.Draw does.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal abstract class ModifiableObject : ElementBase, IItemEvents
	{
        public event ItemEventHandler Drawing
        {
            add
            {
                ItemEventHandler obj, value2;
                // Lock-free update: the combined delegate is stored only if the field still holds
                // the value that was read, otherwise the loop retries, so concurrent subscriptions
                // are not lost. Drawn and both remove accessors use the same loop.
                do
                {
                    obj = this.drawingHandler;
                    value2 = (ItemEventHandler)Delegate.Combine(obj, value);
                }
                while (System.Threading.Interlocked.CompareExchange(
                    ref this.drawingHandler, value2, obj) != obj);
            }
            remove
            {
                ItemEventHandler obj, value2;
                do
                {
                    obj = this.drawingHandler;
                    value2 = (ItemEventHandler)Delegate.Remove(obj, value);
                }
                while (System.Threading.Interlocked.CompareExchange(
                    ref this.drawingHandler, value2, obj) != obj);
            }
        }

        public event ItemEventHandler Drawn
        {
            add
            {
                ItemEventHandler obj, value2;
                do
                {
                    obj = this.drawnHandler;
                    value2 = (ItemEventHandler)Delegate.Combine(obj, value);
                }
                while (System.Threading.Interlocked.CompareExchange(
                    ref this.drawnHandler, value2, obj) != obj);
            }
            remove
            {
                ItemEventHandler obj, value2;
                do
                {
                    obj = this.drawnHandler;
                    value2 = (ItemEventHandler)Delegate.Remove(obj, value);
                }
                while (System.Threading.Interlocked.CompareExchange(
                    ref this.drawnHandler, value2, obj) != obj);
            }
        }

        // Properties

        public GrapeCity.QuaveRen.Chart.Graphics.AntiAliasMode AntiAlias
        {
            get
            {
                return this.antiAliasMode;
            }
            set
            {
                this.antiAliasMode = value;
            }
        }

        // Methods

        protected void OnBeginDraw(ChartRendererBase renderer)
        {
            renderer.PushAntiAlias(this.antiAliasMode);

            if (this.drawingHandler != null)
            {
                this.drawingHandler(this, renderer);
            }
        }

        protected void OnEndDraw(ChartRendererBase renderer)
        {
            // The pop sits in finally so the anti-alias stack is restored even when a Drawn
            // handler throws.
            try
            {
                if (this.drawnHandler != null)
                {
                    this.drawnHandler(this, renderer);
                }
            }
            finally
            {
                renderer.PopAntiAlias(this.antiAliasMode);
            }
        }

        // Fields

        private ItemEventHandler drawingHandler;
        private ItemEventHandler drawnHandler;
        /// <summary>
        /// Protected so that subclasses such as ILabelSettings can push and pop the same mode
        /// directly.
        /// </summary>
        protected GrapeCity.QuaveRen.Chart.Graphics.AntiAliasMode antiAliasMode;
	}
}
