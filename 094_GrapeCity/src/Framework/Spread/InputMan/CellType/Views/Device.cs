/*
 * Base class for every device: it holds the container passed to its constructor and exposes it
 * read-only as Owner.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views {
    internal abstract class Device
    {
        private IElementContainer _owner;

        public Device(IElementContainer owner)
        {
            this._owner = owner;
        }

        public IElementContainer Owner
        {
            get { return this._owner; }
        }
    }
}
