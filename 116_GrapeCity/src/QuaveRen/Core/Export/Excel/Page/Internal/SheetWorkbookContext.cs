/*
 * Provides sheet-level export contexts whose state is either owned or borrowed. A
 * SheetWorkbookContext built from another SheetWorkbookContext reads Sheet, SheetIndex and Pos
 * through to that parent, so nested contexts share one sheet position. A context built from any
 * other Context keeps its own values. IndexedItemContext adds an Index using the same
 * owned-or-borrowed choice, made separately from the sheet state.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    using System;
    using System.Globalization;
    using System.Text;
    using GrapeCity.SharpCells.Implementation;
    using GrapeCity.SharpCells.Implementation.Biff;

    internal class SheetWorkbookContext : WorkbookContext
    {
        private SheetContextState state;

        /// <summary>
        /// The state kind is fixed once here. Passing a SheetWorkbookContext, including an
        /// IndexedItemContext, gives a proxy onto it; any other Context gets fresh defaults.
        /// </summary>
        public SheetWorkbookContext(Context context) : base(context)
        {
            var cExp = context as SheetWorkbookContext;
            if (cExp != null)
            {
                this.state = new ProxySheetContextState(cExp);
            }
            else    
            {
                this.state = new DefaultSheetContextState();
            }            
        }

        /// <summary>
        /// Unrecognized records are stored per sheet, so Sheet must be assigned, directly or on the
        /// parent a proxy reads from, before this is read; a null Sheet makes this getter throw.
        /// </summary>
        public override StorageOfUnrecognizedRecords Storage
        {
            get
            {
                return this.Sheet.Storage;
            }
        }


        public SheetData Sheet
        {
            get
            {
                return this.state.Sheet;
            }

            set
            {
                this.state.Sheet = value;
            }
        }

        public int SheetIndex
        {
            get
            {
                return this.state.SheetIndex;
            }

            set
            {
                this.state.SheetIndex = value;
            }
        }

        /// <summary>
        /// Pos is the only value a child context may write. Through a proxy the assignment lands on
        /// the parent, so advancing Pos in a nested context also moves the parent's position.
        /// </summary>
        public int Pos
        {
            get
            {
                return this.state.Pos;
            }

            set
            {
                this.state.Pos = value;
            }
        }

        private abstract class SheetContextState
        {
            public abstract SheetData Sheet { get; set; }

            public abstract int SheetIndex { get; set; }

            public abstract int Pos { get; set; }


        }
        /// <summary>
        /// Owns the values for a root context: Sheet starts null, SheetIndex at -1 and Pos at 2
        /// until they are assigned.
        /// </summary>
        private class DefaultSheetContextState : SheetContextState
        {
            public override SheetData Sheet { get => sheet; set => sheet = value; }
            public override int SheetIndex { get => sheetIndex; set => sheetIndex = value; }

            private SheetData sheet;            
            private int sheetIndex = -1;
            private int pos = 2;
            public override int Pos { get => pos; set => pos = value; }
            public DefaultSheetContextState()
            {
            }
        }
        /// <summary>
        /// Forwards each read to the parent context, so a chain of nested contexts resolves to the
        /// root's DefaultSheetContextState. Sheet and SheetIndex are read-only from here, and
        /// assigning either throws InvalidOperationException.
        /// </summary>
        private class ProxySheetContextState : SheetContextState
        {
            private SheetWorkbookContext owner;

            public ProxySheetContextState(SheetWorkbookContext sc)
            {
                owner = sc;
            }

            public override SheetData Sheet
            {
                get
                {
                    return owner.Sheet;
                }

                set
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("InternalError"), 102, "Invalid usage of Sheet property in proxy Sheet Context"));
                }
            }

            public override int SheetIndex
            {
                get
                {
                    return owner.SheetIndex;
                }

                set
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("InternalError"), 102, "Invalid usage of Sheet Index property in proxy Sheet Context"));
                }
            }

            public override int Pos
            {
                get
                {
                    return owner.Pos;
                }

                set
                {
                    owner.Pos = value;
                }
            }
        }

    }



    /// <summary>
    /// Adds an Index for an item within a sheet. Built from another IndexedItemContext, both the
    /// sheet state (through the base constructor) and Index are proxied. Built from a plain
    /// SheetWorkbookContext, only the sheet state is proxied and Index starts at -1.
    /// </summary>
    internal class IndexedItemContext : SheetWorkbookContext
    {
        public IndexedItemContext(Context context) : base(context)
        {
            var cExp = context as IndexedItemContext;
            if (cExp != null)
            {
                this.indexState = new ProxyIndexedItemContextState(cExp);
            }
            else
            {
                this.indexState = new DefaultIndexedItemContextState();
            }
        }


        private IndexedItemContextState indexState;
        public int Index
        {
            get
            {
                return this.indexState.Index;
            }

            set
            {
                this.indexState.Index = value;
            }
        }



        private abstract class IndexedItemContextState
        {
            public abstract int Index { get; set; }
        }
        private class DefaultIndexedItemContextState : IndexedItemContextState
        {
            public override int Index { get => index; set => index = value; }

            private int index = -1;
            public DefaultIndexedItemContextState()
            {
            }
        }
        /// <summary>
        /// Reads Index from the parent context; setting it throws NotSupportedException, unlike the
        /// InvalidOperationException the sheet proxy uses.
        /// </summary>
        private class ProxyIndexedItemContextState : IndexedItemContextState
        {
            private IndexedItemContext owner;
            public ProxyIndexedItemContextState(IndexedItemContext siic)
            {
                owner = siic;
            }


            public override int Index
            {
                get
                {
                    return owner.Index;
                }

                set
                {
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("InternalError"), 113, "Invalid usage of Index property in proxy Sheet Indexed Item Context"));
                }
            }
        }
    
    }

}
