/*
 * Base element carrying an anti-aliasing mode and BeforeRender and AfterRender events.
 * RaiseBeforeRender applies the mode to the renderer and then calls handlers. RaiseAfterRender
 * calls handlers and then resets the mode, so derived render methods call the two as a pair around
 * their drawing.
 */
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal abstract class RenderElement : ElementBase, IDataEvents
	{
        protected RenderElement ()
        {
        }

        private DataChangedHandler beforeRender = null;
        private DataChangedHandler afterRender = null;

        /// <summary>
        /// Represents the method that is called before the drawing of an image.
        /// </summary>
        public event DataChangedHandler BeforeRender
        {
            // Lock-free add: combine with the current list and swap it in only if no other thread
            // changed the field meanwhile, retrying otherwise, so concurrent subscriptions are not
            // lost.
            add
            {
                DataChangedHandler a = beforeRender;
                DataChangedHandler b;
                do
                {
                    b = a;
                    var c = (DataChangedHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref beforeRender, c, b);
                }
                while (a != b);
            }

            // Same compare-and-swap retry as add, using Delegate.Remove; removing a handler that
            // is not in the list leaves the list unchanged.
            remove
            {
                DataChangedHandler a = beforeRender;
                DataChangedHandler b;
                do
                {
                    b = a;
                    var c = (DataChangedHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref beforeRender, c, b);
                }
                while (a != b);
            }
        }

        /// <summary>
        /// Represents the method that is called after the drawing of an image.
        /// </summary>
        public event DataChangedHandler AfterRender
        {
            // Same lock-free pattern as BeforeRender.
            add
            {
                DataChangedHandler a = afterRender;
                DataChangedHandler b;
                do
                {
                    b = a;
                    var c = (DataChangedHandler)System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref afterRender, c, b);
                }
                while (a != b);
            }

            remove
            {
                DataChangedHandler a = afterRender;
                DataChangedHandler b;
                do
                {
                    b = a;
                    var c = (DataChangedHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref afterRender, c, b);
                }
                while (a != b);
            }
        }

        protected void RaiseBeforeRender (ChartRendererBase a)
        {
            ChartRendererBase renderer = a;
            var mode = antiAlias;
            renderer.ApplyAntiAlias (mode);
            if (beforeRender != null) beforeRender (this, a);
        }

        /// <summary>
        /// The mode is reset in finally, so a throwing handler still leaves the renderer restored.
        /// </summary>
        protected void RaiseAfterRender (ChartRendererBase a)
        {
            try
            {
                afterRender?.Invoke(this, a);
            }
            finally
            {
                a.ResetAntiAlias(antiAlias);
            }
            
        }

        /// <summary>
        /// Specifies the anti-aliasing mode.
        /// </summary>
        protected AntiAliasMode antiAlias;

	    public AntiAliasMode AntiAlias 
        {
            get
	        {
	            return antiAlias;
	        }
            set
	        {
	            antiAlias = value;
	        }
        }
    }
}
