/*
 * Gives one Window type over two kinds of underlying window, one at workbook level and one at
 * sheet level. The constructor picks a state object from the runtime type of the wrapped object,
 * and every property forwards to that state. Workbook-level windows handle position, size and the
 * selected sheet; sheet-level windows handle the display, split, scroll, zoom, outline and freeze
 * settings. A property the chosen kind lacks throws NotSupportedException with a message read from
 * resources.
 */
using GrapeCity.SharpCells.MSApi;
using System;

namespace GrapeCity.SharpCells
{
    internal class Window
    {
        // Fields
        private State state;

        // Methods
        internal Window(object impl)
        {
            // Anything that is not a WorkbookWindow is cast to SheetWindow, so another type throws
            // InvalidCastException, while null passes the cast and only fails once a sheet-level
            // property is used; the choice never changes afterwards.
            if (impl is WorkbookWindow)
            {
                this.state = new WorkbookState((WorkbookWindow)impl);
            }
            else
            {
                this.state = new WorksheetState((SheetWindow)impl);
            }
        }

        // Properties
        public double Height
        {
            get { return this.state.Height; }
            // The value is cast to ushort before storing, so fractions are dropped (300.7 becomes
            // 300) and values outside 0..65535 are not kept; reads widen it back to double.
            set { this.state.Height = (ushort)value; }
        }
        public double Width
        {
            get { return this.state.Width; }
            // Width, Left and Top pass their doubles through unchanged; only Height narrows its
            // value.
            set { this.state.Width = value; }
        }
        public double Left
        {
            get { return this.state.Left; }
            set { this.state.Left = value; }
        }
        public double Top
        {
            get { return this.state.Top; }
            set { this.state.Top = value; }
        }
        public Sheet SelectedSheet
        {
            // Throws for a sheet window; for a workbook window each read builds a new Sheet, so
            // two reads give distinct objects.
            get { return this.state.SelectedSheet; }
            set { this.state.SelectedSheet = value; }
        }
        public bool DisplayFormulas
        {
            get { return this.state.DisplayFormulas; }
            set { this.state.DisplayFormulas = value; }
        }
        public bool DisplayGridlines
        {
            get { return this.state.DisplayGridlines; }
            set { this.state.DisplayGridlines = value; }
        }
        public bool DisplayHeadings
        {
            get { return this.state.DisplayHeadings; }
            set { this.state.DisplayHeadings = value; }
        }
        public bool DisplayZeros
        {
            get { return this.state.DisplayZeros; }
            set { this.state.DisplayZeros = value; }
        }
        public bool FreezePanes
        {
            get { return this.state.FreezePanes; }
            set { this.state.FreezePanes = value; }
        }
        /// <summary>
        /// SplitHorizontal/SplitVertical and SplitRow/SplitColumn are separate pairs, each
        /// forwarded to its own state property; setting one pair does not touch the other here.
        /// </summary>
        public int SplitHorizontal
        {
            get { return this.state.SplitHorizontal; }
            set { this.state.SplitHorizontal = value; }
        }
        public int SplitVertical
        {
            get { return this.state.SplitVertical; }
            set { this.state.SplitVertical = value; }
        }
        /// <summary>
        /// The int and bool settings are forwarded without any conversion, unlike Height.
        /// </summary>
        public int ScrollColumn
        {
            get { return this.state.ScrollColumn; }
            set { this.state.ScrollColumn = value; }
        }
        public int ScrollRow
        {
            get { return this.state.ScrollRow; }
            set { this.state.ScrollRow = value; }
        }
        public int Zoom
        {
            get { return this.state.Zoom; }
            set { this.state.Zoom = value; }
        }
        public bool DisplayOutline
        {
            get { return this.state.DisplayOutline; }
            set { this.state.DisplayOutline = value; }
        }
        public int SplitRow
        {
            get { return this.state.SplitRow; }
            set { this.state.SplitRow = value; }
        }
        public int SplitColumn
        {
            get { return this.state.SplitColumn; }
            set { this.state.SplitColumn = value; }
        }

        /// <summary>
        /// Declares every Window property so each state decides, accessor by accessor, whether to
        /// forward it or throw.
        /// </summary>
        private abstract class State
        {
            // Methods
            protected State()
            {
            }

            // Properties
            public abstract double Height { get; set; }
            public abstract double Width { get; set; }
            public abstract double Left { get; set; }
            public abstract double Top { get; set; }
            public abstract Sheet SelectedSheet { get; set; }
            public abstract bool DisplayFormulas { get; set; }
            public abstract bool DisplayGridlines { get; set; }
            public abstract bool DisplayHeadings { get; set; }
            public abstract bool DisplayZeros { get; set; }
            public abstract bool FreezePanes { get; set; }
            public abstract int SplitHorizontal { get; set; }
            public abstract int SplitVertical { get; set; }
            public abstract int ScrollColumn { get; set; }
            public abstract int ScrollRow { get; set; }
            public abstract int Zoom { get; set; }
            public abstract bool DisplayOutline { get; set; }
            public abstract int SplitRow { get; set; }
            public abstract int SplitColumn { get; set; }
        }

