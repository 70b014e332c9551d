/*
 * Base view that keeps location, size, visibility, module and context as plain fields; subclasses
 * paint in OnPaint and report part bounds through GetBorderOfModule. Replacing the module moves
 * the change subscription and asks the context for a whole-view refresh.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using System.Drawing;

namespace GrapeCity.Win.Views.MVC
{
    internal abstract class View : IView
    {
        private Point _location = Point.Empty;
        private Size _size = Size.Empty;
        private bool _visible = true;
        private INotifyObject _module;
        private IContext _context;

        protected View()
        {
        }

        public virtual Point Location
        {
            get
            {
                return this._location;
            }
            set
            {
                this._location = value;
            }
        }

        public virtual Size Size
        {
            get
            {
                return this._size;
            }
            set
            {
                this._size = value;
            }
        }

        public virtual bool Visible
        {
            get
            {
                return this._visible;
            }
            set
            {
                this._visible = value;
            }
        }

        public IContext Context
        {
            get { return this._context; }
            set
            {
                if (this._context != value)
                {
                    this._context = value;
                }
            }
        }

        /// <summary>
        /// Context.Refresh runs only when a context is already set, which is why Sandbox assigns
        /// Context before Module. Assigning the same module again does nothing.
        /// </summary>
        public virtual INotifyObject Module
        {
            get { return _module; }
            set {
                if (_module != value)
                {
                    if (_module != null)
                        _module.ObjectChanged -= Module_ModuleChanged;

                    _module = value;
                    if (_module != null)
                        _module.ObjectChanged += Module_ModuleChanged;

                    if (Context != null)
                        Context.Refresh();
                }
            }
        }

        public virtual bool Contains(Point point)
        {
            // The point is in the view's own coordinates, and the right and bottom edges are
            // excluded: with Size 100×20, (99,19) is inside and (100,0) is outside.
            return new Rectangle(Point.Empty, this.Size).Contains(point);
        }

        public virtual Rectangle GetBorderOfModule(INotifyObject module)
        {
            // Returning Rectangle.Empty makes Sandbox.Refresh skip this part, so a subclass must
            // override this for part-level repaints to invalidate anything.
            return Rectangle.Empty;
        }

        void IView.Paint(System.Collections.Generic.List<INotifyObject> modules, PaintContext context, Rectangle clipRectangle)
        {
            // Wraps the paint context and clip rectangle into event args for OnPaint; Sandbox
            // passes null for the module list.
            this.OnPaint(modules, new PaintEventArgs(context, clipRectangle));
        }

        protected virtual void Module_ModuleChanged(object sender, ObjectChangedEventArgs e)
        {
        }

        protected virtual void OnPaint(System.Collections.Generic.List<INotifyObject> modules, PaintEventArgs e)
        {
        }
    }
}
