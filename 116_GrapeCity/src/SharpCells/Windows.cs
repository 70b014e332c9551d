/*
 * Wraps a collection of workbook windows or of sheet windows as a collection of Window objects. As
 * with Window, the constructor picks a state from the runtime type of the wrapped collection. Both
 * states build a new Window around each underlying item on indexed access and during enumeration.
 * The public indexer is one-based and subtracts one before passing the index on.
 */
using GrapeCity.SharpCells.MSApi;
using System.Collections;

namespace GrapeCity.SharpCells
{
    internal class Windows : IEnumerable
    {
        // Fields
        private State state;

        // Methods
        internal Windows(object impl)
        {
            // Anything that is not WorkbookWindows is cast to SheetWindows; the choice is fixed
            // for the object's life.
            if (impl is WorkbookWindows)
            {
                this.state = new WorkbookState((WorkbookWindows)impl);
            }
            else
            {
                this.state = new WorksheetState((SheetWindows)impl);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return this.state.GetEnumerator();
        }

        // Properties
        public Window this[int index]
        {
            // One-based: Windows[1] asks the state for item 0, and Windows[0] asks for -1.
            get { return this.state[index - 1]; }
        }
        public int Count
        {
            // Forwarded unchanged, with no adjustment for the one-based indexer.
            get { return this.state.Count; }
        }

        private abstract class State : IEnumerable
        {
            // Methods
            protected State()
            {
            }

            public abstract IEnumerator GetEnumerator();

            // Properties
            public abstract int Count { get; }
            public abstract Window this[int index] { get; }
        }

        private class WorkbookState : State
        {
            // Fields
            private readonly WorkbookWindows impl;

            // Methods
            public WorkbookState(WorkbookWindows impl)
            {
                this.impl = impl;
            }

            public override IEnumerator GetEnumerator()
            {
                return new Enumerator(this.impl);
            }

            // Properties
            public override int Count
            {
                get { return this.impl.Count; }
            }
            public override Window this[int index]
            {
                // A new Window is built on every access, so repeated reads of one index give
                // distinct wrappers around the same underlying window.
                get { return new Window(this.impl[index]); }
            }

            private class Enumerator : IEnumerator
            {
                // Fields
                private IEnumerator parent;

                // Methods
                public Enumerator(WorkbookWindows windows)
                {
                    // The underlying enumerator is taken once, at construction; Reset and MoveNext
                    // forward to it.
                    this.parent = windows.GetEnumerator();
                }

                public void Reset()
                {
                    this.parent.Reset();
                }

                public bool MoveNext()
                {
                    return this.parent.MoveNext();
                }

                // Properties
                public object Current
                {
                    // Each read of Current builds a new Window, whose constructor again picks its
                    // state from the item's type.
                    get { return new Window(this.parent.Current); }
                }
            }
        }

        private class WorksheetState : State
        {
            // Fields
            private readonly SheetWindows impl;

            // Methods
            public WorksheetState(SheetWindows impl)
            {
                this.impl = impl;
            }

            public override IEnumerator GetEnumerator()
            {
                return new Enumerator(this.impl);
            }

            // Properties
            public override int Count
            {
                get { return this.impl.Count; }
            }
            public override Window this[int index]
            {
                // Each item goes to the Window constructor, which treats anything that is not a
                // WorkbookWindow as a SheetWindow.
                get { return new Window(this.impl[index]); }
            }

            private class Enumerator : IEnumerator
            {
                // Fields
                private IEnumerator parent;

                // Methods
                public Enumerator(SheetWindows windows)
                {
                    this.parent = windows.GetEnumerator();
                }

                public void Reset()
                {
                    this.parent.Reset();
                }

                public bool MoveNext()
                {
                    return this.parent.MoveNext();
                }

                // Properties
                public object Current
                {
                    get { return new Window(this.parent.Current); }
                }
            }
        }
    }
}
