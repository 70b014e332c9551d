/*
 * Lets one measurer or painter take part in a chain. Constructing a sit with a context that is a
 * chain adds the sit to it, and Dispose takes it out again. When the chain calls the sit, the sit
 * forwards to the custom Measurer or Painter if one is set, and otherwise to the element after it
 * in the chain. DefaultMeasurer and DefaultPainter expose that fall-through as an object, so a
 * custom element can draw or measure what lies beneath it and then add its own output.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
    /// <summary>
    /// Represents a chain of <see cref="IMeasurer"/>, and <b>adds</b> (but not measures) an element to the chain.
    /// </summary>
    internal class MeasurerSit : IMeasurer, IDisposable
    {
        private object _attachedContext;
        /// <summary>
        /// The id stays 0 when the context is not a chain; because chain ids start at 1, lookups
        /// with 0 find nothing.
        /// </summary>
        private int _attachedId;
        private IMeasurer _measurer;
        private IMeasurer _defaultMeasurer;

        public MeasurerSit(
            object context,
            ChainOrder order)
        {
            if (context is IMeasurerChain)
            {
                _attachedId = (context as IMeasurerChain).Add(order, this);
            }
            _attachedContext = context;
            // Created once so DefaultMeasurer always returns the same object, which reaches the
            // protected DefaultMeasure for outside callers.
            _defaultMeasurer = new InnerPreviousMeasurer(this);
        }

        public bool IsAttachedContext(
            object context)
        {
            return _attachedContext == context;
        }

        /// <summary>
        /// After Dispose the context is null, so DefaultMeasure returns Size.Empty and
        /// IsAttachedContext is true only for null.
        /// </summary>
        public void Dispose()
        {
            if (_attachedContext is IMeasurerChain)
            {
                (_attachedContext as IMeasurerChain).Remove(_attachedId);
            }
            _attachedContext = null;
        }

        protected System.Drawing.Size DefaultMeasure(
            object context,
            object obj)
        {
            IMeasurer measurer = null;
            if (_attachedContext is IMeasurerChain)
            {
                // The next element is looked up on every call rather than cached, so elements
                // added or removed later are taken into account.
                measurer = (_attachedContext as IMeasurerChain).PreviousMeasurer(_attachedId);
            }
            if (measurer != null)
            {
                return measurer.Measure(context, obj);
            }
            return System.Drawing.Size.Empty;
        }

        /// <summary>
        /// A custom Measurer takes precedence over the fall-through to the next element.
        /// </summary>
        public virtual System.Drawing.Size Measure(
            object context,
            object obj)
        {
            if (_measurer != null)
            {
                return _measurer.Measure(context, obj);
            }
            return DefaultMeasure(context, obj);
        }

        /// <summary>
        /// Gets or sets a custom <see cref="IMeasurer"/> interface to measure.
        /// </summary>
        public IMeasurer Measurer
        {
            get
            {
                return _measurer;
            }
            set
            {
                _measurer = value;
            }
        }

        /// <summary>
        /// Gets an <see cref="IMeasurer"/> interface, that represents the default measurer of this instance (the element that before this element)
        /// to measure.
        /// </summary>
        public IMeasurer DefaultMeasurer
        {
            get
            {
                return _defaultMeasurer;
            }
        }

        private class InnerPreviousMeasurer : IMeasurer
        {
            private MeasurerSit _sit;

            public InnerPreviousMeasurer(
                MeasurerSit sit)
            {
                _sit = sit;
            }

            public System.Drawing.Size Measure(
                object context,
                object obj)
            {
                return _sit.DefaultMeasure(context, obj);
            }
        }
    }

    /// <summary>
    /// Represents a chain of <see cref="IPainter"/>, and <b>adds</b> (but not paint) an element to the chain.
    /// </summary>
    internal class PainterSit : IPainter, IDisposable
    {
        private object _attachedContext;
        /// <summary>
        /// The id stays 0 when the context is not a painter chain, and 0 matches no id that
        /// PainterChain hands out.
        /// </summary>
        private int _attachedId;
        private IPainter _painter;
        private IPainter _defaultPainter;

        public PainterSit(
            object context,
            DisplayLayer layer,
            ChainOrder order)
        {
            if (context is IPainterChain)
            {
                _attachedId = (context as IPainterChain).Add(layer, order, this);
            }
            _attachedContext = context;
            _defaultPainter = new InnerPreviousPainter(this);
        }

        public bool IsAttachedContext(object context)
        {
            return _attachedContext == context;
        }

        /// <summary>
        /// After Dispose the context is null, so DefaultDraw draws nothing.
        /// </summary>
        public void Dispose()
        {
            if (_attachedContext is IPainterChain)
            {
                (_attachedContext as IPainterChain).Remove(_attachedId);
            }
            _attachedContext = null;
        }

        protected void DefaultDraw(
            object context,
            System.Drawing.Rectangle bounds,
            object obj)
        {
            IPainter painter = null;
            if (_attachedContext is IPainterChain)
            {
                // The painter below is looked up on every draw, and can come from a lower layer
                // when this sit is last in its own layer.
                painter = (_attachedContext as IPainterChain).PreviousPainter(_attachedId);
            }
            if (painter != null)
            {
                painter.Draw(context, bounds, obj);
            }
        }

        /// <summary>
        /// A custom Painter takes precedence; the text effects set themselves here and then call
        /// DefaultPainter to draw what lies below.
        /// </summary>
        public virtual void Draw(
            object context,
            System.Drawing.Rectangle bounds,
            object obj)
        {
            if (_painter != null)
            {
                _painter.Draw(context, bounds, obj);
            }
            else
            {
                DefaultDraw(context, bounds, obj);
            }
        }

        /// <summary>
        /// Gets or sets a custom <see cref="IPainter"/> interface to paint.
        /// </summary>
        public IPainter Painter
        {
            get
            {
                return _painter;
            }
            set
            {
                _painter = value;
            }
        }

        /// <summary>
        /// Gets an <see cref="IPainter"/> interface, that represents the default painter of this instance (the element that before this element).
        /// </summary>
        public IPainter DefaultPainter
        {
            get
            {
                return _defaultPainter;
            }
        }

        private class InnerPreviousPainter : IPainter
        {
            private PainterSit _sit;

            public InnerPreviousPainter(
                PainterSit sit)
            {
                _sit = sit;
            }

            public void Draw(
                object context,
                System.Drawing.Rectangle bounds,
                object obj)
            {
                _sit.DefaultDraw(context, bounds, obj);
            }
        }
    }
}
