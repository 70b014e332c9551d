using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration
{
	/// <summary>
	/// Represents a layer which could accept and draw pictures.
	/// </summary>
	internal sealed class DecorationLayer : IDisposable
	{
		#region Fields

		private readonly Control _componentDesigner;
		private readonly BehaviorService _behaviorService;
		private readonly IList<IDecorationItem> _items;
        private readonly InvalidAreaContainer _invalidAreaContainer;
		private bool _isDisposed;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of <see cref="DecorationLayer" />.
		/// </summary>
		/// <param name="behaviorService">
		/// <see cref="BehaviorService" /> where to add <see cref="Adorner" />
		/// </param>
        /// <param name="componentDesigner">Designer instance for layer.</param>
        /// <exception cref="System.ArgumentNullException">behaviorService is null.</exception>
		internal DecorationLayer(Control componentDesigner, BehaviorService behaviorService)
		{
			if (behaviorService == null)
				throw new ArgumentNullException("behaviorService");
            // The adapter turns an item's dirty screen areas into BehaviorService invalidations.
            _invalidAreaContainer = new InvalidAreaContainer(behaviorService);
			_componentDesigner = componentDesigner;
			_behaviorService = behaviorService;
			_items = new List<IDecorationItem>();

			// The layer paints through one adorner glyph that covers the whole designer control.
			Adorner = new Adorner(_behaviorService);
			Adorner.Glyphs.Add(new DecorationLayerGlyph(this));
		}

		#endregion

		#region Properties

		internal Adorner Adorner { get; private set; }

		#endregion

		#region Methods

		/// <summary>
		/// Adds <see cref="IDecorationItem" /> to current instance.
		/// </summary>
		/// <param name="item">Object to add.</param>
		public void Add(IDecorationItem item)
		{
			// check for validity
			if (item == null)
				throw new ArgumentNullException("item");

			// avoid double adding
			if (_items.Contains(item))
				throw new ArgumentException("Item is already in the list");

			_items.Add(item);
			// invalidate the item
			item.UpdateScreenArea(_invalidAreaContainer);
		}

		/// <summary>
		/// Adds <see cref="IDecorationItem" /> to current instance behind all existing.
		/// </summary>
		/// <param name="item">Object to add.</param>
		public void AddBehind(IDecorationItem item)
		{
			// check for validity
			if (item == null)
				throw new ArgumentNullException("item");

			// avoid double adding
			if (_items.Contains(item))
				throw new ArgumentException("Item is already in the list");

			// Items are painted in list order, so index 0 is drawn first and appears behind all
			// others.
			_items.Insert(0, item);
			// invalidate the item
			item.UpdateScreenArea(_invalidAreaContainer);
		}

		/// <summary>
		/// Removes <see cref="IDecorationItem" /> from current instance.
		/// </summary>
		/// <param name="item">Object to remove.</param>
		public void Remove(IDecorationItem item)
		{
			if (!_items.Contains(item)) return;
			// The item's area is invalidated after removal, so the repaint no longer draws it.
			_items.Remove(item);
			// invalidate the item
			item.UpdateScreenArea(_invalidAreaContainer);
		}

		/// <summary>
		/// Paints the layer.
		/// </summary>
		/// <param name="graphics">Graphics object to paint.</param>
		public void Render(Graphics graphics)
		{
			foreach (var item in _items)
				item.PaintImpl(graphics);
		}

		/// <summary>
		/// Clears the layer.
		/// </summary>
		public void Clear()
		{
            // remove all items
		    foreach (var item in _items)
                item.UpdateScreenArea(_invalidAreaContainer);
            // Areas are invalidated before the list is cleared, because afterwards the items are
            // no longer reachable.
            _items.Clear();
		}

        public void ClearWithTimeout(int timeout)
        {
            // The snapshot fixes which items expire; items added after this call survive the
            // timeout.
            var timeoutItems = _items.ToList();
            var clear = new Action(() => ClearItems(timeoutItems));
            SetTimeout(() =>
            {
                // The timer tick runs on the UI thread, but the removal is still posted through
                // BeginInvoke so it runs after the current message.
                _componentDesigner.BeginInvoke(clear);
            }, timeout);
        }

        private void ClearItems(IEnumerable<IDecorationItem> decorationItems)
        {
            // Items already removed are skipped so their areas are not invalidated again.
            foreach (var item in decorationItems.Where(item => _items.Contains(item)))
            {
                item.UpdateScreenArea(_invalidAreaContainer);
                _items.Remove(item);
            }
        }

        private static void SetTimeout(Action action, int timeout)
        {
            // A Windows Forms timer is used, so the tick runs on the UI thread; the interval must
            // be positive or setting it throws.
            var timer = new Timer {Interval = timeout};
            EventHandler tick = null;
            // The handler fires once: it unhooks itself and disposes the timer before running the
            // action.
            tick = (sender, e) =>
            {
                timer.Stop();
                timer.Tick -= tick;
                tick = null;
                timer.Dispose();
                timer = null;
                action.Invoke();
            };
            timer.Tick += tick;
            timer.Start();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
		{
			Dispose(true);
		}

		private void Dispose(bool disposing)
		{
			if (_isDisposed)
				return;
			_isDisposed = true;
		}

		#endregion

		internal IList<IDecorationItem> Items { get { return _items; } }

		#region Decoration Layer Glyph

		/// <summary>
		/// Contains logic for rendering the layer.
		/// </summary>
		private sealed class DecorationLayerGlyph : Glyph
		{
			private readonly DecorationLayer _owner;

			public DecorationLayerGlyph(DecorationLayer owner)
				: base(new TransparentBehavior())
			{
				_owner = owner;
			}

			/// <summary>
			/// Returning null takes the overlay out of hit testing, so mouse input reaches the
			/// glyphs beneath it.
			/// </summary>
			public override Cursor GetHitTest(Point point)
			{
				return null;
			}

			public override void Paint(PaintEventArgs pe)
			{
				// Painting is skipped when no graphics context is supplied.
				if (pe == null || pe.Graphics == null) return;
				_owner.Render(pe.Graphics);
			}

			#region Properties

			public override Control ComponentDesigner
			{
				get { return _owner._componentDesigner; }
			}

			public override Rectangle Bounds
			{
				get { return _owner._componentDesigner.Bounds; }
			}
			#endregion
		}
		#endregion

        /// <summary>
        /// Adapter for behavior service.
        /// </summary>
        private sealed class InvalidAreaContainer : IInvalidAreaContainer
        {
            private readonly BehaviorService _behaviorService;

            /// <summary>
            /// Initializes a new instance of the <see cref="DecorationLayer.InvalidAreaContainer" /> class.
            /// </summary>
            /// <param name="behaviorService">The adapted behavior service.</param>
            public InvalidAreaContainer(BehaviorService behaviorService)
            {
                _behaviorService = behaviorService;
            }

            /// <summary>Adds a part of the displayed area to be repainted.</summary>
            /// <param name="rectangle">The part of the area to repaint.</param>
            public void AddRectangle(Rectangle rectangle)
            {
                _behaviorService.Invalidate(rectangle);
            }
        }
    }
}