        /// <summary>
        /// Forwards size, position and sheet selection to a workbook window and throws for every
        /// sheet-level setting.
        /// </summary>
        private class WorkbookState : State
        {
            // Fields
            private static string message = Resources.GetString("BookStateWindow");
            private readonly Implementation.WorkbookData wb;
            private readonly WorkbookWindow impl;

            // Methods
            public WorkbookState(WorkbookWindow impl)
            {
                this.impl = impl;
                // The workbook is taken from the window once; SelectedSheet later indexes its
                // Sheets collection.
                this.wb = impl.Workbook;
            }

            // Properties
            public override double Height
            {
                // Each access goes to the workbook window; nothing is cached in this state.
                get { return this.impl.Height; }
                set { this.impl.Height = value; }
            }
            public override double Width
            {
                get { return this.impl.Width; }
                set { this.impl.Width = value; }
            }
            public override double Left
            {
                get { return this.impl.Left; }
                set { this.impl.Left = value; }
            }
            public override double Top
            {
                get { return this.impl.Top; }
                set { this.impl.Top = value; }
            }
            public override Sheet SelectedSheet
            {
                // SelectedSheetIndex is a position in the workbook's Sheets collection, and the
                // sheet data found there is wrapped in a new Sheet.
                get { return new Sheet(this.wb.Sheets[this.impl.SelectedSheetIndex]); }
                // Stores the index held by the given sheet's impl; a null value throws
                // NullReferenceException.
                set { this.impl.SelectedSheetIndex = value.impl.index; }
            }
            public override bool DisplayFormulas
            {
                // Both accessors throw, so this setting is never read from or written to the
                // underlying window.
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
            public override bool DisplayGridlines
            {
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
            public override bool DisplayHeadings
            {
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
            public override bool DisplayZeros
            {
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
            public override bool FreezePanes
            {
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
            public override int SplitHorizontal
            {
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
            public override int SplitVertical
            {
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
            public override int ScrollColumn
            {
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
            public override int ScrollRow
            {
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
            public override int Zoom
            {
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
            public override bool DisplayOutline
            {
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
            public override int SplitRow
            {
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
            public override int SplitColumn
            {
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
        }

        /// <summary>
        /// Mirrors WorkbookState: forwards the sheet-level display, split, scroll, zoom, outline
        /// and freeze settings and throws for size, position and sheet selection.
        /// </summary>
        private class WorksheetState : State
        {
            // Fields
            private readonly SheetWindow impl;
            /// <summary>
            /// An instance field, unlike the static one in WorkbookState, so the resource text is
            /// read for each WorksheetState created.
            /// </summary>
            private string message = Resources.GetString("SheetStateWindow");

            // Methods
            public WorksheetState(SheetWindow impl)
            {
                this.impl = impl;
            }

            // Properties
            public override double Height
            {
                // Size and position are supported only by WorkbookState; here both accessors
                // throw.
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
            public override double Width
            {
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
            public override double Left
            {
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
            public override double Top
            {
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
            public override Sheet SelectedSheet
            {
                // Only WorkbookState supports SelectedSheet; here both accessors throw.
                get { throw new NotSupportedException(message); }
                set { throw new NotSupportedException(message); }
            }
            public override bool DisplayFormulas
            {
                // No value is cached; each access reads or writes the sheet window's property of
                // the same name.
                get { return this.impl.DisplayFormulas; }
                set { this.impl.DisplayFormulas = value; }
            }
            public override bool DisplayGridlines
            {
                get { return this.impl.DisplayGridlines; }
                set { this.impl.DisplayGridlines = value; }
            }
            public override bool DisplayHeadings
            {
                get { return this.impl.DisplayHeadings; }
                set { this.impl.DisplayHeadings = value; }
            }
            public override bool DisplayZeros
            {
                get { return this.impl.DisplayZeros; }
                set { this.impl.DisplayZeros = value; }
            }
            public override bool FreezePanes
            {
                get { return this.impl.FreezePanes; }
                set { this.impl.FreezePanes = value; }
            }
            public override int SplitHorizontal
            {
                get { return this.impl.SplitHorizontal; }
                set { this.impl.SplitHorizontal = value; }
            }
            public override int SplitVertical
            {
                get { return this.impl.SplitVertical; }
                set { this.impl.SplitVertical = value; }
            }
            public override int ScrollColumn
            {
                get { return this.impl.ScrollColumn; }
                set { this.impl.ScrollColumn = value; }
            }
            public override int ScrollRow
            {
                get { return this.impl.ScrollRow; }
                set { this.impl.ScrollRow = value; }
            }
            public override int Zoom
            {
                get { return this.impl.Zoom; }
                // No range check is made here; the value goes to the sheet window as given.
                set { this.impl.Zoom = value; }
            }
            public override bool DisplayOutline
            {
                get { return this.impl.DisplayOutline; }
                set { this.impl.DisplayOutline = value; }
            }
            public override int SplitRow
            {
                get { return this.impl.SplitRow; }
                set { this.impl.SplitRow = value; }
            }
            public override int SplitColumn
            {
                get { return this.impl.SplitColumn; }
                set { this.impl.SplitColumn = value; }
            }
        }
    }
}
